/*
 * Singleton describing the @COR_CUSTOM_UDTPARAM table. CreateSchema initializes the base, creates
 * the table when missing, then adds each of the ParamId, Expression and Description columns only
 * if it is absent. It logs and rethrows any failure and returns SchemaHasChanged.
 */
namespace BrilaNix.Data {
	using global::BrilaNix.Logic;
	using System;

	internal class ParamTableSchema : SchemaBase {
		private static ParamTableSchema _instance = null;

		public static ParamTableSchema Instance {
			get {
				if (_instance == null) {
					_instance = new ParamTableSchema();
				}

				return _instance;
			}
		}

		private ParamTableSchema() {
			TableName = "COR_CUSTOM_UDTPARAM";
			TableDescription = "zenterel udt param";
			TableType = SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
		}

		public bool CreateSchema() {
			try {
				InitSchema();

				if (!TableExists()) {
					CreateTable();
				}

				// Param code
				if (!FieldExists("U_ParamId")) {
					CreateField("ParamId", "Code of LD Param", SAPbobsCOM.BoFieldTypes.db_Alpha, 8);
				}

				// Expression
				if (!FieldExists("U_Expression")) {
					// Memo type, so size 0 is passed, as for the memo column in FieldsTableSchema.
					CreateField("Expression", "Expression", SAPbobsCOM.BoFieldTypes.db_Memo, 0);
				}

				// Description
				if (!FieldExists("U_Description")) {
					CreateField("Description", "Description", SAPbobsCOM.BoFieldTypes.db_Alpha, 254);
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
