/*
 * Describes the Easy Function Rules UDO. Its code matches the COR_CUSTOM_EFRULE table, it can be
 * found and deleted but not cancelled, logged or year-transferred, and its conditions come from
 * the COR_CUSTOM_EFCOND child table.
 */
using SwissAddonFramework.DI;
using JalteTix.Data.Schema;

namespace JalteTix.Data.UDO
{
    class EasyFunctionRuleUDO : UDOBase, IUDO
    {
        public EasyFunctionRuleUDO()
        {
            Code = "COR_CUSTOM_EFRULE";
            Name = "Easy Function Rules";
            
            // Taking the table name from a schema instance keeps the UDO and the table definition
            // on a single name.
            TableName = new EasyFunctionRuleSchema().TableName;
            
            CanCancel = false;
            CanDelete = true;
            
            CanFind = true;
            CanLog = false;
            CanYearTransfer = false;
            CanCreateDefaultForm = false;
            ManageSeries = false;
            UseUniqueFormType = false;
            OverwriteDllfile = false;

            FindColumns = new string[] { "Code", "U_RuleName", "U_RuleDesc" };
            ChildTables = new string[] { new EasyFunctionConditionSchema().TableName };
        }
    }
}
