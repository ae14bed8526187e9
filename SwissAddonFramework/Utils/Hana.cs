using System.Text;
using System.Text.RegularExpressions;

namespace SwissAddonFramework.Utils
{
    /// <summary>Turns the T-SQL the add-ons write into HANA SQL.</summary>
    public static class Hana
    {
        /// <summary>
        /// Bracket-quoted identifiers become double-quoted ones, ISNULL becomes IFNULL, GETDATE() becomes
        /// CURRENT_TIMESTAMP and a string concatenation the add-ons mark as "/**/+" becomes "||"; nothing else in the
        /// query changes.
        /// </summary>
        public static string ConvertSqlQuery2HanaQuery(string mssqlQuery)
        {
            StringBuilder query = new StringBuilder(mssqlQuery);
            query.Replace("/**/+", "||");
            query.Replace('[', '"');
            query.Replace(']', '"');
            string hana = Regex.Replace(query.ToString(), @"\bGETDATE\s*\(\s*\)", "CURRENT_TIMESTAMP", RegexOptions.IgnoreCase);
            return Regex.Replace(hana, "ISNULL", "IFNULL", RegexOptions.IgnoreCase);
        }
    }
}
