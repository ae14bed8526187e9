/*
 * Loads the field description for one configuration code. Field definitions come from CUFD,
 * optional per-field display settings from @COR_CUSTOM_UDTFLD, and allowed values from UFD1.
 * GetMetadata runs one of two metadata queries and builds a FieldMetadata per row, using
 * getDataType and getEditType to translate the one-letter type codes. It then runs a second query
 * and attaches valid values to fields by FieldID. An unknown type code throws and aborts the whole
 * load. The returned list keeps the query order: configured position first, then field ID.
 */
namespace BrilaNix.Data {
	using System;
	using System.Collections.Generic;
	using BrilaNix.Logic;

	internal class FieldMetadata {
		/// <summary>
		/// The LEFT JOIN still returns fields that have no settings row, with an empty title,
		/// Visible and Enabled read as false, and position 0. Because of ISNULL(U_Pos,0) in the
		/// ORDER BY, these fields sort ahead of positioned ones. Both {0} placeholders receive the
		/// quote-escaped configuration code.
		/// </summary>
		private const string METADATA_QUERY = @"SELECT	T1.[Code]
                        ,ISNULL(T3.[U_LinkedTbl],'') AS [U_LinkedTbl]
                        ,ISNULL(T3.[U_LinkedFld],'') AS [U_LinkedFld]
                        ,ISNULL(T3.[U_LinkedDesc],'') AS [U_LinkedDesc]
                        ,ISNULL(T3.[U_LinkedTitle],'') AS [U_LinkedTitle]
                        ,ISNULL(T3.[U_Title],'') AS [U_Title]
                        ,ISNULL(T3.[U_Visible],'') AS [Visible]
                        ,ISNULL(T3.[U_Enabled],'') AS [Enabled]
                        ,ISNULL(T3.[U_Pos],0) AS [Pos]
                        ,ISNULL(T3.[U_ShowAs],'') AS [ShowAs]
                        ,T2.[TableID]
		                ,T2.[FieldID]
		                ,T2.[AliasID]
		                ,ISNULL(T2.[Descr],'') AS [DescrUDF]
		                ,ISNULL(T2.[TypeID],'') AS [TypeID]
		                ,ISNULL(T2.[EditType],'') AS [EditType]
		                ,ISNULL(T2.[SizeID],-1) AS [SizeID]
		                ,ISNULL(T2.[EditSize],-1) AS [EditSize]
		                ,ISNULL(T2.[Dflt],'') AS [Dflt]
		                ,ISNULL(T2.[NotNull],'N') AS [NotNull]
		                ,ISNULL(T2.[IndexID],'N') AS [IndexID]
		                ,ISNULL(T2.[RTable],'') AS [RTable]
		                ,ISNULL(T2.[RField],-1) AS [RField]
		                ,ISNULL(T2.[Action],'') AS [Action]
		                ,ISNULL(T2.[Sys],'N') AS [Sys]
		                ,NULL AS [DfltDate]
              FROM  [@COR_CUSTOM_UDTCONF] T1 
              JOIN [CUFD] T2 ON '@' /**/+ T1.[U_TableName] = T2.[TableID] 
              LEFT JOIN [@COR_CUSTOM_UDTFLD] T3 ON T3.[U_Field] = 'U_' /**/+ T2.[AliasID] AND T3.[Code] = '{0}'
              WHERE T1.[Code] = '{0}'
              AND T2.[AliasID] != 'DeletedF'
              ORDER BY ISNULL(T3.[U_Pos],0), T2.[FieldID]";

