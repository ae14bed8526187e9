/*
 * Reads and maintains saved queries stored under the DraviRo query category, choosing SQL Server
 * or HANA syntax by Global.DbType. AddQueryCategory creates the category if no row for it exists,
 * and GetCategoryId reads its id. GetUserQueries lists the queries in it, and GetUserQuery returns
 * the SQL text of one query by its internal key. Every call goes through the shared B1Connector
 * connection.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
namespace DraviRo.Logic {
    /// <summary>
    /// Reads and maintains saved queries in the DraviRo category.
    /// </summary>
    class UserQueries {
        // Methods
        public static void AddQueryCategory() {
            // The count decides creation, so calling this again when the category is present adds
            // nothing.
            string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT(*) FROM OQCN WHERE [CatName] = 'DraviRo'");
            int iResult = Convert.ToInt32(B1Connector.GetB1Connector().ExecuteScalar(sql));
            if (iResult == 0) {
                SAPbobsCOM.QueryCategories oQC = (SAPbobsCOM.QueryCategories)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oQueryCategories);
                oQC.Name = "DraviRo";
                int rc = oQC.Add();
                // A failed add is raised as an exception that includes the DI error description.
                if (rc != 0) {
                    string error = B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                    throw new Exception(string.Format("Failed to add Query Category 'DraviRo': {0}", error));
                }
            }
        }

        /// <summary>
        /// Maps internal key to query name for DraviRo queries, sorted by name. A null name
        /// becomes an empty string, and for a repeated key the first row wins.
        /// </summary>
        public static Dictionary<string, string> GetUserQueries() {
            string sql = "";
            // Both branches select the same columns; the HANA text quotes identifiers and uses
            // IFNULL where SQL Server uses ISNULL.
            if (Global.DbType != Global.DATABASE.HANA) {
                sql = @"
                SELECT OUQR.IntrnalKey, ISNULL(OUQR.QName,'') AS [QName]
                FROM OUQR
                JOIN OQCN ON OQCN.CategoryId = OUQR.QCategory
                WHERE OQCN.CatName = 'DraviRo'
                ORDER BY OUQR.QName";
            }
            else { 
                sql = "SELECT OUQR.\"IntrnalKey\", IFNULL(OUQR.\"QName\",'') AS \"QName\" FROM OUQR JOIN OQCN ON OQCN.\"CategoryId\" = OUQR.\"QCategory\" " +
                "WHERE OQCN.\"CatName\" = 'DraviRo' ORDER BY OUQR.\"QName\"";
            }
            Dictionary<string, string> userQueries = new Dictionary<string, string>();
            using (DbDataReader dbReader = B1Connector.GetB1Connector().ExecuteReader(sql)) {
                while (dbReader.Read()) {
                    // Both columns are read as text, so the numeric key is stored in its string
                    // form.
                    string internalKey = dbReader["IntrnalKey"].ToString();
                    string queryName = dbReader["QName"].ToString();
                    if (!userQueries.ContainsKey(internalKey)) {
                        userQueries.Add(internalKey, queryName);
                    }
                }
            }
            return userQueries;
        }

        public static string GetUserQuery(string internalKey) {
            int key;
            // Only a key that parses as an int is used, and the parsed number rather than the raw
            // text is formatted into the SQL; input such as 12a returns an empty string without
            // running a query.
            if (!int.TryParse(internalKey, out key))
                return string.Empty;
            string sql = "";
            if (Global.DbType != Global.DATABASE.HANA) {
                sql = string.Format(@"
                SELECT QString
                FROM OUQR WITH(NOLOCK)
                WHERE IntrnalKey = {0}", key);
            }
            else {
                sql = string.Format("SELECT \"QString\" FROM OUQR WHERE \"IntrnalKey\" = {0} ", key);
            }
            object o = B1Connector.GetB1Connector().ExecuteScalar(sql);
            // A null scalar result yields an empty string rather than null.
            return o != null ? o.ToString() : string.Empty;
        }

        /// <summary>
        /// Expects the DraviRo category to exist and its id to come back as an int.
        /// </summary>
        public static int GetCategoryId() {
            string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT [CategoryId] FROM OQCN WHERE [CatName] = 'DraviRo'");
            // The direct cast unboxes, so a null or non-int result throws instead of returning a
            // default.
            return (int)B1Connector.GetB1Connector().ExecuteScalar(sql);
        }
    }
}
