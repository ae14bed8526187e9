/*
 * Describes the Function Button Rules UDO over the COR_CUSTOM_FUNCB2 table, searchable by Code and
 * U_RuleName, with deletion allowed and no child tables.
 */
using SwissAddonFramework.DI;
using JalteTix.Data.Schema;

namespace JalteTix.Data.UDO
{
    class FunctionButtonUDO : UDOBase, IUDO
    {
        public FunctionButtonUDO()
        {
            Code = "COR_CUSTOM_FUNCB2";
            Name = "Function Button Rules";

            TableName = new FunctionButtonLinkSchema().TableName;

            CanCancel = false;
            CanDelete = true;

            CanFind = true;
            CanLog = false;
            CanYearTransfer = false;
            CanCreateDefaultForm = false;
            ManageSeries = false;
            UseUniqueFormType = false;
            OverwriteDllfile = false;

            FindColumns = new string[] { "Code", "U_RuleName" };
            // A null list means the UDO has no child tables.
            ChildTables = null;
        }
    }
}
