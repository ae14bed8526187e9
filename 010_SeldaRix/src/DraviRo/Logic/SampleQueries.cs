using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System;
using System.IO;
using System.Reflection;
namespace DraviRo.Logic {
    /// <summary>
    /// Installs the sample queries from embedded resources into the DraviRo category, once per
    /// name.
    /// </summary>
    class SampleQueries {
        // Methods
        public static void AddSampleQueries() {
            // Existing queries are skipped so repeated runs add no duplicates. The DraviRo
            // category must already exist, because AddQuery looks up its id.
            if (!QueryExists("CostSplitting")) AddQuery("CostSplitting", "SeldaRix.BookingWizard.Queries.CostSplitting.txt");
            if (!QueryExists("RevenueSplitting")) AddQuery("RevenueSplitting", "SeldaRix.BookingWizard.Queries.RevenueSplitting.txt");
        }

        // Helpers
        private static bool QueryExists(string name) {
            string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT(*) FROM OUQR WITH(NOLOCK) JOIN OQCN ON OQCN.[CategoryId] = OUQR.[QCategory] WHERE OQCN.[CatName] = 'DraviRo' AND OUQR.[QName] = '{0}'");
            // Single quotes are doubled so the name stays inside the SQL literal.
            string query = string.Format(sql, name == null ? null : name.Replace("'", "''"));
            int iResult = (int)B1Connector.GetB1Connector().ExecuteScalar(query);
            return iResult > 0;
        }

        private static void AddQuery(string name, string path) {
            string sql = string.Empty;
            // The path must equal the embedded resource's full name. For an unknown name the
            // stream is null and the reader throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path)) {
                using (StreamReader reader = new StreamReader(stream)) {
                    sql = reader.ReadToEnd();
                }
            }
            SAPbobsCOM.UserQueries oq = (SAPbobsCOM.UserQueries)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserQueries);
            oq.QueryCategory = UserQueries.GetCategoryId();
            oq.QueryDescription = name;
            oq.Query = sql;
            int iResult = oq.Add();
            if (iResult != 0) {
                string error = B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                throw new Exception(string.Format("Failed to add Query: '{0}'.", error));
            }
        }
    }
}
