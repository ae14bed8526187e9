/*
 * Keeps one process-wide store of named values, created on first GetInstance call. Any caller can
 * write, read, test or list keys. Missing keys read as string.Empty rather than failing.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Logic.EasyFunction
{
    internal class EasyFunctionDictionary
    {
        private static EasyFunctionDictionary instance;
        private Dictionary<string, object> dictionary = new Dictionary<string, object>();

        public static EasyFunctionDictionary GetInstance()
        {
            if (instance == null)
            {
                instance = new EasyFunctionDictionary();
            }
            return instance;
        }

        private EasyFunctionDictionary()
        {
        }

        /// <summary>
        /// Adds the key, or overwrites the value when the key already exists. A null key throws.
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (this.dictionary.ContainsKey(key))
            {
                this.dictionary[key] = value;
            }
            else
            {
                this.dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Returns string.Empty for a missing key. Use ContainsKey to tell a missing key from a
        /// stored empty string.
        /// </summary>
        public object GetValue(string key)
        {
            if (this.dictionary.ContainsKey(key))
            {
                return this.dictionary[key];
            }
            else
            {
                return string.Empty;
            }
        }

        public bool ContainsKey(string key)
        {
            return this.dictionary.ContainsKey(key); 
        }

        /// <summary>
        /// Returns a copy of the keys, so later changes to the dictionary do not change the array.
        /// </summary>
        public string[] GetAllKeys()
        {
            string[] result = new string[this.dictionary.Keys.Count];
            this.dictionary.Keys.CopyTo(result, 0);
            
            return result;
        }
    }
}
