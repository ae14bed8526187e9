/*
 * Describes the Grid Configuration UDO, with COR_CUSTOM_GRID as its header and three line tables
 * below it.
 */
using SwissAddonFramework.DI;
using JalteTix.Data.Schema;

namespace JalteTix.Data.UDO
{
    internal class GridUDO : UDOBase, IUDO
    {
        public GridUDO()
        {
            Code = "COR_CUSTOM_GRID";
            Name = "Grid Configuration";

            TableName = new GridSchema().TableName;

            CanCancel = false;
            CanDelete = true;
            CanFind = true;
            CanLog = false;
            CanYearTransfer = false;
            CanCreateDefaultForm = false;
            ManageSeries = false;
            UseUniqueFormType = false;
            OverwriteDllfile = false;

            // The U_ prefix follows the DI API naming of user fields, so U_NameId refers to the
            // NameId field of the grid schema.
            FindColumns = new string[] { "Code", "U_NameId", "U_FormTitle" };
            // Child tables are listed in this order: designer parameters, easy function
            // parameters, then columns; each name comes from its schema class.
            ChildTables = new string[]
            {
                new GridDesignerParameterSchema().TableName,
                new GridEasyFunctionParameterSchema().TableName,
                new GridColumnSchema().TableName
            };
        }
    }
}
