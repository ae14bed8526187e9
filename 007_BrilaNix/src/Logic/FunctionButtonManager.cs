/*
 * Adds a function button for each source form type of every active UDT configuration, and opens
 * the matching UDT form when one is pressed. The global item event tracks open forms of the
 * registered types and remembers the last clicked row on each, so matrix parameters can be read
 * from the selected row. Parameters are collected from the form; a missing one tied to a matrix or
 * item stops with an error, while any other missing one opens a prompt form first. The UDT form
 * itself runs on a new thread. Forms are tracked only if they load after RegisterFunctionButtons
 * has recorded their form type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BrilaNix.Data;
using BrilaNix.View;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.Utils;
using Form = SwissAddonFramework.UI.Components.Form;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace BrilaNix.Logic {
    public class FunctionButtonManager {
        /// <summary>
        /// Remembers the item and row of the last row click on one open form.
        /// </summary>
        private class MatrixInfo {
            public string MatrixUID { get; private set; }
            public int Row { get; private set; }

            public MatrixInfo() {
                MatrixUID = string.Empty;
                Row = -1;
            }

            public void SetMatrixInfo(string matrixUID, int row) {
                // A negative row clears the matrix id, so no matrix is linked to a row that is not
                // valid.
                MatrixUID = row >= 0 ? matrixUID : string.Empty;
                Row = row;
            }
        }

        /// <summary>
        /// Keys look like "RENROLOR_UDT_139_00000001": prefix, form type, underscore and config
        /// code.
        /// </summary>
        private const string KeyPrefix = "RENROLOR_UDT_";

        private static FunctionButtonManager instance;
        public static FunctionButtonManager Instance {
            get {
                if(instance == null) {
                    instance = new FunctionButtonManager();
                }
                return instance;
            }
        }

        private List<FunctionButton> registeredFunctionButtons = new List<FunctionButton>();
        private List<string> registeredFormTypes = new List<string>();
        private Dictionary<string, MatrixInfo> openForms = new Dictionary<string, MatrixInfo>();
        private Form currentForm;

        /// <summary>
        /// Subscribing here means the single instance listens to item events for the lifetime of
        /// the add-on.
        /// </summary>
        private FunctionButtonManager() {
            SwissAddonFramework.Global.ItemEvent += global_ItemEvent;
        }
        
        /// <summary>
        /// Removes the buttons from any earlier call first, so this can be rerun after
        /// configurations change.
        /// </summary>
        public void RegisterFunctionButtons() {
            try {
                foreach(FunctionButton registeredButton in registeredFunctionButtons) {
                    registeredButton.Remove();
                }

                registeredFormTypes.Clear();
                registeredFunctionButtons.Clear();

                Dictionary<string, ConfigData> udtConfigDictionary = ConfigData.GetAll();
                
                foreach (ConfigData udtConfig in udtConfigDictionary.Values) {
                    if(!udtConfig.Active) continue;
                    // Active configurations with no source form types get no button.
                    if(udtConfig.SourceFormTypes == null || udtConfig.SourceFormTypes.Count <= 0) continue;

                    foreach (string formType in udtConfig.SourceFormTypes) {
                        if(!registeredFormTypes.Contains(formType)) {
                            registeredFormTypes.Add(formType);
                        }

                        string key = generateFunctionButtonKey(formType, udtConfig.Code);
                        // The caption comes from the config fetched again by code, with text
                        // parameters replaced.
                        string caption = LayoutHelper.LD.ReplaceTextParam(ConfigData.GetByCode(udtConfig.Code).MenuDesc);

                        string path = Path.Combine(UDTUtils.ImagePath, "UDTHandler.bmp");
                        FunctionButton button = new FunctionButton(key, caption, formType, functionButtonPressed, path, !udtConfig.FunctionButton);
                        button.Add();
                        registeredFunctionButtons.Add(button);
                    }
                }
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                string errMsg = UDTUtils.Translate("ERR_UnexpectedError");
                StatusBar.WriteError(errMsg);
            }
        }

        private string generateFunctionButtonKey(string formType, string udtHandlerCode) {
            return string.Format("{0}{1}_{2}", KeyPrefix, formType, udtHandlerCode);
        }

        /// <summary>
        /// Takes the last eight characters of the key as the config code, so codes must be exactly
        /// eight characters long. For example, "RENROLOR_UDT_139_00000001" gives "00000001". Keys of
        /// eight characters or fewer give an empty code.
        /// </summary>
        private string extractFunctionUdtHandlerCode(string functionButtonKey) {
            if(functionButtonKey.Length <= 8)
                return string.Empty;

            return functionButtonKey.Substring(functionButtonKey.Length - 8);
        }

        /// <summary>
        /// Reads parameters into a clone, so the configuration's own parameter set is left
        /// untouched.
        /// </summary>
        private void showUDTHandler(Form form, ConfigData data) {
            var formParameters = data.CloneParameters();
            string matrixUID = string.Empty;
            int rowIndex = -1;

            if(openForms.ContainsKey(form.UniqueID)) {
                var matrixInfo = openForms[form.UniqueID];
                matrixUID = matrixInfo.MatrixUID;
                rowIndex = matrixInfo.Row;
            }

            data.PopulateParametersFromForm(form, matrixUID, rowIndex, formParameters);

            bool promptCompleteForm = false;
            // The first parameter without a value decides: a matrix parameter shows a status bar
            // error, an item parameter shows a message box, and both stop here. Any other stops
            // the loop and opens the prompt, so later matrix or item parameters are not checked
            // first.
            foreach (ConfigData.Parameter parameter in formParameters.Values) {
                if(!parameter.HasValue && !string.IsNullOrEmpty(parameter.MatrixId)) {
                    //We use the status bar instead of a message box since the latter will disrupt the document flow.
                    string errMsg = UDTUtils.Translate("ERR_NoSelectedRow");
                    StatusBar.WriteError(errMsg, StatusBar.MessageTime.Long);
                    return;
                }
                else if(!parameter.HasValue && !string.IsNullOrEmpty(parameter.ItemId)) {
                    string description = string.Format("Missing parameter: {0}", parameter.Description);
                    MessageBox.Show(description, UDTUtils.Translate("OK"));
                    return;
                }
                else if(!parameter.HasValue) {
                    promptCompleteForm = true;
                    break;
                }
            }

            if(promptCompleteForm) {
                UDTPromptForm promptForm = new UDTPromptForm(data, formParameters, form.Type);
                promptForm.ParamsSaved += promptForm_ParamsSaved;
                promptForm.Start();
            }
            else {
                UDTForm udtForm = new UDTForm(data, formParameters, form);
                Thread udtThread = new Thread(udtForm.Start);
                udtThread.Start();
            }
        }

        /// <summary>
        /// A click before its action with a row of 0 or more is recorded with the clicked item as
        /// matrix id, on any form being tracked.
        /// </summary>
        private void global_ItemEvent(string formUID, ref ItemEvent pVal, ref bool bubbleEvent) {
            if(pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_LOAD && registeredFormTypes.Contains(pVal.FormTypeEx)) {
                if(!openForms.ContainsKey(formUID))
                    openForms.Add(formUID, new MatrixInfo());
            }
            else if(pVal.EventType == BoEventTypes.et_FORM_CLOSE && openForms.ContainsKey(formUID)) {
                openForms.Remove(formUID);
            }

            if(pVal.EventType == BoEventTypes.et_CLICK && pVal.BeforeAction && openForms.ContainsKey(formUID) && pVal.Row >= 0) {
                openForms[formUID].SetMatrixInfo(pVal.ItemUID, pVal.Row);
            }
        }

        /// <summary>
        /// The config code is the last eight characters of the key; an unknown code does nothing.
        /// </summary>
        private void functionButtonPressed(FunctionButtonEvent e) {
            try {
                currentForm = e.Form;
                string functionUdtHandlerCode = extractFunctionUdtHandlerCode(e.Key);
                ConfigData data = ConfigData.GetByCode(functionUdtHandlerCode);

                if(data != null)
                    showUDTHandler(e.Form, data);
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                string errMsg = UDTUtils.Translate("ERR_UnexpectedError");
                StatusBar.WriteError(errMsg);
            }
        }
        
        /// <summary>
        /// Uses currentForm, so if another button was pressed before the prompt was saved, the form
        /// of that later press is used.
        /// </summary>
        void promptForm_ParamsSaved(ConfigData data, Dictionary<string, ConfigData.Parameter> formParameters) {
            try {
                UDTForm udtForm = new UDTForm(data, formParameters, currentForm);
                Thread udtThread = new Thread(udtForm.Start);
                udtThread.Start();
            }
            catch (Exception ex) {
                UDTUtils.Log(ex);
                string errMsg = UDTUtils.Translate("ERR_UnexpectedError");
                StatusBar.WriteError(errMsg);
            }
        }
    }

}
