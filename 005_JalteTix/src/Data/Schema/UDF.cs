/*
 * Describes one user-defined field of a table, creates it through the DI API's UserFieldsMD
 * object, and reads existing definitions back from the CUFD table. Add copies the properties onto
 * a fresh UserFieldsMD, calls its Add, and turns a nonzero return code into an exception carrying
 * the company's last error description. A transaction already open on the connector's company is
 * committed on success and rolled back on failure. The metadata object is released in every case.
 * GetByTableName rebuilds instances from CUFD rows, keyed by alias, and maps the stored type
 * letter through GetFieldType.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using JalteTix.Data;
using SAPbobsCOM;
using SwissAddonFramework;


namespace JalteTix.Data.Schema {
	internal class UDF {
		/// <summary>
		/// Table name, alias and description can only be set by the constructors. The type, size,
		/// default and mandatory settings stay writable after construction.
		/// </summary>
		public string TableName { get; private set; }
		public string Alias { get; private set; }
		public string Description { get; private set; }

		public BoFieldTypes Type { get; set; }
		public BoFldSubTypes SubType { get; set; }
		public int Size { get; set; }
		public string DefaultValue { get; set; }
		public bool Mandatory { get; set; }
		
		public UDF (string tableName, string alias, string description, BoFieldTypes type, BoFldSubTypes subType, int size, string defaultValue, bool mandatory) 
		{
			TableName = tableName;
			Alias = alias;
			Description = description;
			Type = type;
			SubType = subType;
			Size = size;
			DefaultValue = defaultValue;
			Mandatory = mandatory;
		}

		/// <summary>
		/// Leaves SubType unassigned, so it keeps the enum's default value. GetByTableName uses
		/// this overload, so fields read back never carry their stored subtype.
		/// </summary>
		public UDF (string tableName, string alias, string description, BoFieldTypes type, int size, string defaultValue, bool mandatory) {
			TableName = tableName;
			Alias = alias;
			Description = description;
			Type = type;
			Size = size;
			DefaultValue = defaultValue;
			Mandatory = mandatory;
		}
		
		/// <summary>
		/// The form the schema classes use: no subtype, not mandatory; size and default optional.
		/// </summary>
		public UDF (string tableName, string alias, string description, BoFieldTypes type, int size = 0, string defaultValue = null)
			: this(tableName, alias, description, type, size, defaultValue, false) {
		}

		/// <summary>
		/// Takes a subtype for a field with no default that is not mandatory.
		/// </summary>
		public UDF (string tableName, string alias, string description, BoFieldTypes type, BoFldSubTypes subType, int size)
			: this(tableName, alias, description, type, subType, size, null, false) {
		}

		public void Add() {
			UserFieldsMD oUDF = null;
			Company company = B1Connector.GetB1Connector().Company;
			
			try {
				oUDF = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);
				oUDF.TableName = this.TableName;
				oUDF.Name = this.Alias;
				oUDF.Description = this.Description;
				oUDF.Type = this.Type;
				oUDF.SubType = this.SubType;
				
				// A null or empty default leaves DefaultValue untouched on the metadata object.
				if (!String.IsNullOrEmpty(this.DefaultValue)) {
					oUDF.DefaultValue = this.DefaultValue;
				}
				
				// A Size of 0 or less skips EditSize, so the DI API's own size applies.
				if (this.Size > 0) {
					oUDF.EditSize = this.Size;
				}
				
				oUDF.Mandatory = this.Mandatory ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
				
				int lRetCode = oUDF.Add();
				
				// The DI error text becomes the exception message. The catch below wraps it, so
				// callers see it as the inner exception.
				if (lRetCode != 0) {
					string errMsg = company.GetLastErrorDescription();
					throw new Exception (errMsg);
				}
				
				// Add never starts a transaction. This only ends one that a caller left open on
				// the shared company.
				if (company.InTransaction) {
					company.EndTransaction(BoWfTransOpt.wf_Commit);
				}
			} catch (Exception ex) {
				// Any failure, including a nonzero return code, rolls back an open transaction. It
				// is then rethrown with the alias and table name, and the original exception is
				// kept as the inner one.
				if (company.InTransaction) {
					company.EndTransaction(BoWfTransOpt.wf_RollBack);
				}
				
				String msg = String.Format("Failed to create UDF: {0} on table: {1}", Alias, TableName);
				throw new Exception(msg, ex);
			} finally {
				// Runs on success and on failure, so the COM metadata object is released before
				// GC.Collect.
				if (oUDF != null) {
					if (Marshal.IsComObject(oUDF)) Marshal.ReleaseComObject(oUDF);
					oUDF = null;
				}
				GC.Collect();
			}
		}		
		
		public static System.Collections.Generic.Dictionary<string,UDF> GetByTableName(string tableName) {
			System.Collections.Generic.Dictionary<string, UDF> udfs = new System.Collections.Generic.Dictionary<string, UDF>();
			
			// A null name becomes empty, and single quotes are doubled so the name fits inside the
			// SQL literal: O'X becomes O''X.
			string safeTableName = (tableName ?? String.Empty).Replace("'", "''");
			// The ISNULL fallbacks keep every column non-null, so the string casts below never
			// meet DBNull. A missing NotNull value reads as 'N', which means not mandatory.
			string query = String.Format("SELECT [TableID], [AliasID], ISNULL([Descr],'') AS [Descr], ISNULL([TypeID],'') AS [TypeID], ISNULL([EditSize],0) AS [EditSize], ISNULL([Dflt],'') AS [Dflt], ISNULL([NotNull],'N') AS [NotNull] FROM [CUFD] WHERE [TableID] = '{0}'", safeTableName);
			query = QueryUtils.FormatQuery(query);
			
			using (DbDataReader dataReader = QueryUtils.ExecuteReader(query)) {
				while (dataReader.Read()) {
					string tableId = (string)dataReader["TableID"];
					string aliasId = (string)dataReader["AliasID"];
					string descr = (string)dataReader["Descr"];
					// An unrecognised type letter throws and aborts the whole read.
					BoFieldTypes updType = GetFieldType((string)dataReader["TypeID"]);
					int size = Convert.ToInt32(dataReader["EditSize"]);
					string defVal = (string)dataReader["Dflt"];
					bool mandatory = ((string)dataReader["NotNull"] == "Y");
					
					UDF udf = new UDF(tableId, aliasId, descr, updType, size, defVal, mandatory);
					
					// Keyed by alias. A second row with the same alias would make Dictionary.Add
					// throw.
					udfs.Add(aliasId, udf);
				}
			}
			
			return udfs;
		}		
		
		/// <summary>
		/// Maps the CUFD type letters B, M, A, D and N. Any other value throws, including the empty
		/// string that ISNULL yields for a missing type.
		/// </summary>
		private static BoFieldTypes GetFieldType(string typeId) {
			switch (typeId) {
				case "B":
					return BoFieldTypes.db_Float;
				
				case "M":
					return BoFieldTypes.db_Memo;
				
				case "A":
					return BoFieldTypes.db_Alpha;
				
				case "D":
					return BoFieldTypes.db_Date;

				case "N":
					return BoFieldTypes.db_Numeric;

				default:
					throw new Exception(String.Format("Invalid field type: {0}", typeId));
			}
		}
	}
}
