/*
 * Configures the UDO settings for the COR_CUSTOM_FIELD2 table by setting inherited UDOBase
 * properties in its constructor, with Code and TableName both set to COR_CUSTOM_FIELD2.
 */
namespace JalteTix.Data.UDO
{
    class OptimizerUDO : UDOBase, IUDO
    {
        public OptimizerUDO()
        {
            Code = "COR_CUSTOM_FIELD2";
            Name = "Optimizer Rules";
            TableName = "COR_CUSTOM_FIELD2";
            CanCancel = false;
            CanDelete = true;
            CanFind = true;
            CanLog = false;
            CanYearTransfer = false;
            CanCreateDefaultForm = false;
            ManageSeries = false;
            UseUniqueFormType = false;
            OverwriteDllfile = false;
            // Find, enabled by CanFind, is offered over Code and U_RuleName.
            FindColumns = new string[] 
            {
                "Code",                
                "U_RuleName",                
            };

            // Keep it empty if you don't have childs.
            ChildTables = null;
        }
    }
}
