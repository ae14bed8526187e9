/*
 * Handles query parameters written as a quoted '@@Name' token. One method strips the @@ marker in
 * place so each token becomes the plain literal 'Name'. The other returns just the names in match
 * order, duplicates included.
 */
namespace JalteTix.Logic.EasyFunction
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;

    class ParameterParser
    {
        private const string RX_PARAM = @"'@@\S+'";

        public static void ReplaceParametersInQuery(StringBuilder query)
        {
            Regex rx = new Regex(RX_PARAM);
            foreach (Match m in rx.Matches(query.ToString()))
            {
                // Removing two characters at index 1 drops the @@ after the opening quote, so
                // '@@Qty' becomes 'Qty'.
                string param = m.Value.Remove(1, 2);
                query.Replace(m.Value, param);
            }
        }

        public static List<string> GetParametersFromQuery(string query)
        {
            List<string> result = new List<string>();

            // Search for parameters
            Regex rx = new Regex(RX_PARAM);
            foreach (Match m in rx.Matches(query))
            {
                string param = m.Value.Remove(0, 3);
                param = param.Substring(0, param.Length - 1);
                result.Add(param);
            }

            return result;
        }
    }
}
