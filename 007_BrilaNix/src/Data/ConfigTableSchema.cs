/*
 * Makes sure the user-defined master-data table that holds the UDT handler configuration exists
 * and has every expected user field, creating whatever is missing. It runs through SchemaBase:
 * InitSchema loads the table's current column names, then TableExists and FieldExists check that
 * list, and CreateTable and CreateField add objects through the DI API. Those create calls set
 * SchemaHasChanged, which CreateSchema returns to its caller. The class is a lazily created single
 * instance.
 */
using System;
using SAPbobsCOM;

namespace BrilaNix.Data
{
    internal class ConfigTableSchema : SchemaBase
    {
        /// <summary>
        /// Set by the first read of Instance and reused by every later read.
        /// </summary>
        private static ConfigTableSchema _instance;
        public static ConfigTableSchema Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigTableSchema();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sets the table metadata that SchemaBase reads; TableName has no "@" prefix, because
        /// SchemaBase adds it when it queries the database catalog.
        /// </summary>
        private ConfigTableSchema()
        {
            TableName = "COR_CUSTOM_UDTCONF";
            TableDescription = "zenterel udt config";
            TableType = BoUTBTableType.bott_MasterData;
        }

        public bool CreateSchema()
        {
            try
            {
                // InitSchema has to run first, since TableExists and FieldExists only read the
                // column list it fills; without it, every check would report a missing table and
                // missing fields.
                InitSchema();

                if (!TableExists())
                {
                    CreateTable();
                }

                // Checks use the database column name with its "U_" prefix, while CreateField gets
                // the bare name, because the DI API adds the prefix to user fields.
                if (!FieldExists("U_NameId"))
                {
                    CreateField("NameId", "Name Id", BoFieldTypes.db_Alpha, 50);
                }

                if (!FieldExists("U_TableName"))
                {
                    CreateField("TableName", "UDT Table Name", BoFieldTypes.db_Alpha, 50);
                }

                if (!FieldExists("U_Filter"))
                {
                    // Memo fields pass no size, so CreateField gets 0 and leaves EditSize unset.
                    CreateField("Filter", "Filter (WHERE Clause)", BoFieldTypes.db_Memo);
                }

                if (!FieldExists("U_OrderBy"))
                {
                    CreateField("OrderBy", "Order By Clause", BoFieldTypes.db_Memo);
                }

                if (!FieldExists("U_SrcFType"))
                {
                    CreateField("SrcFType", "Source FormType", BoFieldTypes.db_Alpha, 30);
                }

                // If it exists, we can assume it is of the right size
                if (!FieldExists("U_MenuId"))
                {
                    CreateField("MenuId", "Menu UID", BoFieldTypes.db_Alpha, 12);
                }

                if (!FieldExists("U_MenuFather"))
                {
                    CreateField("MenuFather", "Father Menu UID", BoFieldTypes.db_Alpha, 12);
                }

                if (!FieldExists("U_MenuDesc"))
                {
                    CreateField("MenuDesc", "Menu Description", BoFieldTypes.db_Alpha, 50);
                }

                if (!FieldExists("U_FormDesc"))
                {
                    CreateField("FormDesc", "Form Description", BoFieldTypes.db_Memo);
                }

                if (!FieldExists("U_UDTFType"))
                {
                    CreateField("UDTFType", "UDT FormType", BoFieldTypes.db_Alpha, 30);
                }

                if (!FieldExists("U_Add"))
                {
                    // The fifth argument sets a default value; the shorter overloads pass an empty
                    // string, and CreateField treats that as "no default".
                    CreateField("Add", "Function Add", BoFieldTypes.db_Alpha, 10, "Y");
                }

                if (!FieldExists("U_Delete"))
                {
                    CreateField("Delete", "Function Delete", BoFieldTypes.db_Alpha, 10, "Y");
                }

                if (!FieldExists("U_Update"))
                {
                    CreateField("Update", "Function Update", BoFieldTypes.db_Alpha, 10, "Y");
                }

                if (!FieldExists("U_InActive"))
                {
                    CreateField("InActive", "UDT Handler InActive", BoFieldTypes.db_Alpha, 10, "N");
                }

                if (!FieldExists("U_FnBtn"))
                {
                    CreateField("FnBtn", "Function Button", BoFieldTypes.db_Alpha, 1, "N");
                }

                if (!FieldExists("U_DIAPI"))
                {
                    CreateField("DIAPI", "Use DI API", BoFieldTypes.db_Alpha, 1, "N");
                }
            }
            catch (Exception exception)
            {
                Logic.UDTUtils.Log(exception);
                // Rethrows the original exception after logging, so the caller still sees the
                // failure.
                throw;
            }

            // True when any table or field creation was attempted; a failed creation throws before
            // reaching this line.
            return SchemaHasChanged;
        }
    }
}
