/*
 * Defines the COR_CUSTOM_RFACT line table, which RowFunctionUDO attaches to COR_CUSTOM_RFRULE
 * after the row table.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema
{
    class RowFunctionActionSchema : SchemaBase, ISchema
    {
        public RowFunctionActionSchema()
        {
            TableName = "COR_CUSTOM_RFACT";
            TableDescription = "customize row functions";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            // StopB1Action has no default here, unlike the easy function condition table, where it
            // defaults to N. The trailing comma after the last field is allowed by C# array
            // initializers.
            Fields = new UDF[]
            {
                new UDF(TableName, "Query", "Query", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "Rule", "Rule", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Commands", "Commands", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "StopB1Action", "StopB1Action", SAPbobsCOM.BoFieldTypes.db_Alpha, 1),
                new UDF(TableName, "Description", "Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "QueryDisp", "QueryDisp", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
            };
        }
    }
}
