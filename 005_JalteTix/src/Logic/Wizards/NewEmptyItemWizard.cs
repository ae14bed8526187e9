using System;
using System.Collections.Generic;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using JalteTix.Data;
using JalteTix.Logic;
using System.Data.Common;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    /// <summary>
    /// Wizard that adds an empty item to a screen, or flags the existing one as deleted. Its state
    /// is held in fields until the parameter dialog reports back.
    /// </summary>
    class NewEmptyItemWizard
    {
        NewItemDTO dto;
        string code = "";
        SwissAddonFramework.UI.Components.Form form;

        /// <summary>
        /// Only UIDs starting with "NI_" are looked up, matched against either ItemUID or Alias.
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, out string code)
        {
            code = string.Empty;

            if (!string.IsNullOrEmpty(itemUID) && itemUID.StartsWith("NI_"))
            {
                var form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(formUID);

                var selectQ = QueryUtils.FormatQuery(string.Format(@"
                    SELECT [Code]
                    FROM [@COR_CUSTOM_NEWITEMS]
                    WHERE ISNULL([U_FormType],'') = '{0}'
                    AND (ISNULL([U_ItemUID],'') = '{1}' OR ISNULL([U_Alias],'') = '{1}')
                    AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? string.Empty).Replace("'", "''"), itemUID.Replace("'", "''")));
                using (DbDataReader dr = QueryUtils.ExecuteReader(selectQ))
                {
                    if (dr.Read())
                    {
                        code = dr["Code"].ToString();
                        return true;
                    }
                }
            }
            // When nothing is found, the out value carries the table's last code instead of a
            // match.
            code = QueryUtils.GetLastUDTCode("COR_CUSTOM_NEWITEMS");
            return false;
        }

        public void AddRule(string formUID, string itemUID)
        {
            try
            {
                form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(formUID);
                // An empty itemUID means a new item. Otherwise the rule under the current code is
                // soft-deleted.
                if (string.IsNullOrEmpty(itemUID))
                {
                    dto = new NewItemDTO();
                    string referenceLine = "";
                    code = QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_NEWITEMS");
                    // Only the last five characters of the code are used. For example, "0001234"
                    // gives "01234" and the item UID "NI_01234".
                    if (code.Length > 5)
                        referenceLine = code.Substring(code.Length - 5, 5);
                    else
                        referenceLine = code;

                    dto.IsActive = true;
                    dto.Creator = "Wizard";
                    dto.RuleName = "New Empty Item " + form.Type + " - created by wizard";
                    dto.ItemUID = "NI_" + referenceLine;
                    // The from and to panes both take the form's current pane level.
                    dto.From_pane = form.PaneLevel.ToString();
                    dto.To_pane = form.PaneLevel.ToString();
                    dto.FormType = form.Type;
                    dto.AffectsFormMode = true;
                    dto.ItemType = NewItem.ItemType.TEXTEDIT;

                    List<string> parameterNames = new List<string>();
                    parameterNames.Add(LanguageManager.T("EVVILIX", "Description"));
                    parameterNames.Add(LanguageManager.T("EVVILIX", "Type"));
                    parameterNames.Add(LanguageManager.T("EVVILIX", "RefItem"));
                    parameterNames.Add(LanguageManager.T("EVVILIX", "Position"));
                    ParameterForm parameterForm = ParameterForm.CreateParameterForm(parameterNames);
                    parameterForm.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(ParameterSelected);
                    // Dictionary keys are translated texts, so every lookup must use the same
                    // LanguageManager.T call.
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Description")][0] = "";
                    // Only Type and Position become combo boxes. Description and RefItem stay as
                    // plain input.
                    parameterForm.ParameterTypes.Add(LanguageManager.T("EVVILIX", "Type"), ParameterInputTypes.ComboBox);
                    parameterForm.ParameterTypes.Add(LanguageManager.T("EVVILIX", "Position"), ParameterInputTypes.ComboBox);
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Type")].Add("Textfield");
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Type")].Add("ComboBox");
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Type")].Add("CheckBox"); 
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Type")].Add("Icon");
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Position")].Add("Above");
                    parameterForm.ParameterValues[LanguageManager.T("EVVILIX", "Position")].Add("Below");

                    parameterForm.Show();
                }
                else if (RuleExist(formUID, itemUID, out code))
                {
                    dto = new NewItemDTO();
                    dto.Code = code;
                    dto.Load();
                    dto.Deleted = true;
                    dto.Save();
                }
            }
            catch (Exception ex)
            {
                JalteTix.ModuleUtils.Log(ex);
            }
            finally
            {
                // Runs on both success and failure so the form is never left frozen.
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Saves the rule, refreshes the rule lists, then closes the form and reopens it from the
        /// menu for its type.
        /// </summary>
        private void FinalizeRule()
        {
            dto.Save();
            if (NewItemForm2.niForm != null)
            {
                NewItemForm2.GetForm().RefereshGrid();
            }
            NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
            var formType = form.Type;
            form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
        }

        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            dto.RefItem = parameters[LanguageManager.T("EVVILIX", "RefItem")][0];
            dto.Description = parameters[LanguageManager.T("EVVILIX", "Description")][0];
            // The type is read back as its index: "1" combo box, "2" check box; a text field or an icon stays a text edit.
            string type = parameters[LanguageManager.T("EVVILIX", "Type")][0];
            dto.ItemType = type == "1" ? NewItem.ItemType.COMBOBOX : type == "2" ? NewItem.ItemType.CHECKBOX : NewItem.ItemType.TEXTEDIT;
            // A position value of "0" (Above) gives "-H". Any other value gives "+H".
            dto.Top = parameters[LanguageManager.T("EVVILIX", "Position")][0] == "0" ? "-H" : "+H";
            FinalizeRule();
        }
    }
}
