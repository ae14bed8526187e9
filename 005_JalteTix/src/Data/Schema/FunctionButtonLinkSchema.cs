
/*
 * Defines the COR_CUSTOM_FUNCB2 master data table, with a rule code of up to 8 characters and a
 * rule name of up to 254; FunctionButtonUDO takes its table name from here.
 */
namespace JalteTix.Data.Schema
{
    class FunctionButtonLinkSchema : SchemaBase, ISchema
    {
        public FunctionButtonLinkSchema()
        {
            TableName = "COR_CUSTOM_FUNCB2";
            TableDescription = "customize function button";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            Fields = new UDF[]
            {
                new UDF(TableName, "RuleCode", "Rule Code", SAPbobsCOM.BoFieldTypes.db_Alpha, 8),
                new UDF(TableName, "RuleName", "Rule Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254)
            };
        }
    }
}
