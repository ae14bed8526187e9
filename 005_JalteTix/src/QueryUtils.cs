using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace JalteTix
{
    /// <summary>
    /// Contains operations for querying data.
    /// </summary>
    class QueryUtils
    {
        /// <summary>
        /// Executes the specified query and returns a data reader containing the results.
        /// </summary>
        /// <param name="cmd">Query as DbCommand.</param>
        /// <returns>DbDataReader</returns>
        public static DbDataReader ExecuteReader(DbCommand cmd)
        {
            return B1Connector.GetB1Connector().ExecuteReader(cmd);
        }

        /// <summary>
        /// Executes the specified query and returns a data reader containing the results.
        /// </summary>
        /// <param name="query">Query as string.</param>
        /// <returns>DbDataReader</returns>
        public static DbDataReader ExecuteReader(string query)
        {
            return B1Connector.GetB1Connector().ExecuteReader(query);
        }

        /// <summary>
        /// Executes the query, and returns the first column of the first row in the result set returned by the query.
        /// Additional columns or rows are ignored. 
        /// </summary>
        /// <param name="cmd">Query DbCommand.</param>
        /// <returns>The first column of the first row in the result set.</returns>
        public static object ExecuteScalar(DbCommand cmd)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(cmd);
        }

        /// <summary>
        /// Executes the query, and returns the first column of the first row in the result set returned by the query.
        /// Additional columns or rows are ignored. 
        /// </summary>
        /// <param name="query">Query as string.</param>
        /// <returns>The first column of the first row in the result set.</returns>
        public static object ExecuteScalar(string query)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(query);
        }

        /// <summary>
        /// Executes the specified query and returns the number of rows affected. 
        /// </summary>
        /// <param name="cmd">Query DbCommand.</param>
        /// <returns>The number of rows affected.</returns>
        public static int ExecuteNonQuery(DbCommand cmd)
        {
            return B1Connector.GetB1Connector().ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Executes the specified query and returns the number of rows affected. 
        /// </summary>
        /// <param name="query">Query as string.</param>
        /// <returns>The number of rows affected.</returns>
        public static int ExecuteNonQuery(string query)
        {
            return B1Connector.GetB1Connector().ExecuteNonQuery(query);
        }

        /// <summary>
        /// Any engine other than MSSQL or HANA throws rather than picking a query.
        /// </summary>
        public static string GetDbEngineSpecificQuery(string mssqlQuery, string hanaQuery)
        {
            switch (SwissAddonFramework.Global.DbType)
            {
                case (SwissAddonFramework.Global.DATABASE.MSSQL):
                    return mssqlQuery;
                case (SwissAddonFramework.Global.DATABASE.HANA):
                    return hanaQuery;
                default:
                    throw new Exception(string.Format("Unknown database engine: {0}", SwissAddonFramework.Global.DbType.ToString()));
            }
        }

        /// <summary>
        /// Formats query for database engine in use
        /// </summary>
        /// <param name="mssqlQuery">MSSQL query</param>
        /// <returns>Query formatted for HANA or MSSQL</returns>
        public static string FormatQuery(string mssqlQuery)
        {
            // Queries are written in MSSQL syntax (brackets, ISNULL) and only converted when
            // running on HANA.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                string hanaQuery = Logic.HanaQueryUtils.ConvertSqlQuery2HanaQuery(mssqlQuery);
                return hanaQuery.ToString();
            }
            else
            {
                return mssqlQuery;
            }
        }

        /// <summary>
        /// Looks up the maximum value of UDT code and returns the next available code in 8 digit format.
        /// </summary>
        /// <param name="udt">User-defined table without "@"</param>
        /// <returns>Next available code.</returns>
        public static string GetNextAvailableUDTCode(string udt)
        {
            string lastCode = GetLastUDTCode(udt);

            int nextCode = 0;

            // A non-numeric maximum, or one above 2147483647, fails TryParse and throws instead of
            // reusing a Code.
            if (!string.IsNullOrEmpty(lastCode) && !Int32.TryParse(lastCode, out nextCode))
            {
                throw new Exception(string.Format("Failed to generate new Code for user-defined table: @{0}", udt));
            }
            // Padding to 8 digits keeps text order equal to number order for the next MAX lookup.
            return (nextCode + 1).ToString("D8");
        }

        /// <summary>
        /// Returns last UDT code from given table.
        /// </summary>
        /// <param name="udt">SAP Business One User-defined table without "@"</param>
        /// <returns>Last Code value.</returns>
        public static string GetLastUDTCode(string udt)
        {
            // ISNULL turns an empty table's NULL maximum into '', so the string cast does not meet
            // DBNull.
            string query = QueryUtils.FormatQuery(string.Format("SELECT ISNULL(MAX([Code]),'') FROM [@{0}]", udt));
            string lastCode = (string)QueryUtils.ExecuteScalar(query);
            return lastCode;
        }

        /// <summary>
        /// Returns a list of column names given in a query.
        /// </summary>
        /// <param name="query">SQL select query.</param>
        /// <returns>List of column names.</returns>
        public static List<string> GetQueryColumns(string query)
        {
            // FillSchema reads only column metadata, so no rows are fetched. Only the first result
            // set is used.
            DataSet dataSet = new DataSet();
            
            using (DbConnection dbConn = SwissAddonFramework.Utils.SQL.CreateConnection())
            {
                dbConn.Open();

            // The connection type follows the engine: the framework's HANA connection, SqlConnection
            // otherwise.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                using (DbCommand cmd = dbConn.CreateCommand())
                {
                    // Sets the company schema on this connection before the query runs, so
                    // unqualified table names in it resolve there.
                    cmd.CommandText = "SET SCHEMA \"" + B1Connector.GetB1Connector().Company.CompanyDB + "\"";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = query;

                    using (DbDataAdapter adapter = SwissAddonFramework.Utils.SQL.ProviderFactory.CreateDataAdapter())
                    {
                        adapter.SelectCommand = cmd;
                        adapter.FillSchema(dataSet, SchemaType.Source);
                    }
                }
            }
            else 
            {
                using (DbDataAdapter adapter = new SqlDataAdapter(query, (SqlConnection)dbConn))
                {
                    adapter.FillSchema(dataSet, SchemaType.Source);
                }
            }
            
            List<string> columns = new List<string>();
            
            foreach (DataColumn dataColumn in dataSet.Tables[0].Columns)
            {
                columns.Add(dataColumn.ColumnName);
            }
            
            return columns;
            }
        }

        /// <summary>
        /// Null and DBNull are treated alike. The flag chooses between an empty string and null.
        /// </summary>
        public static string GetDbValueAsString(object value, bool nullAsEmptyString)
        {
            if (value == null || value == DBNull.Value)
            {
                if (nullAsEmptyString)
                {
                    return string.Empty;
                }
                return null;
            }

            return value.ToString();
        }

        /// <summary>
        /// Convert throws for values that cannot be turned into an int.
        /// </summary>
        public static int? GetDbValueAsInt(object value, bool nullAsZero)
        {
            if (value == null || value == DBNull.Value)
            {
                if (nullAsZero)
                {
                    return 0;
                }
                return null;
            }

            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Values outside -32768 to 32767 make Convert.ToInt16 throw an OverflowException.
        /// </summary>
        public static short? GetDbValueAsShort(object value, bool nullAsZero)
        {
            if (value == null || value == DBNull.Value)
            {
                if (nullAsZero)
                {
                    return 0;
                }
                return null;
            }

            return Convert.ToInt16(value);
        }

        public static decimal? GetDbValueAsDecimal(object value, bool nullAsZero)
        {
            if (value == null || value == DBNull.Value)
            {
                if (nullAsZero)
                {
                    return 0;
                }
                return null;
            }

            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// With the flag set, a missing date comes back as DateTime.MinValue, so callers must test
        /// for that value rather than null.
        /// </summary>
        public static DateTime? GetDbValueAsDateTime(object value, bool nullAsMinValue)
        {
            if (value == null || value == DBNull.Value)
            {
                if (nullAsMinValue)
                {
                    return DateTime.MinValue;
                }
                return null;
            }

            return Convert.ToDateTime(value);
        }
    }
}
