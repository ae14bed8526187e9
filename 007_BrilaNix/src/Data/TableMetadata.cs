/*
 * Looks up one user table's row in OUTB and returns its name, description, number and object type,
 * or null when no row matches.
 */
namespace BrilaNix.Data {
	using System;
	using BrilaNix.Logic;

	internal class TableMetadata {
		private const string METADATA_QUERY = @"
            SELECT [TableName]
            ,ISNULL([Descr],'') AS [Descr]
            ,ISNULL([TblNum],-1) AS [TblNum]
            ,ISNULL([ObjectType],0) AS [ObjectType] 
            FROM [OUTB] 
            WHERE [TableName] = '{0}'";

		public enum ObjectTypes {
			NoObject,
			MasterData,
			MasterDataLines,
			Document,
			DocumentLines
		}

		public string TableName { get; set; }
		public string Description { get; set; }
		public int TableNumber { get; set; }
		public ObjectTypes ObjectType { get; set; }

		public static TableMetadata GetMetadata(string tableName) {
			TableMetadata result = null;

			// Table name
			if (tableName.StartsWith("@")) {
				// The query compares against the name without a leading @, so "@COR_CUSTOM_UDTFLD"
				// becomes "COR_CUSTOM_UDTFLD".
				tableName = tableName.Substring(1);
			}

			string query = LayoutHelper.QueryUtils.FormatQuery(string.Format(METADATA_QUERY, tableName.Replace("'", "''")));

			using (System.Data.Common.DbDataReader reader = UDTUtils.B1Connector.ExecuteReader(query)) {
				if (reader.HasRows) {
					result = new TableMetadata();

					// If several rows match, the last one read wins.
					while (reader.Read()) {
						result.TableName = (string)reader["TableName"];
						result.Description = (string)reader["Descr"];
						// Unboxing as int requires TblNum to be an int column; the value is -1
						// when null.
						result.TableNumber = (int)reader["TblNum"];
						// The numeric code is cast straight to the enum, 0 as NoObject through 4
						// as DocumentLines. Other numbers give an unnamed enum value without
						// error.
						result.ObjectType = (ObjectTypes)Convert.ToInt32(reader["ObjectType"]);
					}
				}
			}

			return result;
		}
	}
}
