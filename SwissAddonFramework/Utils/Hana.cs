using System.Text;
using System.Text.RegularExpressions;

namespace SwissAddonFramework.Utils
{
    /// <summary>Turns the T-SQL the add-ons write into HANA SQL.</summary>
    public static class Hana
    {
        /// <summary>
        /// Bracket-quoted identifiers become double-quoted ones, ISNULL becomes IFNULL and a string
        /// concatenation the add-ons mark as "/**/+" becomes "||"; nothing else in the query changes.
        /// </summary>
        public static string ConvertSqlQuery2HanaQuery(string mssqlQuery)
        {
            StringBuilder query = new StringBuilder(mssqlQuery);
            query.Replace("/**/+", "||");
            query.Replace('[', '"');
            query.Replace(']', '"');
            return Regex.Replace(query.ToString(), "ISNULL", "IFNULL", RegexOptions.IgnoreCase);
        }
    }
}
