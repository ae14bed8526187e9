/*
 * Loads the company's country and multi-branch flag once, from the first row of the OADM table,
 * and caches them in a single static instance. The query is rewritten for HANA when that database
 * type is active. The Instance getter creates the object on first access, and the private
 * constructor runs the query.
 */
using System.Data.Common;
using SwissAddonFramework.Utils;

namespace DraviRo.Logic
{
    internal class CompanyInfo
    {
        private static CompanyInfo instance = null;

        public string Localisation { get; protected set; }
        public bool MultiBranch { get; protected set; }

        public static CompanyInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompanyInfo();
                }

                return instance;
            }
        }

        private CompanyInfo()
        {
            string sqlCompanyInfo = "SELECT TOP 1 [Country], [MltpBrnchs] FROM [OADM]";

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                sqlCompanyInfo = Hana.ConvertSqlQuery2HanaQuery(sqlCompanyInfo);
            }


            using (DbDataReader row = SQL.ExecuteQuery(sqlCompanyInfo))
            {
                // If no row comes back, Localisation stays null and MultiBranch stays false.
                if (row.Read())
                {
                    this.Localisation = (string) row["Country"];
                    // Only the exact value "Y" turns multi-branch on.
                    this.MultiBranch = ((string) row["MltpBrnchs"] == "Y");
                }
            }
        }
    }
}
