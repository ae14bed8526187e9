/*
 * Expands "$[...]" placeholders inside a StringBuilder in place. ResolveAll runs three patterns in
 * order: dictionary entries first, then the current user's ID, then the user's code, with values
 * taken from the dictionary singleton or the B1 connection. The pattern constants also serve as
 * switch labels in Resolve, so they must stay distinct.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using SwissAddonFramework;

namespace JalteTix.Logic.EasyFunction
{
    internal class SpecialPlaceHolderParser
    {
        private const string RX_DICTIONARY = @"\$\[DICTIONARY\.\w+\]";
        private const string RX_USER = @"\$\[USER\]";
        private const string RX_USERNAME = @"\$\[USERNAME\]";
        
        /// <summary>
        /// Only the dictionary form counts here, so "$[USER]" and "$[USERNAME]" give false.
        /// </summary>
        public static bool IsSpecialPlaceHolder(string placeholder)
        {
            return IsRegexMatch(placeholder, RX_DICTIONARY);
        }
        
        public static void ResolveAll(StringBuilder input)
        {
            Resolve(input, RX_DICTIONARY);
            Resolve(input, RX_USER);
            Resolve(input, RX_USERNAME);
        }

        private static bool IsRegexMatch(string placeHolder, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            return rx.IsMatch(placeHolder);
        }
        
        private static void Resolve(StringBuilder input, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            // Matches come from a snapshot string, and Replace swaps every occurrence of the match
            // text. A placeholder written twice is therefore replaced on its first match, and the
            // second Replace call finds nothing left to change.
            foreach (Match m in rx.Matches(input.ToString()))
            {
                string value = string.Empty;
                // For "$[DICTIONARY.Price]" the dot sits at index 12, so dot is 13 and the
                // attribute runs from 13 to just before the closing bracket: "Price".
                int dot = m.Value.IndexOf('.') + 1;
                string attribute = m.Value.Substring(dot, m.Value.Length - dot - 1);
                
                switch (pattern)
                {
                    case RX_DICTIONARY:
                        value = EasyFunctionDictionary.GetInstance().GetValue(attribute).ToString();
                        break;
                    case RX_USER:
                        value = GetUserId().ToString();
                        break;
                    case RX_USERNAME:
                        value = GetUserName();
                        break;
                }
                
                input.Replace(m.Value, value);
            }
        }

        private static int GetUserId()
        {
            return B1Connector.GetB1Connector().UserId;
        }

        public static string GetUserName()
        {
            int userId = GetUserId();
            // The user ID is an int, so only digits go into the query text.
            string query = QueryUtils.FormatQuery(string.Format("SELECT [USER_CODE] FROM OUSR WHERE [USERID] = {0}", userId.ToString()));
            string username = (string)QueryUtils.ExecuteScalar(query);
            return username;
        }
    }
}
