// Stand-in for the ERP client's DI API (SAPbobsCOM.Company): the company database is PostgreSQL (settings from
// the connection string the client hands over); it reports itself as a HANA server so the code's HANA branches run.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SAPbobsCOM
{
    public class Company : ICompany
    {
        private NpgsqlConnection connection;
        private NpgsqlTransaction transaction;
        private int lastErrorCode;
        private string lastErrorDescription = "";

        /// <summary>PostgreSQL connection settings ("Host=127.0.0.1;Database=...;Username=...").</summary>
        public string ConnectionString { get; set; }
        public string Server { get; set; }
        public string CompanyDB { get; set; }
        /// <summary>The client user (OUSR.USER_CODE); from ZENTEREL_USER, else "manager".</summary>
        public string UserName { get; set; }
        public BoDataServerTypes DbServerType { get { return BoDataServerTypes.dst_HANADB; } set { } }
        public int UserSignature { get; private set; }
        public string CompanyName { get; private set; }
        /// <summary>The client's version number (CINF.Version).</summary>
        public int Version { get; private set; }
        /// <summary>The oldest client version the company database still supports: here its own version.</summary>
        public int MinimalSupportedVersion { get { return Version; } }
        public bool InTransaction { get { return transaction != null; } }
        /// <summary>The client's language: English here.</summary>
        public BoSuppLangs language { get { return BoSuppLangs.ln_English; } }

        public int Connect()
        {
            try
            {
                NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder(ConnectionString);
                connection = new NpgsqlConnection(b.ConnectionString);
                connection.Open();
                Server = b.Host;
                CompanyDB = b.Database;
                if (string.IsNullOrEmpty(UserName))
                {
                    UserName = Environment.GetEnvironmentVariable("ZENTEREL_USER") ?? "manager";
                }
                object sign = ExecuteScalar("SELECT \"USERID\" FROM \"OUSR\" WHERE \"USER_CODE\" = @p0", UserName);
                if (sign == null)
                {
                    throw new Exception("User " + UserName + " does not exist in OUSR");
                }
                UserSignature = Convert.ToInt32(sign);
                CompanyName = Convert.ToString(ExecuteScalar("SELECT \"CompnyName\" FROM \"OADM\""));
                Version = Convert.ToInt32(ExecuteScalar("SELECT \"Version\" FROM \"CINF\""));
                return 0;
            }
            catch (Exception ex)
            {
                connection = null;
                SetError(-1, ex.Message);
                return -1;
            }
        }

        public object GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.BoRecordset:
                    return new Recordset(this);
                case BoObjectTypes.oUserTables:
                    return new UserTablesMD(this);
                case BoObjectTypes.oUserFields:
                    return new UserFieldsMD(this);
                case BoObjectTypes.oUserPermissionTree:
                    return new UserPermissionTree(this);
                case BoObjectTypes.oUserObjectsMD:
                    return new UserObjectsMD(this);
                case BoObjectTypes.oUsers:
                    return new Users(this);
                case BoObjectTypes.BoBridge:
                    return new SBObob(this);
                case BoObjectTypes.oJournalEntries:
                    return new JournalEntries(this, null);
                case BoObjectTypes.oJournalVouchers:
                    return new JournalVouchers(this);
                case BoObjectTypes.oUserQueries:
                    return new UserQueries(this);
                case BoObjectTypes.oQueryCategories:
                    return new QueryCategories(this);
                case BoObjectTypes.oChartOfAccounts:
                    return new ChartOfAccounts(this);
                case BoObjectTypes.oMessages:
                    return new Messages(this);
                case BoObjectTypes.oUserKeys:
                    return new UserKeysMD(this);
                case BoObjectTypes.oMultiLanguageTranslations:
                    return new MultiLanguageTranslations(this);
                case BoObjectTypes.oBusinessPartners:
                    return new BusinessPartners(this);
                case BoObjectTypes.oItems:
                    return new Items(this);
                case BoObjectTypes.oDrafts:
                    return new Documents(this);
                case BoObjectTypes.oOrders:
                    return new Documents(this, "ORDR");
                case BoObjectTypes.oContacts:
                    return new Contacts(this);
            }
            throw new NotSupportedException("Business object " + Object + " is not in the DI API stand-in");
        }

        public UserTables UserTables { get { return new UserTables(this); } }
        public CompanyService GetCompanyService() { return new CompanyService(this); }

        /// <summary>Key of the object the last Add created (e.g. a journal entry's TransId).</summary>
        public string GetNewObjectKey() { return NewObjectKey; }
        internal string NewObjectKey { get; set; }

        public string GetLastErrorDescription() { return lastErrorDescription; }
        public int GetLastErrorCode() { return lastErrorCode; }
        public void GetLastError(out int errCode, out string errMsg) { errCode = lastErrorCode; errMsg = lastErrorDescription; }

        public void StartTransaction()
        {
            transaction = Connection.BeginTransaction();
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (transaction == null) return;
            if (endType == BoWfTransOpt.wf_Commit) transaction.Commit(); else transaction.Rollback();
            transaction = null;
        }

        internal void SetError(int code, string description)
        {
            lastErrorCode = code;
            lastErrorDescription = description ?? "";
        }

        internal NpgsqlConnection Connection
        {
            get
            {
                if (connection == null) throw new InvalidOperationException("Company is not connected");
                return connection;
            }
        }

        internal NpgsqlCommand CreateCommand(string sql, params object[] values)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, Connection, transaction);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }

        // The client's DI API takes one call at a time; .NET forms on their own threads call it too, so the
        // statements on the one connection are serialized.
        internal object ExecuteScalar(string sql, params object[] values)
        {
            lock (this)
            using (NpgsqlCommand cmd = CreateCommand(sql, values))
            {
                object o = cmd.ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
        }

        internal int ExecuteNonQuery(string sql, params object[] values)
        {
            lock (this)
            using (NpgsqlCommand cmd = CreateCommand(sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }

    public interface ICompany
    {
        string CompanyDB { get; }
        string UserName { get; }
        int Version { get; }
    }
}
