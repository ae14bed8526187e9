using System.Collections.Generic;
using System.Data.Common;
using SwissAddonFramework.Utils;

namespace BrilaNix.Logic
{
    /// <summary>
    /// Catalog helpers with one query form for SQL Server and one for HANA.
    /// </summary>
    class SQLUtils
    {
        /// <summary>
        /// Inspects information schema to get column names.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static List<string> GetAllColumnNames(string tableName) {

            List<string> columnNames = new List<string>();

            // Doubles single quotes so a quote in the name stays inside the string literal.
            string safeTableName = tableName == null ? null : tableName.Replace("'", "''");

            // Type 'u' limits the lookup to user tables. Columns come back in definition order.
            string query = string.Format(@"
                SELECT sc.[name]
                FROM sys.columns AS sc
                JOIN sys.objects AS so ON so.object_id = sc.object_id
                WHERE so.type = 'u' and so.[name] = '{0}'
                ORDER BY sc.column_id", safeTableName);

            // if query for HANA
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) {
                // HANA keeps tables per schema, so the company database name is used as the schema
                // name.
                query = string.Format(@"
                SELECT sc.column_name
                FROM sys.columns AS sc
                JOIN sys.objects AS so ON (so.schema_name = sc.schema_name AND so.object_oid = sc.table_oid)
                WHERE so.schema_name = '{0}'
                AND	so.object_type = 'TABLE' 
                AND so.object_name = '{1}'
                ORDER BY sc.position",
                SwissAddonFramework.B1Connector.GetB1Connector().Company.CompanyDB, safeTableName);
            }

            using (DbDataReader dbDataReader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query)) {
                while (dbDataReader.Read()) {
                    string columnName = dbDataReader[0].ToString();
                    columnNames.Add(columnName);
                }
            }

            return columnNames;
        }

        /// <summary>
        /// Determines if the specified table contains the specified column.
        /// Ignores upper/lower cases when comparing.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static bool TableContainsColumn(string tableName, string columnName) {
            bool retVal = false;
            List<string> columnNames = GetAllColumnNames(tableName);
            foreach (string col in columnNames) {
                // Case is ignored through ToLower on both sides. A missing table gives no columns
                // and therefore false.
                if (col.ToLower() == columnName.ToLower()) {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Executes the query if it is a select statement and returns its single result,
        /// otherwise returns the query itself
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static string ResolveQueryString(string query) {

            // Only text starting with "SELECT " is executed, matched case-insensitively and
            // including the space. Anything else is returned unchanged as a literal value.
            // Example: "select 1" is executed, but " SELECT 1" with a leading space is returned as
            // is.
            if (query.ToUpper().StartsWith("SELECT ")) {
                try {

                    // this query is expected to have only one result
                    string retVal = string.Empty;
                    // A null result gives an empty string rather than null.
                    object valObj = SQL.ExecuteScalar(query);
                    if (valObj != null) {
                        retVal = valObj.ToString();
                    }

                    return retVal;

                }
                catch (System.Exception ex) {
                    // Wrapped with the query text so the log shows which query failed.
                    throw new System.Exception("Failed to resolve query: " + query, ex);
                }
            }
            return query;
        }
    }
}
