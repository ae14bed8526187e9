/*
 * Finds and fills two date placeholders, [%FromDate] and [%ToDate], in query text, with matching
 * that ignores case. GetParameters reports which placeholders occur, typed as dates, and
 * ResolveParameters substitutes caller-supplied values for them.
 */
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace DraviRo.Logic {
    class ParameterParser {
        // RegEx
        private Regex rxFromDate = new Regex(RX_FROMDATE, RegexOptions.IgnoreCase);
        private Regex rxToDate = new Regex(RX_TODATE, RegexOptions.IgnoreCase);

        // regex patterns
        private const string RX_FROMDATE = @"\[%FromDate\]";
        private const string RX_TODATE = @"\[%ToDate\]";

        /// <summary>
        /// Each key appears at most once however often its placeholder occurs, and input with
        /// neither placeholder yields an empty dictionary.
        /// </summary>
        public Dictionary<string, UserDatasource.DataType> GetParameters(string input) {
            Dictionary<string, UserDatasource.DataType> parameters = new Dictionary<string, UserDatasource.DataType>();
            if (rxFromDate.IsMatch(input)) parameters.Add("FromDate", UserDatasource.DataType.Date);
            if (rxToDate.IsMatch(input)) parameters.Add("ToDate", UserDatasource.DataType.Date);
            return parameters;
        }

        /// <summary>
        /// Keys are compared case-insensitively to fromdate and todate, and any other key is
        /// ignored. Matches are taken from the original input but replaced in the builder, so each
        /// spelling found, such as [%fromdate] and [%FROMDATE], is replaced by the value everywhere
        /// it occurs.
        /// </summary>
        public string ResolveParameters(Dictionary<string, string> parameters, string input) {
            StringBuilder s = new StringBuilder(input);
            foreach (KeyValuePair<string, string> kvp in parameters) {
                if (kvp.Key.ToLower() == "fromdate") {
                    foreach (object obj in rxFromDate.Matches(input)) {
                        Match match = (Match)obj;
                        s.Replace(match.Value, kvp.Value);
                    }
                }
                else if (kvp.Key.ToLower() == "todate") {
                    foreach (object obj in rxToDate.Matches(input)) {
                        Match match = (Match)obj;
                        s.Replace(match.Value, kvp.Value);
                    }
                }
            }
            return s.ToString();
        }
    }
}
