/*
 * Holds the lazily created single instance describing the @COR_CUSTOM_UDTFLD table and creates
 * that table and its missing columns on demand. CreateSchema calls InitSchema, creates the table
 * if absent, then adds each column only when FieldExists reports it missing, so repeated calls
 * leave existing columns untouched. These are the U_ columns that FieldMetadata's queries read for
 * each configuration.
 */
namespace BrilaNix.Data {
	using global::BrilaNix.Logic;
	using System;

	internal class FieldsTableSchema : SchemaBase {
		/// <summary>
		/// Created on first access to Instance and shared afterwards.
		/// </summary>
		private static FieldsTableSchema _instance = null;

		public static FieldsTableSchema Instance {
			get {
				if (_instance == null) {
					_instance = new FieldsTableSchema();
				}

				return _instance;
			}
		}

		private FieldsTableSchema() {
			TableName = "COR_CUSTOM_UDTFLD";
			TableDescription = "zenterel udt fields";
			TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
		}

		/// <summary>
		/// The existence checks use the U_-prefixed column name, while CreateField takes the bare
		/// name. Any exception is logged and rethrown, and the return value is the base class's
		/// SchemaHasChanged flag.
		/// </summary>
		public bool CreateSchema() {
			try {
				InitSchema();

				if (!TableExists()) {
					CreateTable();
				}

				// Sys
				if (!FieldExists("U_Sys")) {
					CreateField("Sys", "System", SAPbobsCOM.BoFieldTypes.db_Alpha, 1);
				}

				// Field
				if (!FieldExists("U_Field")) {
					CreateField("Field", "UDT Field", SAPbobsCOM.BoFieldTypes.db_Alpha, 100);
				}

				// Visible
				if (!FieldExists("U_Visible")) {
					CreateField("Visible", "Visible", SAPbobsCOM.BoFieldTypes.db_Alpha, 1);
				}

				// Enabled
				if (!FieldExists("U_Enabled")) {
					CreateField("Enabled", "Enabled", SAPbobsCOM.BoFieldTypes.db_Alpha, 1);
				}

				// Title
				if (!FieldExists("U_Title")) {
					CreateField("Title", "Title", SAPbobsCOM.BoFieldTypes.db_Alpha, 150);
				}

				// Pos
				if (!FieldExists("U_Pos")) {
					CreateField("Pos", "Position", SAPbobsCOM.BoFieldTypes.db_Numeric, 4);
				}

				// LinkedTbl
				if (!FieldExists("U_LinkedTbl")) {
					CreateField("LinkedTbl", "Linked Table", SAPbobsCOM.BoFieldTypes.db_Memo, 0);
				}

				// LinkedFld
				if (!FieldExists("U_LinkedFld")) {
					CreateField("LinkedFld", "Linked Value Field", SAPbobsCOM.BoFieldTypes.db_Alpha, 100);
				}

				// LinkedDesc
				if (!FieldExists("U_LinkedDesc")) {
					CreateField("LinkedDesc", "Linked Description Field", SAPbobsCOM.BoFieldTypes.db_Alpha, 150);
				}

				// LinkedTitle
				if (!FieldExists("U_LinkedTitle")) {
					CreateField("LinkedTitle", "Linked Description Title", SAPbobsCOM.BoFieldTypes.db_Alpha, 150);
				}

				// ShowAs
				if (!FieldExists("U_ShowAs")) {
					CreateField("ShowAs", "Show the field as", SAPbobsCOM.BoFieldTypes.db_Alpha, 2);
				}
			}
			catch (Exception ex) {
				UDTUtils.Log(ex);
				throw;
			}

			return SchemaHasChanged;
		}
	}
}
