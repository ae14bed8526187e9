/*
 * Describes one user-defined table, creates it through the DI API's UserTablesMD object, and looks
 * tables up by name in OUTB. Add follows the same pattern as field creation: nonzero return codes
 * become exceptions, an open transaction is committed or rolled back, and the COM object is always
 * released. GetByName builds an instance from the first matching row or returns null, and Exists
 * only tests that result.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using JalteTix.Data;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.DI;

namespace JalteTix.Data.Schema {
	internal class UDT {
		public string TableName { get; private set; }
		public string Description { get; private set; }
		public BoUTBTableType TableType { get; private set; }
		
		/// <summary>
		/// Empty for instances built by the constructor. Only GetByName fills it from OUTB.
		/// </summary>
		public string UsedInObject { get; private set; }
				
		public UDT (string tableName, string description, BoUTBTableType tableType) 
		{
			TableName = tableName;
			Description = description;
			TableType = tableType;
			UsedInObject = String.Empty;
		}
		/// <summary>
		/// On failure any open transaction is rolled back. The error is rethrown with the table
		/// name, and the DI error is kept as the inner exception.
		/// </summary>
		public void Add() {
			UserTablesMD oUDT = null;
			Company company = B1Connector.GetB1Connector().Company;
			
			try {
				oUDT = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
				oUDT.TableName = this.TableName;
				oUDT.TableDescription = this.Description;
				oUDT.TableType = this.TableType;
				int lRetCode = oUDT.Add();
				
				if (lRetCode != 0) {
					string errMsg = company.GetLastErrorDescription();
					throw new Exception (errMsg);
				}
				
				if (company.InTransaction) {
					company.EndTransaction(BoWfTransOpt.wf_Commit);
				}
			} catch (Exception ex) {
				if (company.InTransaction) {
					company.EndTransaction(BoWfTransOpt.wf_RollBack);
				}
				
				String msg = String.Format("Failed to create table: {0}", TableName);
				throw new Exception(msg, ex);
			} finally {
				if (oUDT != null) {
					if (Marshal.IsComObject(oUDT)) Marshal.ReleaseComObject(oUDT);
					oUDT = null;
				}
				GC.Collect();
			}
		}
		
		public static UDT GetByName(string tableName) {
			UDT udt = null;
			
			// Doubling single quotes keeps the name inside the SQL literal. A null name is
			// searched as an empty one.
			string safeTableName = (tableName ?? String.Empty).Replace("'", "''");
			// ObjectType falls back to '0', so int.Parse always gets a value. A non-numeric value
			// would still throw.
			string query = String.Format("SELECT [TableName], ISNULL([Descr],'') AS [Descr], ISNULL([ObjectType],'0') AS [ObjectType], ISNULL([UsedInObj],'') AS [UsedInObj] FROM [OUTB] WHERE [TableName] = '{0}'", safeTableName);
			query = QueryUtils.FormatQuery(query);
			
			using (DbDataReader dataReader = QueryUtils.ExecuteReader(query)) {
				// Only the first row is read. When nothing matches, udt stays null.
				if (dataReader.Read()) {
					string tableNameQ = (string)dataReader["TableName"];
					string description = (string)dataReader["Descr"];
					string type = (string)dataReader["ObjectType"];
					string usedInObj = (string)dataReader["UsedInObj"];

					// The cast does not check that the number is a defined BoUTBTableType member.
					udt = new UDT(tableNameQ, description, (BoUTBTableType)int.Parse(type));
					udt.UsedInObject = usedInObj;
				}
			}
			
			return udt;
		}
		
		public static bool Exists(string tableName) {
			UDT model = GetByName(tableName);
			
			return (model != null);
		}
	}
}
