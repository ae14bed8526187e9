/*
 * Rewrites a SQL Server style query for HANA by turning square-bracket identifiers into
 * double-quoted ones and ISNULL into IFNULL.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace JalteTix.Logic
{
    class HanaQueryUtils
    {
        /// <summary>
        /// defaultValues like:"AND","AS","ASC","BY","CROSS","DESC","FROM","FULL","IN","INNER",
        /// "INSERT","JOIN","LEFT","LIKE","NOT","ON","ORDER","OUTER","SELECT","SET","RIGHT","ROLLUP",
        /// "TOP","UPDATE","WHERE","WITH" 
        /// </summary>
        
        string[] keywords = new string[] {"AND","AS","ASC","BY","CROSS","DESC","FROM","FULL","IN","INNER",
          "INSERT","JOIN","LEFT","LIKE","NOT","ON","ORDER","OUTER","SELECT","SET","RIGHT","ROLLUP",
          "TOP","UPDATE","WHERE","WITH" };

        /// <summary>
        /// Finds matches case-insensitively, then replaces each matched text literally across the
        /// builder; e.g. "isnull" and "ISNULL" both become the replacement.
        /// </summary>
        private static void RegexReplace(StringBuilder q, string findPattern, string replacement)
        {
            Regex regEx = new Regex(findPattern, RegexOptions.IgnoreCase);
            foreach (Match match in regEx.Matches(q.ToString()))
            {
                q.Replace(match.Value, replacement);
            }
        }

        /// <summary>
        /// E.g. "SELECT ISNULL([Name],'') FROM [T1]" becomes "SELECT IFNULL("Name",'') FROM "T1"".
        /// </summary>
        public static string ConvertSqlQuery2HanaQuery(string mssqlQuery)
        {
           
            StringBuilder myQuery = new StringBuilder(mssqlQuery);
            myQuery.Replace('[', '"');
            myQuery.Replace(']', '"');

            // ISNULL
            RegexReplace(myQuery, "ISNULL", "IFNULL");

            return myQuery.ToString();
        }


    }
}
