/*
 * Describes the Easy Row Function Rules UDO over COR_CUSTOM_RFRULE, searchable by code, rule name
 * and description, with the row and action line tables as children.
 */
using SwissAddonFramework.DI;
using JalteTix.Data.Schema;

namespace JalteTix.Data.UDO
{
    class RowFunctionUDO : UDOBase, IUDO
    {
        public RowFunctionUDO()
        {
            Code = "COR_CUSTOM_RFRULE";
            Name = "Easy Row Function Rules";
            
            TableName = new RowFunctionSchema().TableName;
            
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
            // Child table order is rows first, then actions; both names come from their schema
            // classes.
            ChildTables = new string[] { new RowFunctionRowSchema().TableName, new RowFunctionActionSchema().TableName };
        }
    }
}
