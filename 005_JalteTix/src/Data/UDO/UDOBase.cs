/*
 * Registers a user-defined object with the connected company through the SAPbobsCOM UserObjectsMD
 * metadata object. Subclasses fill the protected properties in their constructors. Create copies
 * them onto the metadata object, mapping each flag to tYES or tNO, adds find columns and child
 * tables, then calls Add. Exists reports whether OUDO already has a row with this Code.
 */
using System;
using System.Runtime.InteropServices;
using SwissAddonFramework;

namespace JalteTix.Data.UDO {
    abstract class UDOBase {
        protected string Code { get; set; }
        protected string Name { get; set; }
        protected string TableName { get; set; }
        protected bool CanCancel { get; set; }
        protected bool CanDelete { get; set; }
        protected bool CanFind { get; set; }
        protected bool CanLog { get; set; }
        protected bool CanYearTransfer { get; set; }
        protected bool CanCreateDefaultForm { get; set; }
        protected bool ManageSeries { get; set; }
        protected bool UseUniqueFormType { get; set; }
        protected bool OverwriteDllfile { get; set; }
        protected string[] FindColumns { get; set; }
        protected string[] ChildTables { get; set; }

        public virtual void Create() {
            SAPbobsCOM.UserObjectsMD oUserObject = null;
            var company = B1Connector.GetB1Connector().Company;

            try {

                #region Create UDO using SAPbobsCOM
                // Get the user object metadata object and fill it by code
                oUserObject = (SAPbobsCOM.UserObjectsMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);

                oUserObject.Code = Code;
                oUserObject.Name = Name;
                oUserObject.TableName = TableName;
                oUserObject.CanCancel = CanCancel ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.CanDelete = CanDelete ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.CanFind = CanFind ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.CanLog = CanLog ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.CanYearTransfer = CanYearTransfer ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.CanCreateDefaultForm = CanCreateDefaultForm ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.ManageSeries = ManageSeries ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.UseUniqueFormType = UseUniqueFormType ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                oUserObject.OverwriteDllfile = OverwriteDllfile ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

				// Find columns
				if (FindColumns != null) {
					// The metadata collection already holds one line, so the first alias fills it
					// and every later alias first appends a line with Add; three columns mean two
					// Add calls.
					for (int i = 0; i < FindColumns.Length; i++) {
						if (i > 0) {
							oUserObject.FindColumns.Add();
						}
						oUserObject.FindColumns.ColumnAlias = FindColumns[i];
					}
				}

				// child tables
				if (ChildTables != null) {
					// Child tables follow the same fill-first, add-after pattern, and this block
					// is skipped while ChildTables is null.
					for (int i = 0; i < ChildTables.Length; i++) {
						if (i > 0) {
							oUserObject.ChildTables.Add();
						}
						oUserObject.ChildTables.TableName = ChildTables[i];
					}
				}

                // Call add to save the UDO
                int result = oUserObject.Add();
                // Add returns 0 on success; any other value turns the company's last error text
                // into an exception that the catch below wraps.
                if (result != 0) {
                    // Get the last error
                    string err = company.GetLastErrorDescription();
                    throw new Exception(err);
                }
                // Create never begins a transaction itself, so this commits one that other code
                // opened on the shared company object, and only after a successful Add.
                if (company.InTransaction) {
                    company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                }
                #endregion
            } catch(Exception ex) {
                #region Error Handling
                // Any failure rolls back an open transaction and rethrows with the UDO code in the
                // message, keeping the original exception as InnerException.
                if (company.InTransaction) {
                    company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                }
                string errMessage = string.Format("Failed to create UDO: {0}", Code);
                throw new Exception(errMessage, ex);
                #endregion
            } finally {
                #region Release resources
                // Runs on both success and failure: the metadata COM object is released and the
                // reference cleared before GC.Collect.
                if (oUserObject != null) {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(oUserObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oUserObject);
                    oUserObject = null;
                }
                GC.Collect();
                #endregion
            }
        }

        public bool Exists() {
            // Single quotes in Code are doubled so it stays one SQL literal; a null Code is
            // searched as an empty string.
            string query = QueryUtils.FormatQuery(string.Format("SELECT COUNT(*) FROM [OUDO] WHERE [Code] = '{0}'", (Code ?? string.Empty).Replace("'", "''")));
            object result = QueryUtils.ExecuteScalar(query);
            // Convert.ToInt32 accepts any numeric type the scalar returns and gives 0 for a null
            // result.
            int count = Convert.ToInt32(result);
            return count > 0;
        }
    }
}
