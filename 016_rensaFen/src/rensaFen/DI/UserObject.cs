/*
 * Wraps one SAP Business One UserObjectsMD COM object describing a user-defined object, either
 * loaded by its code or filled in from constructor arguments. Callers add find columns, form
 * columns and child tables to the held definition, then call create, update or remove once. Those
 * three release the COM object and set the field to null when they finish (create only after a
 * successful Add), so the instance cannot be reused afterwards. Failures in create and remove
 * become exceptions carrying the company's last error text and code, while update only logs them.
 */
using SwissAddonFramework.Messaging;

namespace rensaFen.DI
{
    public class UserObject : IUserObject
	{
        /// <summary>
        /// Definition that every member reads or writes; null once released.
        /// </summary>
        private SAPbobsCOM.UserObjectsMD userObject;
        private string code;
        /// <summary>
        /// Kept so the last error description and code can be read after a failed Add, Remove or
        /// Update.
        /// </summary>
        private SAPbobsCOM.Company company;

        /// <summary>
        /// Loads an existing definition and throws when no definition has this code.
        /// </summary>
        public UserObject(string code) 
        {
            this.company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
            Debug.WLine("Get UDO by code: Code(" + code + ")");
            try
            {
                this.userObject = (SAPbobsCOM.UserObjectsMD) this.company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);
            }
            catch (System.Exception e)
            {
                Debug.WLine(e.Message);
            }
            this.code = code;

            // GetByKey returns false when no definition with this code exists.
            if (!this.userObject.GetByKey(code))
            {
                // During uninstall the COM object is released and a collection is forced before
                // the throw, so the failed lookup does not leave the metadata object held.
                if (global::rensaFen.Globals.isUnInstalling)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(this.userObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.userObject);
                    this.company = null;
                    this.userObject = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                throw new System.Exception("UserObject " + code + " does not exists");
            }
        }

