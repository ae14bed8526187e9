using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;
using Form = SwissAddonFramework.UI.Components.Form;

namespace JalteTix.Logic.EasyFunction {
    /// <summary>
    /// Singleton remembering the current and previous active form. The constructor subscribes to
    /// item events once, so unloaded forms are forgotten.
    /// </summary>
    class FormTracker {
        #region Fields
        private static FormTracker instance;
        private Form previousActiveForm;
        private Form currentActiveForm;
        /// <summary>
        /// These form types, and any type starting with "-", are never tracked.
        /// </summary>
        private List<string> ignoreFormTypes = new List<string>(new string[] { "0", "169", "683" });
        #endregion

        #region Singleton
        public static FormTracker GetInstance() {
            if(instance == null) {
                instance = new FormTracker();
            }
            return instance;
        }
        private FormTracker() {
            SwissAddonFramework.Global.ItemEvent += new SwissAddonFramework.Global.ItemEventHandler(Global_ItemEvent);
        }
        #endregion

        #region Properties
        public Form PreviousActiveForm {
            get { return previousActiveForm; }
        }
        public Form CurrentActiveForm {
            get { return currentActiveForm; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// register a form on activation
        /// </summary>
        /// <param name="formUID">The form UID</param>
        /// <param name="pVal">The item event</param>
        public void RegisterForm(string formUID, ItemEvent pVal) {
            // Acts only after a load or activate. Reactivating the current form leaves previous
            // unchanged. If the lookup throws, previous is already overwritten, so both end up on
            // the same form.
            if (pVal.BeforeAction == false) {
                if (pVal.EventType == BoEventTypes.et_FORM_LOAD || pVal.EventType == BoEventTypes.et_FORM_ACTIVATE) {
                    if (!pVal.FormTypeEx.StartsWith("-") &&
                        !ignoreFormTypes.Contains(pVal.FormTypeEx)) { // do not track these forms
                        if (currentActiveForm == null || currentActiveForm.UniqueID != formUID) {
                            try {
                                previousActiveForm = currentActiveForm;
                                currentActiveForm = Form.GetFormFromUID(formUID);
                            } catch (Exception ex) {
                                JalteTix.ModuleUtils.Log(ex);
                                if (System.Diagnostics.Debugger.IsAttached) {
                                    System.Diagnostics.Debugger.Break();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// After an unload, each slot holding that form is cleared. Previous is not moved up to
        /// current.
        /// </summary>
        private void Global_ItemEvent(string formUID, ref ItemEvent pVal, ref bool bubbleEvent) {
            if (pVal.BeforeAction == false) {
                if (pVal.EventType == BoEventTypes.et_FORM_UNLOAD) {
                    if(currentActiveForm != null && currentActiveForm.UniqueID == pVal.FormUID) {
                        currentActiveForm = null;
                    }
                    if(previousActiveForm != null && previousActiveForm.UniqueID == pVal.FormUID) {
                        previousActiveForm = null;
                    }
                }
            }
        }
        #endregion
    }
}
