using System.Data.Common;
using System.Data.SqlClient;
using Npgsql;

namespace SwissAddonFramework.Utils
{
    /// <summary>
    /// Database access on the company's own connection: ADO.NET objects of the company's database
    /// (SQL Server, or HANA - here PostgreSQL) and queries that convert T-SQL on HANA.
    /// </summary>
    public static class SQL
    {
        /// <summary>The provider factory of the company's database.</summary>
        public static DbProviderFactory ProviderFactory
        {
            get
            {
                if (Global.DbType == Global.DATABASE.MSSQL)
                {
                    return SqlClientFactory.Instance;
                }
                return NpgsqlFactory.Instance;
            }
        }

        /// <summary>The connection string of the company's database; on HANA in ODBC form (the add-on's own ODBC connections).</summary>
        public static string ConnectionString
        {
            get { return Global.DbType == Global.DATABASE.HANA ? B1Connector.GetB1Connector().HANAConnectionString.OdbcConnectionString : B1Connector.ConnectionString; }
        }

        /// <summary>A new (closed) connection to the company's database.</summary>
        public static DbConnection CreateConnection()
        {
            return B1Connector.GetB1Connector().CreateConnection();
        }

        private static string Convert(string sql)
        {
            return Global.DbType == Global.DATABASE.HANA ? Hana.ConvertSqlQuery2HanaQuery(sql) : sql;
        }

        /// <summary>A reader on its own connection (closed with the reader); T-SQL is converted on HANA.</summary>
        public static DbDataReader ExecuteQuery(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteReader(Convert(sql));
        }

        /// <summary>A reader on its own connection (closed with the reader); the SQL runs as given.</summary>
        public static DbDataReader ExecuteReader(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteReader(sql);
        }

        /// <summary>A command with this SQL (no connection yet; the Execute methods give it one).</summary>
        public static DbCommand CreateCommand(string sql)
        {
            return B1Connector.GetB1Connector().CreateCommand(sql);
        }

        /// <summary>A reader on its own connection (closed with the reader).</summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            return B1Connector.GetB1Connector().ExecuteReader(command);
        }

        /// <summary>The first column of the first row (null for none or DBNull); the SQL runs as given.</summary>
        public static object ExecuteScalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(sql);
        }

        /// <summary>The number of rows changed; the SQL runs as given.</summary>
        public static int ExecuteNonQuery(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteNonQuery(sql);
        }

        /// <summary>The first column of the first row (null for none or DBNull); T-SQL is converted on HANA.</summary>
        public static object ExecuteQueryScalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(Convert(sql));
        }
    }
}
