/*
 * Records the order in which a user clicks input fields on a form and saves it as a rule whose C#
 * code sets those fields' tab order when the form loads. StartRecording subscribes one static
 * handler to the global item event and opens an empty list for the form UID. The handler then
 * appends clicked fields, and StopRecording turns the list into code, saves it as a UtilityDTO and
 * ends the recording. Closing the form while recording drops its list without saving. All state is
 * static and keyed by form UID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

using JalteTix.Data;
using JalteTix.Logic;

namespace JalteTix.Logic.Wizards
{
    class RecordTabOrderWizard
    {
        #region Fields
        /// <summary>
        /// Ensures the global handler is attached only once, however many recordings start.
        /// </summary>
        private static bool globalItemEventRegistered = false;
        /// <summary>
        /// Maps a form UID to clicked item UIDs in tab order; a key being present means recording
        /// is on for that form.
        /// </summary>
        private static Dictionary<string, List<string>> tabOrderList = new Dictionary<string, List<string>>();
        #endregion

        #region Constructors
        /// <summary>
        /// All members are static; the private constructor prevents instances.
        /// </summary>
        private RecordTabOrderWizard()
        {
        }
        #endregion

        #region Methods
        #region public
        public static bool IsRecordingInProgress(string formUID)
        {
            return tabOrderList.ContainsKey(formUID);
        }

        public static void StartRecording(string formUID)
        {
            if (!globalItemEventRegistered)
            {
                SwissAddonFramework.Global.ItemEvent += Global_ItemEvent;
                globalItemEventRegistered = true;
            }
            // Starting again on a form that is already recording discards the clicks recorded so
            // far.
            tabOrderList[formUID] = new List<string>();
        }

        public static void StopRecording(string formUID)
        {
            // Does nothing when the form is not being recorded.
            if (tabOrderList.ContainsKey(formUID))
            {
                Form form = Form.GetFormFromUID(formUID);
                string sourceCode = GenerateSourceCode(tabOrderList[formUID]);

                UtilityDTO newAssignmentDTO = new UtilityDTO();
                string ruleName = string.Format("WIZARD: New TabOrder (Form:{0})", form.Type);
                newAssignmentDTO.IsActive = true;
                newAssignmentDTO.Creator = "Wizard";
                newAssignmentDTO.RuleName = (ruleName.Length > 254) ? ruleName.Substring(0, 254) : ruleName;
                newAssignmentDTO.DisplayWarning = false;
                newAssignmentDTO.WarningBox = false;
                newAssignmentDTO.WarningStatus = false;
                newAssignmentDTO.FormType = form.Type;
                // The rule runs on the after event of form load in every form mode, with the
                // generated code as its expression.
                newAssignmentDTO.EventType = SAPbouiCOM.BoEventTypes.et_FORM_LOAD;
                newAssignmentDTO.BeforeEvent = false;
                newAssignmentDTO.FormMode = Form.FormModes.All;
                newAssignmentDTO.ExpressionType = JalteTix.Logic.FieldOptimizer.ExpressionType.CSCODE;
                newAssignmentDTO.Expression = sourceCode;
                newAssignmentDTO.Save();
                if (JalteTix.View.OptimizerForm.oForm != null)
                {
                    JalteTix.View.OptimizerForm.GetOptimizerForm().RefereshGrid();
                }
                JalteTix.View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
                tabOrderList.Remove(formUID);
                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Rule successfully created."));
            }
        }

        private static void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            // Only before-action clicks on an item of a recorded form are considered.
            if (tabOrderList.ContainsKey(formUID) && pVal.BeforeAction && pVal.EventType == SAPbouiCOM.BoEventTypes.et_CLICK && !string.IsNullOrEmpty(pVal.ItemUID))
            {
                Form form = Form.GetFormFromUID(formUID);
                Item item = Item.GetFromUID(form, pVal.ItemUID);
                // Check boxes, combo boxes, edit texts, extended edit texts and option buttons are
                // recorded; other item types are ignored.
                if (item.Type == Item.ItemType.CheckBox || item.Type == Item.ItemType.ComboBox || item.Type == Item.ItemType.ExtendedEditText || item.Type == Item.ItemType.OPTION_BUTTON || item.Type == Item.ItemType.EditText)
                {
                    // A field clicked again moves to the end, so each field appears once at its
                    // last click: clicks A, B, A give B, A.
                    if(tabOrderList[formUID].Contains(item.UniqueID))
                    {
                        tabOrderList[formUID].Remove(item.UniqueID);
                    }
                    tabOrderList[formUID].Add(item.UniqueID);
                }
            }
            else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && tabOrderList.ContainsKey(formUID))
            {
                tabOrderList.Remove(formUID);
            }
        }

        /// <summary>
        /// Puts one line per field in place of %%CODE%%, setting TabOrder to its 1-based position,
        /// so [T1, T2] gets 1 and 2. The text refers to pVal.Form and Item, which must be in scope
        /// where the rule's code runs. Errors go to the status bar and the code returns true.
        /// </summary>
        private static string GenerateSourceCode(List<string> tabList)
        {
            string templateCode = @"
// Created by zenterel customize wizard 
try
{
    %%CODE%%
}
catch (Exception ex)
{
    SwissAddonFramework.Messaging.StatusBar.WriteError(""Error while setting tab order on form (zenterel customize wizard): "" + ex.Message);
}

return true;";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < tabList.Count; i++)
            {
                sb.AppendLine(string.Format(@"   Item.GetFromUID(pVal.Form, ""{0}"").TabOrder = {1};", tabList[i], (i + 1).ToString()));
            }
            string source = templateCode.Replace("%%CODE%%", sb.ToString());
            return source;
        }

        #endregion
        #endregion
    }
}
