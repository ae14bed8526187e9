using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using Npgsql;
using SwissAddonFramework.Messaging;

namespace SwissAddonFramework
{
    /// <summary>
    /// The add-on's connection to the client: the UI API application, the DI company (single
    /// sign-on) and a SQL connection to the company database. The first GetB1Connector connects.
    /// </summary>
    public class B1Connector
    {
        private const string DefaultConnectionString = "Host=127.0.0.1;Port=5432;Database=zenterel;Username=zenterel;Password=zenterel";
        private static B1Connector connector;
        private static readonly object connectLock = new object();

        private SAPbouiCOM.Application application;
        private SAPbobsCOM.Company company;

        /// <summary>
        /// The connection string the client hands to the add-on at start; falls back to the
        /// environment (ZENTEREL_DB) and then to the local database.
        /// </summary>
        public static string ConnectionString { get; set; }

        public static B1Connector GetB1Connector()
        {
            lock (connectLock)
            {
                if (connector == null)
                {
                    B1Connector c = new B1Connector();
                    c.Connect();
                    connector = c;
                }
                return connector;
            }
        }

        private void Connect()
        {
            string connectionString = ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                connectionString = Environment.GetEnvironmentVariable("ZENTEREL_DB");
            }
            if (string.IsNullOrEmpty(connectionString))
            {
                connectionString = DefaultConnectionString;
            }
            SAPbouiCOM.SboGuiApi guiApi = new SAPbouiCOM.SboGuiApi();
            guiApi.Connect(connectionString);
            application = guiApi.GetApplication(-1);
            company = (SAPbobsCOM.Company)application.Company.GetDICompany();
            HANAConnectionString = new HanaConnStringBuilder(connectionString);
            Global.DbType = company.DbServerType == SAPbobsCOM.BoDataServerTypes.dst_HANADB ? Global.DATABASE.HANA : Global.DATABASE.MSSQL;
            Global.Attach(application);
        }

        public SAPbouiCOM.Application Application { get { return application; } }
        public SAPbobsCOM.Company Company { get { return company; } }

        /// <summary>USERID of the logged-in user (OUSR).</summary>
        public int UserId { get { return company.UserSignature; } }

        /// <summary>The installation number the licences are issued for (CINF).</summary>
        public string SAPKey
        {
            get { return Convert.ToString(ExecuteScalar("SELECT \"InstallNo\" FROM \"CINF\"")); }
        }

        public static string SAPVersionInfo
        {
            get { return connector == null ? "(not connected)" : connector.company.Version.ToString(); }
        }

        public CultureInfo DefaultSAPB1CultureInfo { get { return CultureInfo.InvariantCulture; } }

        /// <summary>SQL Server connection (MSSQL companies only).</summary>
        public SqlConnStringBuilder SQLConnectionString { get; private set; }

        /// <summary>Connection to the HANA company database (here: PostgreSQL).</summary>
        public HanaConnStringBuilder HANAConnectionString { get; private set; }

        public void SetDebugLevel(Debug.DebugLevel level)
        {
            Debug.Level = level;
        }

        public DbConnection CreateConnection()
        {
            if (Global.DbType == Global.DATABASE.MSSQL)
            {
                return new SqlConnection(SQLConnectionString.ConnectionString);
            }
            return new Utils.HanaConnection(HANAConnectionString);
        }

        public DbCommand CreateCommand(string sql)
        {
            if (Global.DbType == Global.DATABASE.MSSQL)
            {
                return new SqlCommand(sql);
            }
            return new NpgsqlCommand(sql);
        }

        /// <summary>
        /// HANA reads "SELECT TOP n ..."; the company database stand-in (PostgreSQL) reads it by the DI API
        /// stand-in's rule (Recordset.HanaSelectTop).
        /// </summary>
        public static string HanaSelectTop(string sql)
        {
            if (Global.DbType != Global.DATABASE.HANA)
            {
                return sql;
            }
            return SAPbobsCOM.Recordset.HanaSelectTop(sql);
        }

        /// <summary>Each reader has its own connection, closed with the reader.</summary>
        public DbDataReader ExecuteReader(string sql)
        {
            DbConnection con = CreateConnection();
            con.Open();
            try
            {
                DbCommand cmd = con.CreateCommand();
                cmd.CommandText = HanaSelectTop(sql);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                con.Close();
                throw;
            }
        }

        /// <summary>A query written in T-SQL; dbindependent converts it for HANA first.</summary>
        public DbDataReader ExecuteReader(string sql, bool dbindependent)
        {
            return ExecuteReader(dbindependent && Global.DbType == Global.DATABASE.HANA ? Utils.Hana.ConvertSqlQuery2HanaQuery(sql) : sql);
        }

        /// <summary>
        /// Runs a command written for SQL Server (SqlCommand with @ parameters) on the company's database:
        /// its text and parameters go into a command of the company's provider, on its own connection.
        /// </summary>
        private DbCommand OnCompany(DbCommand command, DbConnection con)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = HanaSelectTop(command.CommandText);
            cmd.CommandType = command.CommandType;
            foreach (DbParameter p in command.Parameters)
            {
                DbParameter copy = cmd.CreateParameter();
                copy.ParameterName = p.ParameterName;
                copy.Value = p.Value;
                cmd.Parameters.Add(copy);
            }
            return cmd;
        }

        /// <summary>Each reader has its own connection, closed with the reader.</summary>
        public DbDataReader ExecuteReader(DbCommand command)
        {
            DbConnection con = CreateConnection();
            con.Open();
            try
            {
                return OnCompany(command, con).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                con.Close();
                throw;
            }
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (DbConnection con = CreateConnection())
            {
                con.Open();
                object result = OnCompany(command, con).ExecuteScalar();
                return result == DBNull.Value ? null : result;
            }
        }

        public object ExecuteScalar(string sql)
        {
            using (DbConnection con = CreateConnection())
            {
                con.Open();
                DbCommand cmd = con.CreateCommand();
                cmd.CommandText = HanaSelectTop(sql);
                object result = cmd.ExecuteScalar();
                return result == DBNull.Value ? null : result;
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            using (DbConnection con = CreateConnection())
            {
                con.Open();
                DbCommand cmd = con.CreateCommand();
                cmd.CommandText = HanaSelectTop(sql);
                return cmd.ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection con = CreateConnection())
            {
                con.Open();
                return OnCompany(command, con).ExecuteNonQuery();
            }
        }

        /// <summary>SQL Server reader (MSSQL companies only).</summary>
        public SqlDataReader ExecuteQuery(SqlCommand command)
        {
            SqlConnection con = new SqlConnection(SQLConnectionString.ConnectionString);
            con.Open();
            command.Connection = con;
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public SqlDataReader ExecuteQuery(string sql)
        {
            return ExecuteQuery(new SqlCommand(sql));
        }

        /// <summary>SQL Server scalar (MSSQL companies only); DBNull gives null.</summary>
        public object ExecuteQueryScalar(string sql)
        {
            using (SqlConnection con = new SqlConnection(SQLConnectionString.ConnectionString))
            {
                con.Open();
                SqlCommand command = new SqlCommand(sql, con);
                object result = command.ExecuteScalar();
                return result == DBNull.Value ? null : result;
            }
        }
    }
}
