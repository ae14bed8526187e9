using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.SystemTables;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Utils;

namespace IxbeRel.Data
{
    /// <summary>
    /// The reporting class of an account: user field U_COR_FIN_Cls on the chart of accounts (OACT),
    /// a code of @COR_FIN_ACCTCLASS. DBIdent is the account code.
    /// </summary>
    [Tablename("OACT")]
    class DTOSystemAccount : DTOSystemTable
    {
        private string acctCode;

        public override string DBIdent
        {
            get { return acctCode; }
            set { acctCode = value; }
        }

        private string cls;
        [Description("Accounting class")]
        [FieldType(DTOUserTable.FieldTypes.db_Alpha)]
        [Size(10)]
        [ToPersist]
        public string COR_FIN_Cls
        {
            get { return cls; }
            set { cls = value; }
        }

        public override void Load()
        {
            string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_COR_FIN_Cls] FROM [OACT] WHERE [AcctCode] = '" + (acctCode ?? "").Replace("'", "''") + "'");
            object value = B1Connector.GetB1Connector().ExecuteScalar(query);
            cls = value == null ? null : value.ToString();
        }

        public override void Save()
        {
            using (DbConnection connection = B1Connector.GetB1Connector().CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = Hana.ConvertSqlQuery2HanaQuery("UPDATE [OACT] SET [U_COR_FIN_Cls] = @cls WHERE [AcctCode] = @acct");
                DbParameter p = command.CreateParameter();
                p.ParameterName = "cls";
                p.Value = (object)cls ?? System.DBNull.Value;
                command.Parameters.Add(p);
                p = command.CreateParameter();
                p.ParameterName = "acct";
                p.Value = acctCode ?? "";
                command.Parameters.Add(p);
                command.ExecuteNonQuery();
            }
        }
    }
}
