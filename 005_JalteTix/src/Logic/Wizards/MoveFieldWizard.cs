/*
 * Toggles a placement rule that moves one form item relative to a reference item. AddRule asks
 * RuleExist for a non-deleted rule of this form type and item. An existing rule is flagged deleted
 * and saved at once. Otherwise SetDTO prefills a fresh rule, and a parameter form collects the
 * reference item, position, distance factor and visibility. ParameterSelected turns those choices
 * into the Top offset and pane range and calls FinalizeRule. FinalizeRule saves, refreshes the
 * placement views, closes the form and activates its menu entry.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using JalteTix.Data;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.EventHandling;
using JalteTix.View;
using SwissAddonFramework.Messaging;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;

namespace JalteTix.Logic.Wizards
{
    class MoveFieldWizard
    {
        /// <summary>
        /// The rule, form and item are kept here between AddRule and the ParameterSelected
        /// callback.
        /// </summary>
        private PlacementDTO dto;
        private Form form;
        private Item item;

        

        /// <summary>
        /// Check if a rule exist for a given item
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, out string code, out bool active)
        {
            // Form type and item id are quoted by doubling single quotes; rows flagged deleted are
            // skipped.
            var form = Form.GetFormFromUID(formUID);

            String selectQuery = QueryUtils.FormatQuery(string.Format(@"
                SELECT [Code], ISNULL([U_Active],'') AS [Active]
                FROM [@COR_CUSTOM_PLACE]
                WHERE ISNULL([U_FormType],'') = '{0}'
                AND ISNULL([U_ItemUID],'') = '{1}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? "").Replace("'", "''"), (itemUID ?? "").Replace("'", "''")));

            using( var reader = QueryUtils.ExecuteReader(selectQuery))
            {
                // Only the first matching row is used, and only the value "Y" counts as active.
                if( reader.Read())
                {
                    code = reader["Code"].ToString();
                    active = (reader["Active"].ToString() == "Y");
                    return true;
                }
                else
                {
                    code = string.Empty;
                    active = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Add expression code
        /// </summary>
        public void AddRule(string formUID, string itemUID)
        {
            try
            {
                this.form = Form.GetFormFromUID(formUID);
                this.item = Item.GetFromUID(form, itemUID);
                this.dto = new PlacementDTO();

                var code = string.Empty;
                var active = false;
                // An existing rule, active or not, is flagged deleted and saved through
                // FinalizeRule, so running the wizard again on the same item removes its rule
                // instead of adding another.
                if (MoveFieldWizard.RuleExist(formUID, itemUID, out code, out active))
                {
                    this.dto.Code = code;
                    this.dto.Load();

                    this.dto.Deleted = true;

                    this.FinalizeRule();
                }
                else
                {
                    // A fresh record replaces the one created above so no state is carried over.
                    this.dto = new PlacementDTO();
                    this.SetDTO(this.dto, item, form.Type);

                    List<String> param = new List<string>();

                    param.Add(LanguageManager.T("EVVILIX", "RefItem"));
                    param.Add(LanguageManager.T("EVVILIX", "Position"));
                    param.Add(LanguageManager.T("EVVILIX", "Factor"));
                    param.Add(LanguageManager.T("EVVILIX", "Visibility"));

                    // The translated labels are dictionary keys, and ParameterSelected reads its
                    // values with the same calls.
                    var paramForm = ParameterForm.CreateParameterForm(param);
                    paramForm.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(this.ParameterSelected);

                    // Position, Visibility and Factor become combo boxes; RefItem gets no entry
                    // here.
                    paramForm.ParameterTypes.Add(LanguageManager.T("EVVILIX", "Position"), ParameterInputTypes.ComboBox);
                    paramForm.ParameterTypes.Add(LanguageManager.T("EVVILIX", "Visibility"), ParameterInputTypes.ComboBox);
                    paramForm.ParameterTypes.Add(LanguageManager.T("EVVILIX", "Factor"), ParameterInputTypes.ComboBox);

                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Position")].Add(LanguageManager.T("EVVILIX", "Exact"));
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Position")].Add(LanguageManager.T("EVVILIX", "Above the reference item"));
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Position")].Add(LanguageManager.T("EVVILIX", "Below the reference item"));

                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Visibility")].Add(LanguageManager.T("EVVILIX", "Always"));
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Visibility")].Add(LanguageManager.T("EVVILIX", "Only on current folder"));

                    // Nine factor choices are listed: "No factor", then "Factor 2" to "Factor 9".
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "No factor"));
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 2");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 3");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 4");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 5");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 6");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 7");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 8");
                    paramForm.ParameterValues[LanguageManager.T("EVVILIX", "Factor")].Add(LanguageManager.T("EVVILIX", "Factor") + " 9");

                    paramForm.Show();
                }
            }
            catch (System.Exception exc)
            {
                ModuleUtils.Log(exc);
                // Besides logging, the error message is shown in the status bar.
                StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Unexpected Error happened in the ") + " MoveFieldWizard: " + exc.Message);
            }
        }

        /// <summary>
        /// Set DTO rule infos
        /// </summary>
        private void SetDTO(PlacementDTO dto, Item item, string formType)
        {
            // Left, Top, Width and Height start empty, and the item starts visible and enabled.
            // Only Top, the reference item and the panes are set later. The name is cut to 254
            // characters.
            var name = string.Format("WIZARD: Move field (Field:{0} Form:{1})", item.UniqueID, formType);
            dto.IsActive = true;
            dto.Creator = "Wizard";
            dto.RuleName = name.Length > 254 ? name.Substring(0, 254) : name;
            dto.FormType = formType;
            dto.ItemUID = item.UniqueID;
            dto.Left = "";
            dto.Top = "";
            dto.Width = "";
            dto.Height = "";
            dto.Invisible = false;
            dto.Disabled = false;
        }

        #region dialog handling
        /// <summary>
        /// finalize the rule by saving it and closing the form it was created on
        /// </summary>
        private void FinalizeRule()
        {
            // Saving comes first. The placement grid is refreshed only while that form is open,
            // but the rule collections are refreshed every time.
            dto.Save();

            if (JalteTix.View.PlacementForm2.pForm != null)
            {
                var placementForm = PlacementForm2.GetObject();
                placementForm.RefereshGrid();
            }

            //Refresh collections
            JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());

            // The type is read before Close so it is still available for the menu lookup.
            var formType = this.form.Type;
            form.Close();

            var menu = MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType));
            menu.Activate();
        }

        /// <summary>
        /// handle the parameter value
        /// </summary>
        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            // Each value is read at index 0. Position "0", or any value other than "1" and "2",
            // leaves Top empty, while "1" sets "-H" and "2" sets "+H".
            dto.RefItem = parameters[LanguageManager.T("EVVILIX", "RefItem")][0];
            
            switch (parameters[LanguageManager.T("EVVILIX", "Position")][0])
            {
                case "0":
                    dto.Top = "";
                    break;
                case "1":
                    dto.Top = "-H";
                    break;
                case "2":
                    dto.Top = "+H";
                    break;
                default:
                    dto.Top = "";
                    break;
            }

            // A factor is appended only when Top was set and the factor is neither empty nor "0".
            // The appended number is the factor plus one, e.g. Position "2" with factor "3" gives
            // Top "+H4".
            if (!string.IsNullOrEmpty(dto.Top))
            {
                var factor = parameters[LanguageManager.T("EVVILIX", "Factor")][0];
                if (!string.IsNullOrEmpty(factor) && factor != "0")
                    dto.Top += (int.Parse(factor) + 1);
            }

            // Visibility "0" sets both panes to "0", and "1" pins them to the form's pane level at
            // the moment this callback runs. Other values leave them empty.
            switch (parameters[LanguageManager.T("EVVILIX", "Visibility")][0])
            {
                case "0":
                    dto.From_pane = "0";
                    dto.To_pane = "0";
                    break;
                case "1":
                    dto.From_pane = form.PaneLevel.ToString();
                    dto.To_pane = form.PaneLevel.ToString();
                    break;
                default:
                    dto.From_pane = "";
                    dto.To_pane = "";
                    break;
            }
            // The rule is saved and the form closed only after all parameters have been applied.
            this.FinalizeRule();
        }
        #endregion
    }
}
