/*
 * Defines COR_CUSTOM_GRIDCOL, one of the three line tables GridUDO attaches to the COR_CUSTOM_GRID
 * header, holding settings for each grid column.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data.Schema
{
    class GridColumnSchema : SchemaBase, ISchema
    {
        public GridColumnSchema()
        {
            TableName = "COR_CUSTOM_GRIDCOL";
            TableDescription = "customize grid column config";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
            // The flags are single-character fields with defaults Visible Y, Editable N and
            // RightAlign N. LinkTo allows 30 characters, WriteBackEF and WriteBackDES 254 each,
            // and Command is a memo.
            Fields = new UDF[]
            {
                new UDF(TableName, "ColName", "Column Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "Visible", "Visible", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "Y"),
                new UDF(TableName, "Editable", "Editable", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "RightAlign", "Right Align", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "LinkTo", "Link To", SAPbobsCOM.BoFieldTypes.db_Alpha, 30),
                new UDF(TableName, "Command", "Command", SAPbobsCOM.BoFieldTypes.db_Memo),
                new UDF(TableName, "WriteBackEF", "Write Back Field EF", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
                new UDF(TableName, "WriteBackDES", "Write Back Field Designer", SAPbobsCOM.BoFieldTypes.db_Alpha, 254)
            };
        }
    }
}
