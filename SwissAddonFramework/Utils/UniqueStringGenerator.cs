using System;
using System.Collections.Generic;

namespace SwissAddonFramework.Utils
{
    /// <summary>Short identifiers (form UIDs, codes) that are not handed out twice in the process.</summary>
    public static class UniqueStringGenerator
    {
        private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Chars = Letters + "0123456789";
        private static readonly Random random = new Random();
        private static readonly HashSet<string> issued = new HashSet<string>();

        public static string Next()
        {
            return Next(8);
        }

        /// <summary>A letter followed by letters and digits, length characters in all.</summary>
        public static string Next(int length)
        {
            lock (issued)
            {
                while (true)
                {
                    char[] value = new char[Math.Max(length, 1)];
                    value[0] = Letters[random.Next(Letters.Length)];
                    for (int i = 1; i < value.Length; i++)
                    {
                        value[i] = Chars[random.Next(Chars.Length)];
                    }
                    string s = new string(value);
                    if (issued.Add(s))
                    {
                        return s;
                    }
                }
            }
        }
    }
}
