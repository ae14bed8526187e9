using System;
using System.Collections.Generic;
using System.Data.Common;
using SAPbouiCOM;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using JalteTix.Data;
using JalteTix.View;
using JalteTix.Logic.FieldOptimizer;
using Form = SwissAddonFramework.UI.Components.Form;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace JalteTix.Logic.Wizards
{
    /// <summary>
    /// Toggles a new folder beside the clicked folder: an optimizer rule (form load, C# code) adds the folder,
    /// grouped with the clicked one, and shows its own pane when it is clicked. Clicking an added folder removes
    /// its rule. The clicked folder and the added folder's UID are kept as the rule's basis.
    /// </summary>
    class NewFolderWizard
    {
        private UtilityDTO dto;
        private Form form;
        private string refFolderUID;
        private string folderUID;

        /// <summary>
        /// True when the item is a folder added by this wizard on the form's type; code is its rule.
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, out string code)
        {
            code = string.Empty;
            Form form = Form.GetFormFromUID(formUID);
            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT [Code]
                FROM [@LANVAVEL_FIELD]
                WHERE ISNULL([U_FormTypeBasis],'') = '{0}'
                AND ISNULL([U_ItemUIDBasis],'') = '{1}'
                AND ISNULL([U_EventType],'') = '{2}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? "").Replace("'", "''"), (itemUID ?? "").Replace("'", "''"), (int)BoEventTypes.et_FORM_LOAD));
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                if (reader.Read())
                {
                    code = reader["Code"].ToString();
                }
            }
            return !string.IsNullOrEmpty(code);
        }

        public void AddRule(string formUID, string itemUID)
        {
            try
            {
                this.form = Form.GetFormFromUID(formUID);
                string code;
                if (RuleExist(formUID, itemUID, out code))
                {
                    this.dto = new UtilityDTO();
                    this.dto.Code = code;
                    this.dto.Load();
                    this.dto.Deleted = true;
                    this.FinalizeRule();
                    return;
                }

                this.refFolderUID = itemUID;
                string ruleCode = QueryUtils.GetNextAvailableUDTCode("LANVAVEL_FIELD");
                this.folderUID = "NFO_" + ruleCode.Substring(ruleCode.Length - 5, 5);

                List<string> param = new List<string>();
                param.Add(LanguageManager.T("EVVILIX", "Description"));
                param.Add(LanguageManager.T("EVVILIX", "Pane"));
                var paramForm = ParameterForm.CreateParameterForm(param);
                paramForm.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(this.ParameterSelected);
                paramForm.ParameterValues[param[0]][0] = LanguageManager.T("EVVILIX", "New folder");
                paramForm.ParameterValues[param[1]][0] = (this.form.PaneLevel + 10).ToString();
                paramForm.Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Unexpected Error happened in the ") + " NewFolderWizard: " + ex.Message);
            }
        }

        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            string caption = parameters[LanguageManager.T("EVVILIX", "Description")][0];
            int pane = int.Parse(parameters[LanguageManager.T("EVVILIX", "Pane")][0]);

            this.dto = new UtilityDTO();
            string name = string.Format("WIZARD: New folder (Folder:{0} Form:{1})", this.folderUID, this.form.Type);
            this.dto.IsActive = true;
            this.dto.Creator = "Wizard";
            this.dto.RuleName = name.Length > 254 ? name.Substring(0, 254) : name;
            this.dto.DisplayWarning = false;
            this.dto.WarningBox = false;
            this.dto.WarningStatus = false;
            this.dto.FormTypeBasis = this.form.Type;
            this.dto.ItemUIDBasis = this.folderUID;
            this.dto.FormType = this.form.Type;
            this.dto.EventType = BoEventTypes.et_FORM_LOAD;
            this.dto.BeforeEvent = false;
            this.dto.FormMode = ModeComponent.FormModes.All;
            this.dto.ExpressionType = ExpressionType.CSCODE;
            this.dto.Action = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
            this.dto.Expression = @"// New folder: added beside folder " + this.refFolderUID + @" (created by wizard)
Folder refFolder = Folder.GetFromUID(pVal.Form, """ + this.refFolderUID + @""");
Folder folder = Folder.CreateNew(""" + this.folderUID + @""");
pVal.Form.AddItem(folder);
pVal.Form.Update();
folder.Top = refFolder.Top;
folder.Left = refFolder.Left + refFolder.Width;
folder.Width = refFolder.Width;
folder.Height = refFolder.Height;
folder.AffectsFormMode = false;
folder.Value = @""" + caption.Replace("\"", "\"\"") + @""";
folder.GroupWith(refFolder.UniqueID);
folder.AddHandler_Click(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, new SwissAddonFramework.UI.EventHandling.ItemEvents.ClickEventHandler(delegate(SwissAddonFramework.UI.EventHandling.ItemEvents.Click eventVal) {
    eventVal.Form.PaneLevel = " + pane + @";
}));
return true;";
            this.FinalizeRule();
        }

        /// <summary>
        /// Saves the rule, reloads the optimizer rules and reopens the form from its menu so the rule applies.
        /// </summary>
        private void FinalizeRule()
        {
            this.dto.Save();
            if (View.OptimizerForm.oForm != null)
            {
                View.OptimizerForm.GetOptimizerForm().RefereshGrid();
            }
            View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());

            string formType = this.form.Type;
            this.form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Rule successfully created"));
        }
    }
}
