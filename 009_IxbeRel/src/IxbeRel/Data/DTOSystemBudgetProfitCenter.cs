using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.SystemTables;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Utils;

namespace IxbeRel.Data
{
    /// <summary>
    /// The profit center of a budget line: user field U_COR_FIN_PrcCode on the budget (OBGT), a code
    /// of the distribution rules (OOCR). DBIdent is the budget's AbsId.
    /// </summary>
    [Tablename("OBGT")]
    class DTOSystemBudgetProfitCenter : DTOSystemTable
    {
        private string absId;

        public override string DBIdent
        {
            get { return absId; }
            set { absId = value; }
        }

        private string prcCode;
        [Description("Profit center")]
        [FieldType(DTOUserTable.FieldTypes.db_Alpha)]
        [Size(8)]
        [ToPersist]
        public string COR_FIN_PrcCode
        {
            get { return prcCode; }
            set { prcCode = value; }
        }

        public override void Load()
        {
            string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_COR_FIN_PrcCode] FROM [OBGT] WHERE [AbsId] = " + int.Parse(absId));
            object value = B1Connector.GetB1Connector().ExecuteScalar(query);
            prcCode = value == null ? null : value.ToString();
        }

        public override void Save()
        {
            using (DbConnection connection = B1Connector.GetB1Connector().CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = Hana.ConvertSqlQuery2HanaQuery("UPDATE [OBGT] SET [U_COR_FIN_PrcCode] = @prc WHERE [AbsId] = @id");
                DbParameter p = command.CreateParameter();
                p.ParameterName = "prc";
                p.Value = (object)prcCode ?? System.DBNull.Value;
                command.Parameters.Add(p);
                p = command.CreateParameter();
                p.ParameterName = "id";
                p.Value = int.Parse(absId);
                command.Parameters.Add(p);
                command.ExecuteNonQuery();
            }
        }
    }
}
