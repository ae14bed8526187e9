/*
 * Defines the COR_CUSTOM_GRIDDESP line table, a child of COR_CUSTOM_GRID in GridUDO, with four
 * text columns per parameter line.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data.Schema
{
    class GridDesignerParameterSchema : SchemaBase, ISchema
    {
        public GridDesignerParameterSchema()
        {
            TableName = "COR_CUSTOM_GRIDDESP";
            TableDescription = "customize grid des param";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            // Parameter is limited to 30 characters, while the syntax, description and design
            // value columns allow 254.
            Fields = new UDF[]
            {
                new UDF(TableName, "Parameter", "Parameter", SAPbobsCOM.BoFieldTypes.db_Alpha, 30),
                new UDF(TableName, "ParamSyntax", "Parameter Syntax", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ParamDesc", "Parameter Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "DesignValue", "DesignValue", SAPbobsCOM.BoFieldTypes.db_Alpha, 254)
            };
        }

    }
}
