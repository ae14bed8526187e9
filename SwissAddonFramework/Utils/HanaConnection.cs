// Stand-in for the connection of the HANA client to the company database, which here is PostgreSQL: every
// statement goes to PostgreSQL as it is, except HANA's session statement SET SCHEMA "<company database>", which
// PostgreSQL cannot parse; it becomes the PostgreSQL search path (the company's tables are in its public schema).
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace SwissAddonFramework.Utils
{
    public class HanaConnection : DbConnection
    {
        private readonly NpgsqlConnection connection;

        public HanaConnection(string connectionString)
        {
            connection = new NpgsqlConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public override string Database { get { return connection.Database; } }
        public override string DataSource { get { return connection.DataSource; } }
        public override string ServerVersion { get { return connection.ServerVersion; } }
        public override ConnectionState State { get { return connection.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            connection.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            connection.Open();
        }

        public override void Close()
        {
            connection.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return connection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new HanaCommand(this, connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                connection.Dispose();
            base.Dispose(disposing);
        }

        private class HanaCommand : DbCommand
        {
            private static readonly Regex SetSchema = new Regex(@"^\s*SET\s+SCHEMA\s+""([^""]+)""\s*;?\s*$", RegexOptions.IgnoreCase);
            private readonly NpgsqlCommand command;
            private DbConnection owner;

            public HanaCommand(DbConnection owner, NpgsqlCommand command)
            {
                this.owner = owner;
                this.command = command;
            }

            public override string CommandText
            {
                get { return command.CommandText; }
                set { command.CommandText = value == null ? null : SetSchema.Replace(value, "SET search_path TO \"$1\", public"); }
            }

            public override int CommandTimeout { get { return command.CommandTimeout; } set { command.CommandTimeout = value; } }
            public override CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }
            public override bool DesignTimeVisible { get { return command.DesignTimeVisible; } set { command.DesignTimeVisible = value; } }
            public override UpdateRowSource UpdatedRowSource { get { return command.UpdatedRowSource; } set { command.UpdatedRowSource = value; } }

            protected override DbConnection DbConnection
            {
                get { return owner; }
                set { owner = value; command.Connection = value is HanaConnection ? ((HanaConnection)value).connection : (NpgsqlConnection)value; }
            }

            protected override DbParameterCollection DbParameterCollection { get { return command.Parameters; } }

            protected override DbTransaction DbTransaction
            {
                get { return command.Transaction; }
                set { command.Transaction = (NpgsqlTransaction)value; }
            }

            public override void Cancel()
            {
                command.Cancel();
            }

            protected override DbParameter CreateDbParameter()
            {
                return command.CreateParameter();
            }

            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
            {
                return command.ExecuteReader(behavior);
            }

            public override int ExecuteNonQuery()
            {
                return command.ExecuteNonQuery();
            }

            public override object ExecuteScalar()
            {
                return command.ExecuteScalar();
            }

            public override void Prepare()
            {
                command.Prepare();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    command.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
