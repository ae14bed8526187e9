/*
 * Defines the COR_CUSTOM_EFCOND line table, which EasyFunctionRuleUDO attaches as its child table,
 * and fills in missing rule values after the table is created.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema
{
    class EasyFunctionConditionSchema : SchemaBase, ISchema
    {
        public EasyFunctionConditionSchema()
        {
            TableName = "COR_CUSTOM_EFCOND";
            TableDescription = "customize easy functions";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            Fields = new UDF[]
            {
                new UDF(TableName, "ConditionName", "Condition Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Rule", "Rule", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Commands", "Commands", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "StopB1Action", "StopB1Action", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "ActiveForm", "ActiveForm", SAPbobsCOM.BoFieldTypes.db_Alpha, 1)
            };
        }

        public override void Create()
        {
            // base.Create runs first so the table and its U_Rule column exist before the UPDATE.
            // Any row whose U_Rule is NULL or an empty string is then set to -1, while rows that
            // already hold a rule keep it.
            base.Create();
            // data fix of rows without a rule
            string sql = QueryUtils.FormatQuery("UPDATE [@COR_CUSTOM_EFCOND] SET [U_Rule] = -1 WHERE ISNULL([U_Rule],'') = ''");
            QueryUtils.ExecuteNonQuery(sql);
        }
    }
}
