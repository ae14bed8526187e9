/*
 * Replaces row-function tokens such as $[SUM.Quantity] or $[LINENUM] in a query with values taken
 * from the shared RowFunctionData instance. IsRowFunctionToken lets the placeholder parser leave
 * these tokens out. ResolveFunctions makes one pass per token kind, finding tokens without regard
 * to case and putting in the value computed for the named form field.
 */
namespace JalteTix.Logic.RowFunction
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using SwissAddonFramework.Language;
    class RowFunctionTokenParser
    {
        #region RX Patterns
        /// <summary>
        /// Each pattern fixes the function name, followed by one field name made of word
        /// characters. LINENUM takes no field.
        /// </summary>
        private const string RX_COUNT = @"\$\[COUNT\.\w+\]";
        private const string RX_MIN = @"\$\[MIN\.\w+\]";
        private const string RX_MAX = @"\$\[MAX\.\w+\]";
        private const string RX_SUM = @"\$\[SUM\.\w+\]";
        private const string RX_FIRST = @"\$\[FIRST\.\w+\]";
        private const string RX_LAST = @"\$\[LAST\.\w+\]";
        private const string RX_CONCATENATE = @"\$\[CONCATENATE\.\w+\]";
        private const string RX_LINENUM = @"\$\[LINENUM\]";
        #endregion

        /// <summary>
        /// Determines if the string contains a row function token
        /// </summary>
        /// <param name="placeholder"></param>
        /// <returns></returns>
        public static bool IsRowFunctionToken(string placeholder)
        {
            bool returnValue = false;

            // The patterns are unanchored and ignore case, so $[sum.Qty] counts, as does any text
            // that merely contains a token.
            returnValue = 
                IsRegexMatch(placeholder, RX_COUNT) ||
                IsRegexMatch(placeholder, RX_MIN) ||
                IsRegexMatch(placeholder, RX_MAX) ||
                IsRegexMatch(placeholder, RX_SUM) ||
                IsRegexMatch(placeholder, RX_FIRST) ||
                IsRegexMatch(placeholder, RX_LAST) ||
                IsRegexMatch(placeholder, RX_CONCATENATE) ||
                IsRegexMatch(placeholder, RX_LINENUM);
            return returnValue;
        }

        public static void ResolveFunctions(StringBuilder input)
        {
            Resolve(input, RX_COUNT);
            Resolve(input, RX_MIN);
            Resolve(input, RX_MAX);
            Resolve(input, RX_SUM);
            Resolve(input, RX_FIRST);
            Resolve(input, RX_LAST);
            Resolve(input, RX_CONCATENATE);
            Resolve(input, RX_LINENUM);
        }

        #region Private methods

        private static bool IsRegexMatch(string token, string pattern)
        {
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            bool returnValue = rx.IsMatch(token);
            return returnValue;
        }

        private static void Resolve(StringBuilder input, string pattern)
        {
            RowFunctionData data = RowFunctionData.Instance;
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            // Matches come from a snapshot of the text. Replace then swaps every occurrence of
            // that exact token, so later identical matches find nothing left to replace.
            foreach (Match m in rx.Matches(input.ToString()))
            {
                string formField = string.Empty;
                string replacement = string.Empty;

                // Parse the form field
                if (pattern != RX_LINENUM)
                {
                    // The field is the text between the first dot and the closing ]. For
                    // $[SUM.Quantity], start is 6 and the length is 15 - 6 - 1 = 8, giving
                    // Quantity.
                    int start = m.Value.IndexOf('.') + 1;
                    formField = m.Value.Substring(start, m.Value.Length - start - 1);
                }

                // The pattern passed in is always one of the constants above, and a string switch
                // compares by value, so each pass reaches the matching RowFunctionData call.
                switch (pattern)
                {
                    case RX_COUNT:
                        replacement = data.GetCount(formField);
                        break;
                    case RX_MIN:
                        replacement = data.GetMin(formField);
                        break;
                    case RX_MAX:
                        replacement = data.GetMax(formField);
                        break;
                    case RX_SUM:
                        replacement = data.GetSum(formField);
                        break;
                    case RX_FIRST:
                        replacement = data.GetFirst(formField);
                        break;
                    case RX_LAST:
                        replacement = data.GetLast(formField);
                        break;
                    case RX_CONCATENATE:
                        replacement = data.Concatenate(formField);
                        break;
                    case RX_LINENUM:
                        replacement = data.GetCurrentLineNum();
                        break;
                }

                input.Replace(m.Value, replacement);
            }
        }

        # endregion
    }
}
