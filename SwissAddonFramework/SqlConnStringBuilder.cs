using System.Data.SqlClient;

namespace SwissAddonFramework
{
    /// <summary>The parts of a SQL Server connection string (B1Connector.SQLConnectionString).</summary>
    public class SqlConnStringBuilder
    {
        private readonly SqlConnectionStringBuilder builder;

        public string ConnectionString { get { return builder.ConnectionString; } }
        public string Server { get { return builder.DataSource; } }
        public string Database { get { return builder.InitialCatalog; } }
        public string UserID { get { return builder.UserID; } }
        public string Password { get { return builder.Password; } }
        /// <summary>True for Windows authentication (no user and password).</summary>
        public bool Authentication { get { return builder.IntegratedSecurity; } }
    }
}