		/// <summary>
		/// This query matches METADATA_QUERY except that it reads the real CUFD.DfltDate column.
		/// Both queries must keep DfltDate as the 26th column (ordinal 25), because GetMetadata
		/// checks that column by position.
		/// </summary>
		private const string METADATA_QUERY_DFLTDATE = @"SELECT	T1.[Code]
                        ,ISNULL(T3.[U_LinkedTbl],'') AS [U_LinkedTbl]
                        ,ISNULL(T3.[U_LinkedFld],'') AS [U_LinkedFld]
                        ,ISNULL(T3.[U_LinkedDesc],'') AS [U_LinkedDesc]
                        ,ISNULL(T3.[U_LinkedTitle],'') AS [U_LinkedTitle]
                        ,ISNULL(T3.[U_Title],'') AS [U_Title]
                        ,ISNULL(T3.[U_Visible],'') AS [Visible]
                        ,ISNULL(T3.[U_Enabled],'') AS [Enabled]
                        ,ISNULL(T3.[U_Pos],0) AS [Pos]
                        ,ISNULL(T3.[U_ShowAs],'') AS [ShowAs]
                        ,T2.[TableID]
		                ,T2.[FieldID]
		                ,T2.[AliasID]
		                ,ISNULL(T2.[Descr],'') AS [DescrUDF]
		                ,ISNULL(T2.[TypeID],'') AS [TypeID]
		                ,ISNULL(T2.[EditType],'') AS [EditType]
		                ,ISNULL(T2.[SizeID],-1) AS [SizeID]
		                ,ISNULL(T2.[EditSize],-1) AS [EditSize]
		                ,ISNULL(T2.[Dflt],'') AS [Dflt]
		                ,ISNULL(T2.[NotNull],'N') AS [NotNull]
		                ,ISNULL(T2.[IndexID],'N') AS [IndexID]
		                ,ISNULL(T2.[RTable],'') AS [RTable]
		                ,ISNULL(T2.[RField],-1) AS [RField]
		                ,ISNULL(T2.[Action],'') AS [Action]
		                ,ISNULL(T2.[Sys],'N') AS [Sys]
		                ,T2.[DfltDate]
              FROM  [@COR_CUSTOM_UDTCONF] T1 JOIN [CUFD] AS T2 ON '@' /**/+ T1.[U_TableName] = T2.[TableID] 
              LEFT JOIN [@COR_CUSTOM_UDTFLD] AS T3 ON T3.[U_Field] = 'U_' /**/+ T2.[AliasID] AND T3.[Code] = '{0}'
              WHERE T1.[Code] = '{0}'
              AND T2.[AliasID] != 'DeletedF'
              ORDER BY ISNULL(T3.[U_Pos],0), T2.[FieldID]";

		/// <summary>
		/// Returns every valid value of one table, ordered by field and then by index. {0} is the
		/// @-prefixed table name built in GetMetadata.
		/// </summary>
		private const string VALIDVALUES_QUERY = @"SELECT [FieldID], [IndexID], [FldValue], ISNULL([Descr],'') AS [Descr]
              FROM [UFD1]
              WHERE [TableID] = '{0}'
              ORDER BY [FieldID], [IndexID]";

		/// <summary>
		/// Produced from CUFD TypeID codes by getDataType: A and M become Alphanumeric, N becomes
		/// Numeric, B becomes Decimal and D becomes Date.
		/// </summary>
		public enum DataTypes {
			Alphanumeric,
			Numeric,
			Decimal,
			Date
		}

		/// <summary>
		/// Produced by getEditType from the TypeID and EditType pair; Text and Link arise only for
		/// M (memo) fields.
		/// </summary>
		public enum EditTypes {
			None,
			Address,
			TelephoneNo,
			Image,
			Hour,
			Rate,
			Amount,
			Price,
			Quantity,
			Percent,
			Measure,
			Text,
			Link
		}

		#region Column Metadata

