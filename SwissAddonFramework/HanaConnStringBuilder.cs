using System;
using System.Data.Common;

namespace SwissAddonFramework
{
    /// <summary>The parts of the HANA company database's connection string (B1Connector.HANAConnectionString).</summary>
    public class HanaConnStringBuilder
    {
        private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        private readonly string connectionString;

        public HanaConnStringBuilder(string connectionString)
        {
            this.connectionString = connectionString;
            builder.ConnectionString = connectionString;
        }

        public string ConnectionString { get { return connectionString; } }
        public string UserID { get { return Get("UID", "User ID", "Username", "User Name"); } }
        public string Password { get { return Get("PWD", "Password"); } }

        /// <summary>
        /// The same database as an ODBC connection string; the driver is the setting ZENTEREL_ODBC_DRIVER (default the
        /// HANA client's HDBODBC).
        /// </summary>
        public string OdbcConnectionString
        {
            get
            {
                return "DRIVER={" + (Environment.GetEnvironmentVariable("ZENTEREL_ODBC_DRIVER") ?? "HDBODBC") + "};Server=" + Get("Host", "Server") +
                    ";Port=" + Get("Port") + ";Database=" + Get("Database") + ";UID=" + UserID + ";PWD=" + Password;
            }
        }

        private string Get(params string[] keys)
        {
            object value;
            foreach (string key in keys)
            {
                if (builder.TryGetValue(key, out value))
                {
                    return value.ToString();
                }
            }
            return "";
        }

        public static implicit operator string(HanaConnStringBuilder b)
        {
            return b == null ? null : b.ConnectionString;
        }
    }
}
