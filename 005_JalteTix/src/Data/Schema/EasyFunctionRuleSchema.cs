/*
 * Defines the COR_CUSTOM_EFRULE master data table for easy function rules. EasyFunctionRuleUDO
 * uses it as its main table and searches it by Code, U_RuleName and U_RuleDesc.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema
{
    class EasyFunctionRuleSchema : SchemaBase, ISchema
    {
        public EasyFunctionRuleSchema()
        {
            TableName = "COR_CUSTOM_EFRULE";
            TableDescription = "customize easy functions";
            // This header is master data, while its condition lines live in the separate
            // COR_CUSTOM_EFCOND line table.
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            Fields = new UDF[]
            {
                new UDF(TableName, "RuleName", "Rule Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "RuleDesc", "Rule Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "Query", "Query", SAPbobsCOM.BoFieldTypes.db_Memo, 200),
                new UDF(TableName, "ProcInnerEvents", "Process Inner Events", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
            };
        }
    }
}
