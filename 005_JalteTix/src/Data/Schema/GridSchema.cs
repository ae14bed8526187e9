/*
 * Defines the COR_CUSTOM_GRID master data table, which GridUDO uses as its header. Its lines are
 * the designer parameter, easy function parameter and column tables. Its 16 fields describe the
 * form, how it is opened, its data source and its query.
 */
using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data.Schema
{
    class GridSchema : SchemaBase, ISchema
    {
        public GridSchema()
        {
            TableName = "COR_CUSTOM_GRID";
            TableDescription = "customize grid configuration";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            // Five fields are numeric with width 10: ParamSyntax, OpenBy, FormWidth, FormHeight
            // and DSType. ParamSyntax is numeric here, whereas the column of the same name in
            // COR_CUSTOM_GRIDDESP is 254-character text. Active defaults to Y and WBNewLine to N,
            // and CollapseLevel is stored as text of up to 10 characters.
            Fields = new UDF[]
            {
                new UDF(TableName, "NameId", "Name Id", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
                new UDF(TableName, "Active", "Active", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "Y"),
                new UDF(TableName, "FormTitle", "Form Title", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ParamSyntax", "Parameter Syntax", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
                new UDF(TableName, "OpenBy", "Open By", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
                new UDF(TableName, "ParentForm", "Parent Form", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "ParentItem", "Parent Item", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "MenuName", "Menu Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "FormWidth", "Form Width", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
                new UDF(TableName, "FormHeight", "Form Height", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
                new UDF(TableName, "FormType", "Form Type", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "DSType", "Datasource Type", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
                new UDF(TableName, "QueryId", "Query Id", SAPbobsCOM.BoFieldTypes.db_Alpha, 30),
                new UDF(TableName, "Query", "Query", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "CollapseLevel", "Collapse Level", SAPbobsCOM.BoFieldTypes.db_Alpha, 10),
                new UDF(TableName, "WBNewLine", "WriteBack NewLine", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N")
            };
        }

    }
}
