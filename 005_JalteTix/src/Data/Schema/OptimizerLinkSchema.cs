
/*
 * Defines the COR_CUSTOM_FIELD2 master data table, with a rule code of up to 8 characters and a
 * rule name of up to 254; it has the same layout as the function button link table.
 */
namespace JalteTix.Data.Schema
{
    class OptimizerLinkSchema : SchemaBase, ISchema
    {
        public OptimizerLinkSchema()
        {
            TableName = "COR_CUSTOM_FIELD2";
            TableDescription = "customize field optimizer";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            Fields = new UDF[]
            {
                new UDF(TableName, "RuleCode", "Rule Code", SAPbobsCOM.BoFieldTypes.db_Alpha, 8),
                new UDF(TableName, "RuleName", "Rule Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254)
            };
        }
    }
}
