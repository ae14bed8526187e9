/*
 * Defines the COR_CUSTOM_RFROW line table, the first child table RowFunctionUDO attaches to
 * COR_CUSTOM_RFRULE.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema
{
    class RowFunctionRowSchema : SchemaBase, ISchema
    {
        public RowFunctionRowSchema()
        {
            TableName = "COR_CUSTOM_RFROW";
            TableDescription = "customize row functions";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            // Each line pairs a condition with a parameter name and value of up to 254 characters
            // each. StopScanning and StopB1Action are single-character flags declared without
            // defaults.
            Fields = new UDF[]
            {
                new UDF(TableName, "ConditionName", "Condition Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Rule", "Rule", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Commands", "Commands", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "ParamName", "Param Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ParamValue", "Param Value", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "StopScanning", "Stop Scanning", SAPbobsCOM.BoFieldTypes.db_Alpha, 1),
                new UDF(TableName, "StopB1Action", "StopB1Action", SAPbobsCOM.BoFieldTypes.db_Alpha, 1)
            };
        }
    }
}