        /// <summary>
        /// Builds an unsaved definition from the arguments; nothing reaches the database until
        /// create is called.
        /// </summary>
        public UserObject(string name, string code, string tableName, SAPbobsCOM.BoYesNoEnum canCancel, SAPbobsCOM.BoYesNoEnum canClose, SAPbobsCOM.BoYesNoEnum canCreateDefaultForm, SAPbobsCOM.BoYesNoEnum canDelete, SAPbobsCOM.BoYesNoEnum canFind, SAPbobsCOM.BoYesNoEnum canLog, SAPbobsCOM.BoYesNoEnum canYearTransfer, SAPbobsCOM.BoYesNoEnum manageSeries, SAPbobsCOM.BoUDOObjType objectType, string logTableName, string extensionName, SAPbobsCOM.BoYesNoEnum overwriteDllFile)
        {
            this.company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
            Debug.WLine("Instance new UDO: Name(" + name + ") Code(" + code + ")");
            this.userObject = (SAPbobsCOM.UserObjectsMD)this.company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);
            this.code = code;
            this.userObject.Name = name;
            this.userObject.Code = code;
            this.userObject.TableName = tableName;
            this.userObject.CanCancel = canCancel;
            this.userObject.CanClose = canClose;
            this.userObject.CanCreateDefaultForm = canCreateDefaultForm;
            this.userObject.CanDelete = canDelete;
            this.userObject.CanFind = canFind;
            this.userObject.CanLog = canLog;
            this.userObject.CanYearTransfer = canYearTransfer;
            this.userObject.ObjectType = objectType;
            this.userObject.LogTableName = logTableName;
            this.userObject.ManageSeries = manageSeries;
            this.userObject.ExtensionName = extensionName;
            this.userObject.OverwriteDllfile = overwriteDllFile;
            // Any exception from setting the enhanced-form flags is swallowed, so construction
            // still completes when they cannot be set.
            try
            {
                SetExtendedFlag();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Turns off the enhanced form and its rebuild for this definition.
        /// </summary>
        private void SetExtendedFlag()
        {
            this.userObject.EnableEnhancedForm = SAPbobsCOM.BoYesNoEnum.tNO;
            this.userObject.RebuildEnhancedForm = SAPbobsCOM.BoYesNoEnum.tNO;
        }

		public void create()
		{
			Debug.WLine("Create UDO: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ")");
			// Add returns 0 on success; any other value is treated as failure.
			int lRetCode = this.userObject.Add();
            if (lRetCode != 0)
			{
                // On this path the COM object is not released and the field keeps its value.
                throw new System.Exception("Impossible to create UDO Code(" + code + ") -> " + company.GetLastErrorDescription() + "    " + company.GetLastErrorCode());
			}
			Debug.WLine("UDO created: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ")");
            // Releasing the wrapper and then collecting and waiting for finalizers drops the COM
            // reference now instead of at some later collection.
            if (System.Runtime.InteropServices.Marshal.IsComObject(this.userObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.userObject);
            this.userObject = null;
			System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
		}

		public void remove()
		{
			Debug.WLine("Remove UDO: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ")");
			int lRetCode = this.userObject.Remove();
            if (lRetCode != 0)
			{
                // Release happens before the throw so a failed removal also frees the COM object.
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.userObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.userObject);
                this.userObject = null;
				System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
				throw new System.Exception("Impossible to remove UDO " + code + " - " + company.GetLastErrorDescription() + "     " + company.GetLastErrorCode());
			}
			// Name and Code are still readable here because the release comes afterwards.
			Debug.WLine("UDO removed: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ")");
            if (System.Runtime.InteropServices.Marshal.IsComObject(this.userObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.userObject);
            this.userObject = null;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
		}

		public void update()
		{
            // A nonzero return or an exception is only logged, so the caller cannot tell that the
            // update failed.
            try
            {
                int lRetCode = this.userObject.Update();
                if (lRetCode != 0)
                {
                    Debug.WLine("Error UDO Update: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ") ErrCode =" + lRetCode.ToString() + " ErrDesc=" + company.GetLastErrorDescription());
                }
            }
            catch (System.Exception)
            {
                Debug.WLine("Error UDO Update: Name(" + this.userObject.Name + ") Code(" + this.userObject.Code + ")");
            }
            // Runs on every path, so the instance is spent after one update call.
            if (System.Runtime.InteropServices.Marshal.IsComObject(this.userObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.userObject);
            this.userObject = null;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
		}

        public void addFindColumns(string columnAlias, string columnDescription)
        {
            Debug.WLine("Add FindColumn: Alias(" + columnAlias + ") Description(" + columnDescription + ")");
            // Values go onto the current find-column line; Add commits it so the next call fills a
            // new line, one column per call.
            this.userObject.FindColumns.ColumnAlias = columnAlias;
            this.userObject.FindColumns.ColumnDescription = columnDescription;
            this.userObject.FindColumns.Add();
            Debug.WLine("FindColumn added: Alias(" + columnAlias + ") Description(" + columnDescription + ")");
        }

        public void addFormColumns(string formColumnAlias, string formColumnDescription, int sonNumber)
        {
            Debug.WLine("Add FormColumn: Alias(" + formColumnAlias + ") Description(" + formColumnDescription + ")");
            this.userObject.FormColumns.FormColumnAlias = formColumnAlias;
            this.userObject.FormColumns.FormColumnDescription = formColumnDescription;
            this.userObject.FormColumns.SonNumber = sonNumber;
            this.userObject.FormColumns.Add();
            Debug.WLine("FormColumn added: Alias(" + formColumnAlias + ") Description(" + formColumnDescription + ")");

        }

        /// <summary>
        /// Registers tableName as a child table unless it is already present, and returns the
        /// SonNumber of the line that holds it.
        /// </summary>
        public int addChildTables(string tableName, int sonnumber)
        {
            // If the child table is already registered, it is not added again
            string query = "SELECT [Code] FROM [UDO1] WHERE [TableName] = '" + (tableName ?? "").Replace("'", "''") + "'";
            int sonNumber;
            // The lookup filters UDO1 by table name alone, not by this object's code, so a table
            // registered under any definition counts as present. Single quotes are doubled, so A'B
            // is sent as 'A''B'.
            using (System.Data.Common.DbDataReader oDataReader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
            {
                if (oDataReader.HasRows == false)
                {
                    Debug.WLine("Add ChildTable: Alias(" + tableName + ")");
                    // Steps past filled lines until the current line has an empty TableName, so
                    // the new table lands on a blank line instead of overwriting an existing one.
                    while (this.userObject.ChildTables.TableName != "")
                    {
                        this.userObject.ChildTables.Add();
                    }
                    this.userObject.ChildTables.TableName = tableName;
                    // SonNumber is read before Add, while the current line still holds this table.
                    sonNumber = this.userObject.ChildTables.SonNumber;
                    this.userObject.ChildTables.Add();
                    Debug.WLine("ChildTable added: Alias(" + tableName + ")");
                }
                else
                {
                    sonNumber = this.userObject.ChildTables.SonNumber;
                    for (int i = 0; i < this.userObject.ChildTables.Count; i++)
                    {
                        // Lines are indexed from 0 to Count - 1.
                        this.userObject.ChildTables.SetCurrentLine(i);
                        if (this.userObject.ChildTables.TableName == tableName)
                        {
                            sonNumber = this.userObject.ChildTables.SonNumber;
                            break;
                        }
                    }
                }
            }
            // Reports the SonNumber of the line holding the table. When the table was found, no
            // line is added, and the current line is used if this definition does not list it.
            return sonNumber;
        }

	}
}
