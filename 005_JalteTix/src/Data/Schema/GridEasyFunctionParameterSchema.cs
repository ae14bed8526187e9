/*
 * Defines the COR_CUSTOM_GRIDEFP line table, another child of COR_CUSTOM_GRID in GridUDO.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data.Schema
{
    class GridEasyFunctionParameterSchema : SchemaBase, ISchema
    {
        public GridEasyFunctionParameterSchema()
        {
            TableName = "COR_CUSTOM_GRIDEFP";
            TableDescription = "customize grid ef param";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            // Unlike the designer parameter table, Parameter here allows 254 characters, and there
            // is no syntax column.
            Fields = new UDF[]
            {
                new UDF(TableName, "Parameter", "Parameter", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ParamDesc", "Parameter Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "DesignValue", "DesignValue", SAPbobsCOM.BoFieldTypes.db_Alpha, 254)
            };
        }

    }
}
