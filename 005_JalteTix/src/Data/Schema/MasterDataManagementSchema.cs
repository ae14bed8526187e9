/*
 * Declares the user table RENROLOR_CUSTOM_MDM and its user fields for SchemaBase.Create to add to
 * the company database. The constructor only sets the inherited TableName, description, table type
 * and Fields; nothing is written until Create runs.
 */
using System;

namespace JalteTix.Data.Schema {
    internal class MasterDataManagementSchema : SchemaBase, ISchema {
        public MasterDataManagementSchema() {
            // Must be set first, because every UDF in the array below is constructed with this
            // TableName. MasterDataManagementUDO registers the same name.
            TableName = "RENROLOR_CUSTOM_MDM";
            TableDescription = "customize master data";
            TableType = SAPbobsCOM.BoUTBTableType.bott_MasterData;
            // Each entry passes the table, field name, label, field type and size, plus an
            // optional time subtype or a default value of "N"; memo fields pass size 0. Create
            // adds a field only when its Alias is not yet present, so changing an entry here does
            // not alter a field that already exists in the database.
            Fields = new UDF[] {
				new UDF(TableName, "NameId", "Name Id", SAPbobsCOM.BoFieldTypes.db_Alpha, 50),
				new UDF(TableName, "Name", "Name", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
				new UDF(TableName, "ObjType", "Object Type", SAPbobsCOM.BoFieldTypes.db_Alpha, 20),
				new UDF(TableName, "DSType", "Datasource Type", SAPbobsCOM.BoFieldTypes.db_Alpha, 1),
				new UDF(TableName, "QueryId", "Query Id", SAPbobsCOM.BoFieldTypes.db_Alpha, 30),
				new UDF(TableName, "Query", "Query", SAPbobsCOM.BoFieldTypes.db_Memo, 0),
				new UDF(TableName, "PKColumn", "PK Column", SAPbobsCOM.BoFieldTypes.db_Alpha, 254),
				new UDF(TableName, "RollBackOnErr", "Rollback on Error", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
                new UDF(TableName, "Data", "Data", SAPbobsCOM.BoFieldTypes.db_Memo, 0),
				new UDF(TableName, "UDF", "UDF", SAPbobsCOM.BoFieldTypes.db_Memo, 0),
				new UDF(TableName, "Active", "Active", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N"),
				new UDF(TableName, "ActiveFrom", "Active From", SAPbobsCOM.BoFieldTypes.db_Date, 10),
				new UDF(TableName, "ActiveTo", "Active To", SAPbobsCOM.BoFieldTypes.db_Date, 10),
				new UDF(TableName, "Recurrence", "Recurrence", SAPbobsCOM.BoFieldTypes.db_Alpha, 1),
				new UDF(TableName, "WeekDay", "WeekDay", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
				new UDF(TableName, "Day", "Day", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
				new UDF(TableName, "Month", "Month", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
				new UDF(TableName, "ExecTime", "Exec Time", SAPbobsCOM.BoFieldTypes.db_Date, SAPbobsCOM.BoFldSubTypes.st_Time, 10),
				new UDF(TableName, "LastExecDate", "LastExecDate", SAPbobsCOM.BoFieldTypes.db_Date, 10),
				new UDF(TableName, "LastExecTime", "LastExecTime", SAPbobsCOM.BoFieldTypes.db_Date, SAPbobsCOM.BoFldSubTypes.st_Time, 10),
				new UDF(TableName, "ExecCount", "ExecCount", SAPbobsCOM.BoFieldTypes.db_Numeric, 10),
				new UDF(TableName, "Processing", "Processing", SAPbobsCOM.BoFieldTypes.db_Alpha, 1, "N")
            };
		}
    }
}
