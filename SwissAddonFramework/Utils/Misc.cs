using System.Data.Common;

namespace SwissAddonFramework.Utils
{
    /// <summary>Small conversions shared by the modules.</summary>
    public static class Misc
    {
        private static string decSep;
        private static string thousSep;

        /// <summary>
        /// A number as the client shows it (with the company's thousands and decimal separators
        /// from OADM) in the invariant form, e.g. "1'234,50" -> "1234.50".
        /// </summary>
        public static string NormalizeDecimalString(string value)
        {
            if (decSep == null)
            {
                decSep = ".";
                thousSep = ",";
                using (DbDataReader reader = SQL.ExecuteQuery("SELECT TOP 1 [DecSep], [ThousSep] FROM OADM"))
                {
                    if (reader.Read())
                    {
                        decSep = reader[0].ToString();
                        thousSep = reader[1].ToString();
                    }
                }
            }

            string result = value.Trim();
            if (thousSep.Length > 0 && thousSep != decSep)
                result = result.Replace(thousSep, "");
            if (decSep.Length > 0)
                result = result.Replace(decSep, ".");
            return result;
        }
    }
}
