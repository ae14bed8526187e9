/*
 * Singleton that listens to framework form-data and item events. After a successful add or update
 * of a listed object type, it takes the DocEntry from the event's object key and runs
 * InstalmentCopy for that document. Before validation in add mode on form types 133 and 141, it
 * reads base type and entry from matrix 38 and warns when that base has instalments. Errors are
 * logged and shown on the status bar instead of being thrown, and BubbleEvent is never changed, so
 * the event always continues.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SAPbouiCOM;

namespace DefineInstalments
{
    internal class InstalmentCopyListener
    {
        #region Singleton

        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static InstalmentCopyListener _instance = null;
        public static InstalmentCopyListener Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InstalmentCopyListener();
                }
                return _instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// Object types whose saves trigger a copy. Each one has an entry in
        /// InstalmentUtils.GetLinesTableName, so CopyFromSourceDocument can find its line table.
        /// </summary>
        private List<string> _objectTypesList = null;

        private InstalmentCopyListener()
        {
            this._objectTypesList = new List<string>();
            this._objectTypesList.Add("17");
            this._objectTypesList.Add("15");
            this._objectTypesList.Add("20");
            this._objectTypesList.Add("22");
            this._objectTypesList.Add("16");
            this._objectTypesList.Add("21");
            this._objectTypesList.Add("14");
            this._objectTypesList.Add("19");

            // The constructor runs only once through Instance, so each handler is subscribed once.
            SwissAddonFramework.Global.FormDataEvent += new SwissAddonFramework.Global.FormDataEventHandler(Application_FormDataEvent);
            SwissAddonFramework.Global.ItemEvent += new SwissAddonFramework.Global.ItemEventHandler(Application_ItemEvent);
        }

        /// <summary>
        /// Empty; calling it only forces the singleton, and with it the event subscriptions, to be
        /// created.
        /// </summary>
        public void Initialize()
        {
        }

        private void Application_FormDataEvent(ref BusinessObjectInfo BusinessObjectInfo, ref bool BubbleEvent)
        {
            #region Handle Instalment copy

            // Only the after-action phase of a successful add or update passes, so the document is
            // stored and its lines can be queried.
            if (_objectTypesList.Contains(BusinessObjectInfo.Type) && 
                (BusinessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_ADD ||
                BusinessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_UPDATE) &&
                !BusinessObjectInfo.BeforeAction &&
                BusinessObjectInfo.ActionSuccess)
            {
                try
                {
                    // read DocEntry of the document used to define instalments
                    int targetDocEntry = InstalmentUtils.ParseObjectKey(BusinessObjectInfo.ObjectKey);

                    // defining instalments might have been aborted 
                    if (targetDocEntry > 0)
                    {
                        InstalmentCopy copy = new InstalmentCopy(BusinessObjectInfo.Type, targetDocEntry);
                        copy.CopyFromSourceDocument();
                    }
                }
                catch (Exception ex)
                {
                    string ErrorTxt = "zenterel accounting & reports: Failed to copy installments to @COR_DOC6";
                    SwissAddonFramework.Messaging.Debug.WriteMessage(string.Format("{0}\n{1}\n{2}", ErrorTxt, ex.Message, ex.StackTrace), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    SwissAddonFramework.Messaging.StatusBar.WriteError(ErrorTxt);
                }
            }

            #endregion Handle Instalment copy
        }

        private void Application_ItemEvent(string FormUID, ref SAPbouiCOM.ItemEvent pVal, ref bool BubbleEvent)
        {
            #region Handle Warning instalment defined

            // Form types are compared as strings. GetObjectTypeByFormType maps 133 and 141 to
            // object types 13 and 18, which are not in _objectTypesList, so these forms get this
            // warning instead of an automatic copy.
            if ((pVal.FormType.ToString() == "133" || pVal.FormType.ToString() == "141")
                && (pVal.EventType == SAPbouiCOM.BoEventTypes.et_VALIDATE) &&
                (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE))
            {
                // Runs only in the before phase, so the warning shows while the user is still
                // entering the document.
                if (pVal.BeforeAction)
                {
                    try
                    {
                        // retrieve form
                        SwissAddonFramework.UI.Components.Form formSender = SwissAddonFramework.UI.Components.Form.GetFormFromUID(FormUID);
                        // get matrix with fieldid = 38
                        SwissAddonFramework.UI.Components.Matrix mtx = SwissAddonFramework.UI.Components.Matrix.GetFromUID(formSender, "38");
                        // Only the row at index 0 is read, so the base document is taken from that
                        // row alone.
                        if (mtx.Rows.Count > 0)
                        {
                            // column 43 = base object type
                            string objType = mtx.GetValue("43", 0).Trim();
                            // column 45 = base object entry
                            string objDocEntryStr = mtx.GetValue("45", 0).Trim();

                            // check if strings are not empty
                            if (!string.IsNullOrEmpty(objType) && !string.IsNullOrEmpty(objDocEntryStr))
                            {
                                // get number of instalments for base document
                                int numInstalments = InstalmentDTO.GetNumInstalments(objType, int.Parse(objDocEntryStr));
                                if (numInstalments > 0)
                                {
                                    SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T("CSA", "Define installments on Invoice"));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string ErrorTxt = "zenterel accounting & reports: Failed to check for installments";
                        SwissAddonFramework.Messaging.Debug.WriteMessage(string.Format("{0}\n{1}\n{2}", ErrorTxt, ex.Message, ex.StackTrace), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.Messaging.StatusBar.WriteError(ErrorTxt);
                    }
                }
            }
            #endregion
        }
    }
}
