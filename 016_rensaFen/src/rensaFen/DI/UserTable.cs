/*
 * Wraps one user-defined table in the company database, reached through the DI API company object
 * from the framework connector. The constructors either look up an existing table to learn its
 * type, or create the table when it is missing. addField and removeField manage its columns after
 * checking the CUFD catalogue with a SQL query. Rows are written either through the DI API
 * UserTable object with addData, or by raw SQL: callers collect column and value pairs with
 * addDataDML in the shared fields and values strings, then call addRowDML for master-data tables
 * or addChildRowDML for master-data-lines tables. Those two append system columns, run the INSERT
 * and clear the buffers.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Runtime.InteropServices;

namespace rensaFen.DI
{
	public class UserTable : ITable
	{
		string tableName;
		SAPbobsCOM.Company company;
		SAPbobsCOM.BoUTBTableType tableType;
		/// <summary>
		/// fields and values are filled by addDataDML and used up by addRowDML or addChildRowDML,
		/// which reset both to empty. They belong to the instance, so two row builds interleaved on
		/// one instance mix their columns.
		/// </summary>
		string fields="";
		string values="";

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="tableName">Name of Table U_NewTable</param>
		public UserTable(string tableName)
		{
			// Throws when the table does not exist. On success only the table type is kept, and it
			// later decides whether addRowDML or addChildRowDML may be used.
			company=SwissAddonFramework.B1Connector.GetB1Connector().Company;
		
			this.tableName=tableName;
			SAPbobsCOM.UserTablesMD userTablesMD;
			userTablesMD=(SAPbobsCOM.UserTablesMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
			if (!userTablesMD.GetByKey(tableName))
			{
				throw new System.Exception("Table "+tableName+" does not exists");
			}
			tableType=userTablesMD.TableType;
			// The metadata object is released with Marshal.ReleaseComObject and the garbage
			// collector is run, so no reference to it remains after the constructor.
			if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers();
		}
		/// <summary>
		///		Constructor for new UserTable
		/// </summary>
		/// <param name="tableName">Name of new Usertable</param>
		/// <param name="description">Descritption of new Usertable</param>
		/// <param name="tableType">Type of new Usertable (Masterdata, Masterdetail, NoObject)</param>
		public UserTable(string tableName, string description, SAPbobsCOM.BoUTBTableType tableType)
		{
			company=SwissAddonFramework.B1Connector.GetB1Connector().Company;
			this.tableName=tableName;
		
			SwissAddonFramework.Messaging.Debug.WLine("Create Table: tableName("+tableName+") description("+description+")");
			SAPbobsCOM.UserTablesMD userTablesMD;
			userTablesMD=(SAPbobsCOM.UserTablesMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
			// An existing table is left as it is and no error is raised, even if its description
			// or type differ. The requested type is still stored below.
			if (userTablesMD.GetByKey(tableName))
			{
				SwissAddonFramework.Messaging.Debug.WLine("Table not added - Table already exists!");
			}else{
				// The lookup object is released and a new one fetched before its properties are
				// set, so Add starts from a fresh metadata object.
				if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers();
				userTablesMD=(SAPbobsCOM.UserTablesMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
				userTablesMD.TableName=tableName;
				userTablesMD.TableDescription=description;
				userTablesMD.TableType=tableType;
				// Add returns 0 on success. Any other result releases the object and throws with
				// the company's last error text.
				if (userTablesMD.Add()!=0)
				{
					if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers();
					throw new System.Exception("Table "+tableName+" not possible to create: "+company.GetLastErrorDescription());
				}
				SwissAddonFramework.Messaging.Debug.WLine("Table created: tableName("+tableName+") description("+description+")");
			}
			this.tableType=tableType;
			if (userTablesMD != null) { if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers(); }
		}

		/// <summary>
		/// Doubles single quotes so a value fits inside a quoted SQL literal, e.g. it's becomes
		/// it''s; null stays null.
		/// </summary>
		private static string EscapeSql(string text)
		{
			return text == null ? null : text.Replace("'", "''");
		}

		/// <summary>
		///		Add Field to Usertable
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="description">Description of the field</param>
		/// <param name="type">Type of the field</param>
		/// <param name="editSize">Size of the Field (only for String)</param>
		/// <param name="mandatory">Is this Field mandatory</param>
		/// <param name="defaultValue">DefaultValue of Field</param>
		/// <param name="linkedTable">Foreign Key to other table</param>
		/// <param name="validValues">Hashtable of ValidValues ('Value'='Description')</param>
		public void addField(string fieldName, string description, SAPbobsCOM.BoFieldTypes type, int editSize, SAPbobsCOM.BoYesNoEnum mandatory, string defaultValue, string linkedTable, Hashtable validValues = null)
		{
			// Delegates with subtype st_None.
			addField(fieldName, description, type, SAPbobsCOM.BoFldSubTypes.st_None, editSize, mandatory, defaultValue, linkedTable, validValues);
		}
			/// <summary>
		///		Add Field to Usertable
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="description">Description of the field</param>
		/// <param name="type">Type of the field</param>
		/// <param name="subtype">Subtype of the field</param>
		/// <param name="editSize">Size of the Field (only for String)</param>
		/// <param name="mandatory">Is this Field mandatory</param>
		/// <param name="defaultValue">DefaultValue of Field</param>
		/// <param name="linkedTable">Foreign Key to other table</param>
		/// <param name="validValues">Hashtable of ValidValues ('Value'='Description')</param>
		public void addField(string fieldName, string description, SAPbobsCOM.BoFieldTypes type, SAPbobsCOM.BoFldSubTypes subType, int editSize, SAPbobsCOM.BoYesNoEnum mandatory, string defaultValue, string linkedTable, Hashtable validValues)
		{
			SwissAddonFramework.Messaging.Debug.WLine("Add Field: TableName("+tableName+") FieldName("+fieldName+") Description ("+description+") Type("+type.ToString()+") EditSize("+editSize+") linkedTable("+linkedTable+")");
			//Check if it already exists

			DbDataReader dr = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [AliasID] FROM [CUFD] WHERE [TableID] = '@"+EscapeSql(tableName)+"' AND [AliasID] = '"+EscapeSql(fieldName)+"'", true);
            // The catalogue query looks in TableID '@' plus tableName, so tableName is given
            // without the @ prefix. When a row exists, the field is skipped without an error and
            // is not updated.
            try
            {

                if (dr.HasRows)
                {
                    SwissAddonFramework.Messaging.Debug.WLine("Field not added - Field already exists!");
                }
                else
                {
                    SAPbobsCOM.UserFieldsMD userFieldsMD;
                    userFieldsMD = (SAPbobsCOM.UserFieldsMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                    userFieldsMD.TableName = tableName;
                    userFieldsMD.Name = fieldName;
                    userFieldsMD.Description = description;
                    userFieldsMD.Type = type;
                    userFieldsMD.SubType = subType;
                    userFieldsMD.EditSize = editSize;
                    userFieldsMD.Mandatory = mandatory;
                    userFieldsMD.DefaultValue = defaultValue;
                    // Each key of validValues becomes one valid value with its entry as the
                    // description, so entries must be strings or the cast throws. Hashtable
                    // enumeration order is not defined.
                    if (validValues != null)
                    {
                        foreach (string key in validValues.Keys)
                        {
                            userFieldsMD.ValidValues.Value = key;
                            userFieldsMD.ValidValues.Description = (string)validValues[key];
                            userFieldsMD.ValidValues.Add();
                        }
                    }
                    // A null linkedTable leaves the link property unset.
                    if (linkedTable != null)
                    {
                        userFieldsMD.LinkedTable = linkedTable;
                    }
                    // A non-zero result throws with the company's last error code and description.
                    if (userFieldsMD.Add() != 0)
                    {
                        throw new System.Exception(company.GetLastErrorCode() + ": UserField "+fieldName +" on Table "+ tableName + " is not possible to create or already exists: "+company.GetLastErrorDescription());

                    }
                    SwissAddonFramework.Messaging.Debug.WLine("Field added: TableName(" + tableName + ") FieldName(" + fieldName + ") Description (" + description + ") Type(" + type.ToString() + ") EditSize(" + editSize + ") linkedTable(" + linkedTable + ")");
                    if (Marshal.IsComObject(userFieldsMD)) Marshal.ReleaseComObject(userFieldsMD); userFieldsMD = null; System.GC.WaitForPendingFinalizers(); System.GC.Collect(); System.GC.WaitForPendingFinalizers();

                }


            }
            finally
            {
                // Call Dispose on your shared context.
                if (dr != null)
                {
                    // The reader is disposed whether the field was added, skipped, or its creation
                    // threw.
                    dr.Dispose();
                }
            }



		}
		/// <summary>
		///		Add Field to Usertable
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="description">Description of the field</param>
		/// <param name="type">Type of the field</param>
		/// <param name="editSize">Size of the Field (only for String)</param>
		/// <param name="mandatory">Is this Field mandatory</param>
		/// <param name="defaultValue">DefaultValue of Field</param>
		public void addField(string fieldName, string description, SAPbobsCOM.BoFieldTypes type, int editSize, SAPbobsCOM.BoYesNoEnum mandatory, string defaultValue)
		{
			// Passes null for both linkedTable and validValues, so the field is unlinked and has
			// no value list.
			addField(fieldName, description, type, editSize, mandatory, defaultValue,null,null);
		}
		/// <summary>
		///		Remove Field from Table
		/// </summary>
		/// <param name="fieldName"></param>
		public void removeField(string fieldName)
		{
			SwissAddonFramework.Messaging.Debug.WLine("Remove Field: FieldName("+fieldName+")");
			//Check if it already exists
			DbDataReader dr = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] WHERE [TableID] = '@"+EscapeSql(tableName)+" ' AND [AliasID] = '"+EscapeSql(fieldName)+"'", true);
            try
            {

                // Only the first matching row is used. If none is found, nothing is removed and no
                // error is raised.
                if (dr.Read())
                {
                    // FieldID from CUFD is combined with the @-prefixed table name as the key for
                    // GetByKey.
                    int fieldID = int.Parse(dr["FieldID"].ToString());
                    SAPbobsCOM.UserFieldsMD userFieldsMD;
                    userFieldsMD = (SAPbobsCOM.UserFieldsMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                    userFieldsMD.GetByKey("@" + tableName, fieldID);
                    if (userFieldsMD.Remove() != 0)
                    {
                        throw new System.Exception("UserField " + fieldName + " not possible to remove: " + company.GetLastErrorDescription());

                    }
                    SwissAddonFramework.Messaging.Debug.WLine("Field removed: FieldName(" + fieldName + ") FieldID(" + fieldID + ")");
                    if (Marshal.IsComObject(userFieldsMD)) Marshal.ReleaseComObject(userFieldsMD); userFieldsMD = null; System.GC.WaitForPendingFinalizers(); System.GC.Collect(); System.GC.WaitForPendingFinalizers();

                }


            }
            finally
            {
                // Call Dispose on your shared context.
                if (dr != null)
                {
                    dr.Dispose();
                }
            }



		}
		/// <summary>
		///		Remove this Table from DBase
		/// </summary>
		public void removeTable()
		{
			SwissAddonFramework.Messaging.Debug.WLine("Remove Table: tableName("+tableName+")");
			//Check if it already exists
			SAPbobsCOM.UserTablesMD userTablesMD;
			userTablesMD=(SAPbobsCOM.UserTablesMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
			// Unlike the creating constructor, a missing table is an error here.
			if (!userTablesMD.GetByKey(tableName))
			{
				throw new System.Exception("Table "+tableName+" not found: "+company.GetLastErrorDescription());
			}
			if(userTablesMD.Remove()!=0)
			{
				if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers();
				throw new System.Exception("UserTable "+tableName+" not possible to remove: "+company.GetLastErrorDescription());
			}
			SwissAddonFramework.Messaging.Debug.WLine("Table removed: tableName("+tableName+")");
			if (Marshal.IsComObject(userTablesMD)) Marshal.ReleaseComObject(userTablesMD); userTablesMD = null; System.GC.WaitForPendingFinalizers();System.GC.Collect();System.GC.WaitForPendingFinalizers();
		}
		/// <summary>
		///		Add Data to Table
		/// </summary>
		/// <param name="code">Code field (unique)</param>
		/// <param name="name">Name field</param>
		/// <param name="hTable">Hashtable containing fieldname=>value</param>
		/// <returns>Record identifier</returns>
		public string addData(string code, string name, Hashtable hTable)
		{
			SwissAddonFramework.Messaging.Debug.WLine("Add Record to Table("+tableName+")");
			SAPbobsCOM.UserTable userTable;
			// Writes through the DI API UserTable object, not SQL. Each hTable key is a field name
			// without the U_ prefix, e.g. key Qty sets field U_Qty.
			userTable=(SAPbobsCOM.UserTable)company.UserTables.Item(tableName);
			userTable.Code=code;
			userTable.Name=name;
			if (hTable!=null)
			{
				foreach(DictionaryEntry entry in hTable)
				{
					userTable.UserFields.Fields.Item("U_"+entry.Key).Value=entry.Value;
					
				}
			}
			

			// A failed Add throws with the error description and code. On success the key of the
			// new record comes from GetNewObjectKey.
			if (userTable.Add()!=0)
			{
				throw new System.Exception("Data in Table "+tableName+" not added: "+company.GetLastErrorDescription()+" "+company.GetLastErrorCode());
			}
			SwissAddonFramework.Messaging.Debug.WLine("Record added to Table("+tableName+")");
			return company.GetNewObjectKey();
		}

		/// <summary>
		/// Appends one column name and one SQL literal that is already formatted. When a value is
		/// longer than three characters, its first and last characters are kept as delimiters and
		/// inner quotes are doubled, e.g. 'it's' becomes 'it''s'. With an N' prefix both prefix
		/// characters are kept, e.g. N'ab' stays N'ab'. Values of three characters or fewer are
		/// used unchanged.
		/// </summary>
		public void addDataDML(string field, string val)
		{
			if (val.Length>3)
			{
				string start = val.Substring(0,1);
				string end= val.Substring(val.Length-1,1);
				string rest = val.Substring(1,val.Length-2);
				if (val.StartsWith(@"N'"))
				{
					start = val.Substring(0,2);
					rest = val.Substring(2,val.Length-3);
				}
				rest = rest.Replace("'","''");
				val = start+rest+end;
			}

			// Each column is written as a space, the bracketed name and a comma. addRowDML
			// searches for exactly that pattern to tell whether DocEntry, Code or Name were
			// already supplied.
			fields+=$" {Environment.StartBracket}{field}{Environment.EndBracket}, ";
			values =$" {values}{val}, ";
		}

		public string addRowDML()
		{
			// Uses the default code prefix T.
			return addRowDML("T");
		}
		/// <summary>
		/// Completes and runs the pending INSERT for a master-data table, and returns the generated
		/// code.
		/// </summary>
		public string addRowDML(string prefix)
		{
			string sql;
			string newKey="";
			int autoKey=0;
			DbDataReader dr;

			switch (tableType)
			{
				case SAPbobsCOM.BoUTBTableType.bott_MasterData:


					//Get NewKey
					sql = "SELECT ISNULL(MAX([DocEntry]),0)+1 AS [DocEntry] FROM [@"+tableName+"]";
					// The next DocEntry is the current maximum plus one, or 1 when the table is
					// empty.
					dr = LayoutHelper.QueryUtils.ExecuteQueries(sql, true);
                    try
                    {

                        if (dr.Read())
                        {
                            autoKey = int.Parse(dr["DocEntry"].ToString());
                        }

                    }
                    finally
                    {
                        // Call Dispose on your shared context.
                        if (dr != null)
                        {
                            dr.Dispose();
                        }
                    }
					// If no row was read, autoKey is still 0 and becomes 1.
					if (autoKey == 0)
					{
						autoKey = 1;
					}
					// The code is the prefix plus the key padded to seven digits, e.g. prefix T
					// and key 42 give T0000042. Longer keys are not cut, e.g. 12345678 gives
					// T12345678.
					newKey = $"{prefix}{autoKey.ToString().PadLeft(7,'0')}";

					// DocEntry, Code and Name are added only when the caller did not set them
					// through addDataDML. An omitted Code or Name gets newKey.
					if (!fields.Contains($" {Environment.StartBracket}DocEntry{Environment.EndBracket},"))
					{
						fields +=$"{Environment.StartBracket}DocEntry{Environment.EndBracket}, ";
						values += autoKey.ToString()+", ";
					}

					if (!fields.Contains($" {Environment.StartBracket}Code{Environment.EndBracket},"))
					{
						fields +=$"{Environment.StartBracket}Code{Environment.EndBracket}, ";
						values += "'"+newKey+"', ";
					}
					if (!fields.Contains($" {Environment.StartBracket}Name{Environment.EndBracket},"))
					{
						fields +=$"{Environment.StartBracket}Name{Environment.EndBracket}, ";
						values += "'"+newKey+"', ";
					}

					// Object is always appended, so callers must not add it through addDataDML or
					// the column is listed twice.
					fields +=$"{Environment.StartBracket}Object{Environment.EndBracket}, ";
					values += "'"+EscapeSql(tableName)+"', ";


					fields +=$"{Environment.StartBracket}CreateDate{Environment.EndBracket}, ";
					// Dates are written as yyyyMMdd string literals and times as an unquoted HHmm
					// number, e.g. 9:05 is written 0905.
					values+= "'"+DateTime.Today.Year.ToString("0000")+DateTime.Today.Month.ToString("00")+DateTime.Today.Day.ToString("00")+"', ";

					fields +=$"{Environment.StartBracket}CreateTime{Environment.EndBracket}, ";
					values+= DateTime.Now.Hour.ToString("00")+DateTime.Now.Minute.ToString("00")+", ";

					fields +=$"{Environment.StartBracket}UpdateDate{Environment.EndBracket}, ";
					values+= "'"+DateTime.Today.Year.ToString("0000")+DateTime.Today.Month.ToString("00")+DateTime.Today.Day.ToString("00")+"', ";

					fields +=$"{Environment.StartBracket}UpdateTime{Environment.EndBracket}, ";
					values+= DateTime.Now.Hour.ToString("00")+DateTime.Now.Minute.ToString("00")+", ";

					fields +=$"{Environment.StartBracket}UserSign{Environment.EndBracket}, ";
					// UserSign comes from Globals.UserId, and DataSource is always I.
					values +=Globals.UserId.ToString()+", ";

					fields +=$"{Environment.StartBracket}DataSource{Environment.EndBracket}, ";
					values +="'I', ";





					break;
				default:
					// Any other table type throws before the buffers are touched, so pending
					// columns remain for a later call.
					throw new System.NotSupportedException("Only Usertables of Type Masterdata are supported!");
			}

			// Removes the trailing comma and space left by the last pair.
			fields = fields.Substring(0, fields.Length-2);
			values = values.Substring(0, values.Length-2);

			// The buffers are cleared right after the statement is built, so they are empty for
			// the next row even if the INSERT fails.
			sql = "INSERT INTO "+Environment.StartBracket+"@"+tableName+Environment.EndBracket+" ("+fields+") VALUES ("+values+")";
			fields="";
			values="";
			
			try
			{
				// INSERT failures are logged and rethrown to the caller.
				LayoutHelper.QueryUtils.ExecuteNonQuery(sql, false);
			}
			catch (System.Exception ex)
			{
				SwissAddonFramework.Messaging.Debug.WLine(ex.Message);
				throw;
			}

			//Afix DocEntry in ONNM
			sql = "UPDATE [ONNM] SET [AutoKey] = "+(autoKey+1).ToString()+" WHERE [ObjectCode]='"+EscapeSql(tableName)+"'";
			// Sets AutoKey in ONNM for this object to one past the key just used. A failure here
			// is only logged, so the row stays inserted and newKey is still returned.
			try
			{
				LayoutHelper.QueryUtils.ExecuteNonQuery(sql, true);
			}
			catch (System.Exception ex)
			{
				SwissAddonFramework.Messaging.Debug.WLine("SQL : "+sql+" failed due: "+ex.ToString());
			}
			return newKey;
		}

		/// <summary>
		/// Adds only the Object column naming the parent, then runs the pending INSERT for a
		/// master-data-lines table. All other columns must be supplied through addDataDML
		/// beforehand.
		/// </summary>
		public void addChildRowDML(string masterObject)
		{
			string sql;
			switch (tableType)
			{
				case SAPbobsCOM.BoUTBTableType.bott_MasterDataLines:
					fields +=$"{Environment.StartBracket}Object{Environment.EndBracket}, ";
					values += "'"+EscapeSql(masterObject)+"', ";

					break;
				default:
					// Other table types throw and leave the buffers unchanged.
					throw new System.NotSupportedException("Only Usertables of Type Masterdatalines are supported with this method!");
			}

			fields = fields.Substring(0, fields.Length-2);
			values = values.Substring(0, values.Length-2);

			sql = "INSERT INTO "+Environment.StartBracket+"@"+tableName+Environment.EndBracket+" ("+fields+") VALUES ("+values+")";
			fields="";
			values="";
			
			try
			{
				LayoutHelper.QueryUtils.ExecuteNonQuery(sql, false);
			}
			catch (System.Exception ex)
			{
				SwissAddonFramework.Messaging.Debug.WLine("SQL : "+sql+" failed due: "+ex.ToString());
				throw;
			}

			return;
		}


		public string addData(Hashtable hTable)
		{
			// Always throws; rows need an explicit code and name through the three-argument
			// overload.
			throw new NotSupportedException("Please use method addData(string code, string name, System.Collections.Hashtable hTable)!!");
		}
	}
}