		public string ConfigCode { get; set; }
		public string Table { get; set; }
		/// <summary>
		/// A short, because GetMetadata unboxes CUFD.FieldID directly as a short. It is also the
		/// key that links a field to its valid values.
		/// </summary>
		public short FieldID { get; set; }
		/// <summary>
		/// GetMetadata sets this to the CUFD alias; the configured title goes into Description
		/// instead.
		/// </summary>
		public string Title { get; set; }
		public string DescriptionUDF { get; set; }
		public string Description { get; set; }
		public DataTypes DataType { get; set; }
		public EditTypes EditType { get; set; }
		/// <summary>
		/// Taken from CUFD.SizeID, and -1 when the database value is null.
		/// </summary>
		public short Size { get; set; }
		public short EditSize { get; set; }
		public string DefaultValue { get; set; }
		public bool Mandatory { get; set; }
		public bool CreateIndex { get; set; }
		public string LinkedTableUDF { get; set; }
		public string LinkedTable { get; set; }
		public string LinkedField { get; set; }
		public string LinkedDescription { get; set; }
		public string LinkedTitle { get; set; }
		public string Action { get; set; }
		public bool SystemDefined { get; set; }
		public DateTime? DefaultDate { get; set; }
		/// <summary>
		/// Stays null, not empty, for fields that have no UDF1 rows, so callers must test for null.
		/// </summary>
		public List<ValidValue> ValidValues { get; set; }
		/// <summary>
		/// Built by GetMetadata as "U_" followed by the alias.
		/// </summary>
		public string FieldName { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		/// <summary>
		/// Set to 0 when the field has no settings row.
		/// </summary>
		public short Position { get; set; }
		public string ShowAs { get; set; }

		#endregion Column Metadata

		#region Internal methods

		/// <summary>
		/// Returns an empty list when no fields match. ConfigData.GetByCode supplies only the table
		/// name, which is used by the valid-value query.
		/// </summary>
		public static List<FieldMetadata> GetMetadata(string configCode) {
			List<FieldMetadata> result = new List<FieldMetadata>();

			// Table name
			string tableName = ConfigData.GetByCode(configCode).TableName;
			// Guarantees exactly one leading @, whether or not the stored name already has it,
			// because the valid-value query needs the @ form.
			if (!tableName.StartsWith("@")) {
				tableName = "@" + tableName;
			}

			// Get metadata query
			string query = string.Empty;
			// Single quotes are doubled because string.Format splices the code into the SQL text.
			// A null code is formatted as an empty string.
			string safeConfigCode = (configCode ?? string.Empty).Replace("'", "''");
			// When CUFD has no DfltDate column, the other query selects NULL in its place, so the
			// reader sees the same column layout either way.
			bool containsDfltDate = SQLUtils.TableContainsColumn("CUFD", "DfltDate");
			if (containsDfltDate) {
				query = LayoutHelper.QueryUtils.FormatQuery(string.Format(METADATA_QUERY_DFLTDATE, safeConfigCode));
			}
			else {
				query = LayoutHelper.QueryUtils.FormatQuery(string.Format(METADATA_QUERY, safeConfigCode));
			}

			using (System.Data.Common.DbDataReader reader = UDTUtils.B1Connector.ExecuteReader(query)) {
				if (reader.HasRows) {
					while (reader.Read()) {
						string table = (string)reader["TableID"];
						// Direct unboxing casts like this throw InvalidCastException unless the
						// column is exactly the cast type. The Convert calls used for sizes and
						// position accept any numeric type.
						short fieldId = (short)reader["FieldID"];
						string aliasId = (string)reader["AliasID"];
						string descriptionUDF = (string)reader["DescrUDF"];
						string title = (string)reader["U_Title"];
						// Trimmed so padding cannot break the exact code comparisons in
						// getDataType and getEditType.
						string typeId = ((string)reader["TypeID"]).Trim();
						string editType = ((string)reader["EditType"]).Trim();
						int size = Convert.ToInt32(reader["SizeID"]);
						int editSize = Convert.ToInt32(reader["EditSize"]);
						string defaultValue = (string)reader["Dflt"];
						string notNull = (string)reader["NotNull"];
						string index = (string)reader["IndexID"];
						string linkedTable = (string)reader["RTable"];
						string linkedTableUDF = (string)reader["U_LinkedTbl"];
						string linkedField = (string)reader["U_LinkedFld"];
						string linkedDsc = (string)reader["U_LinkedDesc"];
						string linkedTitle = (string)reader["U_LinkedTitle"];
						string action = (string)reader["Action"];
						string sysDefined = (string)reader["Sys"];
						DateTime? defaultDate = null;
						// Ordinal 25 is DfltDate in both queries; adding or moving a column before
						// it would make this check test the wrong column.
						if (reader.IsDBNull(25)) {
							defaultDate = null;
						}
						else {
							defaultDate = (DateTime)reader["DfltDate"];
						}
						string visible = (string)reader["Visible"];
						string enabled = (string)reader["Enabled"];
						short position = Convert.ToInt16(reader["Pos"]);
						string showAs = (string)reader["ShowAs"];

						FieldMetadata currentField = new FieldMetadata();

						currentField.ConfigCode = configCode;

						currentField.Table = table;
						currentField.FieldID = fieldId;
						currentField.Title = aliasId;
						currentField.DescriptionUDF = descriptionUDF;

						// The raw title is stored first, so if ReplaceTextParam throws, the empty
						// catch leaves the untranslated title in place rather than null.
						currentField.Description = title;
						try {
							currentField.Description = LayoutHelper.LD.ReplaceTextParam(title);
						}
						catch { }

						// Both calls throw on codes they do not know, which exits the using block
						// and aborts the whole load. getEditType also rejects a decimal field
						// whose edit type is empty.
						currentField.DataType = getDataType(typeId);
						currentField.EditType = getEditType(typeId, editType);

						currentField.Size = (short)size;
						currentField.EditSize = (short)editSize;

						currentField.DefaultValue = defaultValue;

						// Only the exact value "Y" counts as true, here and in the other flags, so
						// the ISNULL defaults 'N' and '' read as false.
						currentField.Mandatory = (notNull == "Y");

						currentField.CreateIndex = (index == "Y");

						currentField.LinkedTableUDF = linkedTable;

						currentField.LinkedTable = linkedTableUDF;
						currentField.LinkedField = linkedField;
						currentField.LinkedDescription = linkedDsc;
						currentField.LinkedTitle = linkedTitle;
						try {
							currentField.LinkedTitle = LayoutHelper.LD.ReplaceTextParam(linkedTitle);
						}
						catch { }

						currentField.Action = action;
						currentField.SystemDefined = (sysDefined == "Y");
						currentField.DefaultDate = defaultDate;

						currentField.FieldName = "U_" + aliasId;

						currentField.Visible = (visible == "Y");
						currentField.Enabled = (enabled == "Y");
						currentField.Position = position;
						currentField.ShowAs = showAs;

						// Patch for sqlLib
						if (currentField.DataType == DataTypes.Numeric && string.IsNullOrEmpty(currentField.DefaultValue)) {
							// Only integer fields are patched; an empty default on a decimal, date
							// or text field is left as read.
							currentField.DefaultValue = "0";
						}

						result.Add(currentField);
					}
				}
			}

			// Valid values

			if (result.Count > 0) {
				// Runs only when at least one field was found, so a configuration with no fields
				// costs a single query.
				List<_validValue> validValues = new List<_validValue>();

				query = LayoutHelper.QueryUtils.FormatQuery(string.Format(VALIDVALUES_QUERY, tableName.Replace("'", "''")));

				using (System.Data.Common.DbDataReader reader = UDTUtils.B1Connector.ExecuteReader(query)) {
					while (reader.Read()) {
						// All of the table's valid values are buffered first and matched to fields
						// in memory afterwards.
						short fieldId = (short)reader["FieldID"];
						short index = (short)reader["IndexID"];
						string value = (string)reader["FldValue"];
						string descr = (string)reader["Descr"];
						validValues.Add(new _validValue(fieldId, index, value, descr));
					}
				}

				// Each field scans the whole buffered list, so the cost is fields times values.
				// Because the list is already sorted by FieldID and IndexID, each field's
				// ValidValues come out in index order.
				foreach (FieldMetadata item in result) {
					foreach (_validValue value in validValues) {
						if (item.FieldID == value.FieldID) {
							if (item.ValidValues == null) {
								item.ValidValues = new List<ValidValue>();
							}

							item.ValidValues.Add(new ValidValue(value.Value, value.Description));
						}
					}
				}
			}

			return result;
		}

		#endregion Internal methods

		#region Private methods

		/// <summary>
		/// Any code other than A, M, N, B or D throws, including the empty string from the ISNULL
		/// default.
		/// </summary>
		private static DataTypes getDataType(string typeID) {
			if (typeID == "A" || typeID == "M") { // Alphanumeric
				return DataTypes.Alphanumeric;
			}

			if (typeID == "N") { // Integer
				return DataTypes.Numeric;
			}

			if (typeID == "B") { // Decimal
				return DataTypes.Decimal;
			}

			if (typeID == "D") { // Datetime
				return DataTypes.Date;
			}

			// Error
			throw new Exception(string.Format("Unknown DataType: {0}", typeID));
		}

		/// <summary>
		/// Checks typeID first and then the edit codes allowed for it, throwing with both codes for
		/// any unsupported pair. For example, "B" with "%" returns Percent, while "B" with ""
		/// throws because decimals have no plain variant.
		/// </summary>
		private static EditTypes getEditType(string typeID, string editType) {
			EditTypes result = EditTypes.None;

			// Alphanumeric
			if (typeID == "A") {
				if (editType == "") {
					result = EditTypes.None;
				}
				else if (editType == "?") {
					result = EditTypes.Address;
				}
				else if (editType == "#") {
					result = EditTypes.TelephoneNo;
				}
				else if (editType == "I") {
					result = EditTypes.Image;
				}
				else {
					throw new Exception(string.Format("Unknown EditType: {0} for DataType: {1}", editType, typeID));
				}
			}

			// Memo
			else if (typeID == "M") {
				if (editType == "") {
					result = EditTypes.Text;
				}
				else if (editType == "B") {
					result = EditTypes.Link;
				}
				else {
					throw new Exception(string.Format("Unknown EditType: {0} for DataType: {1}", editType, typeID));
				}
			}
			// Integer
			else if (typeID == "N") {
				if (editType == "") {
					result = EditTypes.None;
				}
				else if (editType == "T") {
					result = EditTypes.Hour;
				}
				else {
					throw new Exception(string.Format("Unknown EditType: {0} for DataType: {1}", editType, typeID));
				}
			}
			// Decimal
			else if (typeID == "B") {
				if (editType == "R") {
					result = EditTypes.Rate;
				}
				else if (editType == "S") {
					result = EditTypes.Amount;
				}
				else if (editType == "P") {
					result = EditTypes.Price;
				}
				else if (editType == "Q") {
					result = EditTypes.Quantity;
				}
				else if (editType == "%") {
					result = EditTypes.Percent;
				}
				else if (editType == "M") {
					result = EditTypes.Measure;
				}
				else {
					throw new Exception(string.Format("Unknown EditType: {0} for DataType: {1}", editType, typeID));
				}
			}
			// Date
			else if (typeID == "D") {
				if (editType == "") {
					result = EditTypes.None;
				}
				else {
					throw new Exception(string.Format("Unknown EditType: {0} for DataType: {1}", editType, typeID));
				}
			}
			else {
				// Error
				throw new Exception(string.Format("Unknown DataType: {0}", typeID));
			}

			return result;
		}

		#endregion Private methods

		#region Structs

		/// <summary>
		/// The public form stored in FieldMetadata.ValidValues, holding only the stored value and
		/// its description.
		/// </summary>
		public struct ValidValue {
			public string Value;
			public string Description;

			public ValidValue(string value, string description) {
				Value = value;
				Description = description;
			}
		}

		/// <summary>
		/// Buffer row for one UFD1 entry; FieldID is kept so GetMetadata can match the entry to its
		/// field before copying it into a ValidValue.
		/// </summary>
		private struct _validValue {
			public short FieldID;
			public short Index;
			public string Value;
			public string Description;

			public _validValue(short fieldID, short index, string value, string description) {
				FieldID = fieldID;
				Index = index;
				Value = value;
				Description = description;
			}
		}

		#endregion Structs
	}
}
