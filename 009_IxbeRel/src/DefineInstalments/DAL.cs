/*
 * Runs SQL text against the company database and returns a filled DataTable, a single scalar, or
 * an affected-row count. Each call opens its own connection and disposes it before returning, so
 * no connection is shared between calls. ExecuteQuery goes through the framework's SQL provider
 * factory, while the other three build a SqlConnection from the connector's SQL connection string.
 * Those three wrap any failure in a new Exception whose InnerException holds the original cause.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace DefineInstalments
{
    /// <summary>
    /// All members are static, and callers pass complete query text, which is executed exactly as
    /// given.
    /// </summary>
    internal class DAL
    {
        /// <summary>
        /// Returns data filled data table based on the given query.
        /// </summary>
        /// <param name="query">A sql query</param>
        /// <returns>Data table</returns>
        public static DataTable ExecuteQuery(string query)
        {
            // The table is created only after the connection opens, so a failure to connect throws
            // rather than returning an empty table.
            DataTable dataTable = null;                   

            using (DbConnection dbConnection = SQL.CreateConnection())
            {
                dbConnection.Open();
                using (DbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = query;
                    dbCommand.Connection = dbConnection;
                    // The adapter takes the already-open command as its SelectCommand, and Fill
                    // reads every row and column of the result set into the new table.
                    using (DbDataAdapter dbDataAdapter = SQL.ProviderFactory.CreateDataAdapter())
                    {
                        dbDataAdapter.SelectCommand = dbCommand;
                        dataTable = new DataTable();
                        dbDataAdapter.Fill(dataTable);
                    }
                }
            }
            
            return dataTable;
        }

        public static object ExecuteScalar(string query)
        {
            object result = null;

            try
            {
                SqlConnStringBuilder connString = B1Connector.GetB1Connector().SQLConnectionString;
                using (SqlConnection sqlConnection = new SqlConnection(connString.ConnectionString))
                {
                    sqlConnection.Open();
                    using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandType = CommandType.Text;
                        sqlCommand.CommandText = query;
                        // Returns the first column of the first row, or null when the result set
                        // has no rows.
                        result = sqlCommand.ExecuteScalar();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to retrieve data from the database.", ex);
            }

            return result;
        }

        public static int ExecuteNonQuery(string query)
        {
            int numRows = 0;
            
            try
            {
                SqlConnStringBuilder connString = B1Connector.GetB1Connector().SQLConnectionString;
                using (SqlConnection sqlConnection = new SqlConnection(connString.ConnectionString))
                {
                    sqlConnection.Open();
                    using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.CommandType = CommandType.Text;
                        sqlCommand.CommandText = query;
                        numRows = sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute query.", ex);
            }

            return numRows;
        }

        /// <summary>
        /// This overload takes ownership of cmd: it attaches its own connection and disposes the
        /// command after running, so a caller cannot execute the same instance again.
        /// </summary>
        public static int ExecuteNonQuery(SqlCommand cmd)
        {
            int numRows = 0;

            try
            {
                SqlConnStringBuilder connString = B1Connector.GetB1Connector().SQLConnectionString;
                using (SqlConnection sqlConnection = new SqlConnection(connString.ConnectionString))
                {
                    // Any connection already set on cmd is replaced here. The assignment has to
                    // come before ExecuteNonQuery, which needs an open connection.
                    cmd.Connection = sqlConnection;
                    sqlConnection.Open();
                    using (cmd)
                    {
                        numRows = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute query.", ex);
            }

            return numRows;
        }
    }
}
