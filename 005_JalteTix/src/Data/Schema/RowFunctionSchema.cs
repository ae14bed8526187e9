/*
 * Defines the COR_CUSTOM_RFRULE master data table, the header of RowFunctionUDO, with the row and
 * action tables as its lines.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema
{
    class RowFunctionSchema : SchemaBase, ISchema
    {
        public RowFunctionSchema()
        {
            TableName = "COR_CUSTOM_RFRULE";
            TableDescription = "customize row functions";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            // ExcludeLastRow, IgnoreSubTotals and ProcInnerEvents default to N. ScanDirection is
            // numeric with width 10, and MatrixId holds up to 254 characters.
            Fields = new UDF[]
            {
                new UDF(TableName, "RuleName", "Rule Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "RuleDesc", "Rule Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "Query", "Query", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "ProcInnerEvents", "Process Inner Events", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "ExcludeLastRow", "Exclude Last Row", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "IgnoreSubTotals", "Ignore Sub Totals", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "MatrixId", "Matrix Id", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ScanDirection", "Scan Direction", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
            };
        }
    }
}
