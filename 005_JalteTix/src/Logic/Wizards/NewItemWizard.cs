using System;
using System.Collections.Generic;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    /// <summary>
    /// Adds a user-defined field to the main form, as NewItemWizard2 does, but the reference item and the
    /// position (above or below it) are typed into a parameter dialog instead of picked by clicking a label.
    /// </summary>
    class NewItemWizard
    {
        private NewItemDTO dto;
        private Form form;

        public void AddRule(string formUID, string itemUID)
        {
            try
            {
                this.form = Form.GetFormFromUID(formUID);
                Item item = Item.GetFromUID(this.form, itemUID);
                if (this.form.Type.StartsWith("-"))
                {
                    this.form = this.form.UDFForm;
                }

                this.dto = new NewItemDTO();
                string ruleCode = QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_NEWITEMS");
                ruleCode = ruleCode.Substring(ruleCode.Length - 5, 5);
                this.dto.IsActive = true;
                this.dto.Creator = "Wizard";
                this.dto.ItemUID = "NI_" + ruleCode;
                this.dto.FormType = this.form.Type;
                this.dto.AffectsFormMode = true;
                string ruleName = string.Format("WIZARD: New Item (Field:{0} Form:{1})", item.UniqueID, this.dto.FormType);
                this.dto.RuleName = (ruleName.Length > 254) ? ruleName.Substring(0, 254) : ruleName;
                DataBind dataBind = null;
                switch (item.Type)
                {
                    case Item.ItemType.EditText:
                        dataBind = ((TextEdit)item).DataBind;
                        this.dto.ItemType = JalteTix.Logic.NewItem.ItemType.TEXTEDIT;
                        break;
                    case Item.ItemType.ComboBox:
                        dataBind = ((ComboBox)item).DataBind;
                        this.dto.ItemType = JalteTix.Logic.NewItem.ItemType.COMBOBOX;
                        break;
                    case Item.ItemType.ExtendedEditText:
                        dataBind = ((ExtendedTextEdit)item).DataBind;
                        this.dto.ItemType = JalteTix.Logic.NewItem.ItemType.EXTENDEDTEXT;
                        break;
                }
                if (dataBind != null)
                {
                    this.dto.Source = dataBind.TableName;
                    this.dto.Alias = dataBind.Alias;
                }
                this.dto.Description = item.Description;

                List<string> param = new List<string>();
                param.Add(LanguageManager.T("EVVILIX", "Description"));
                param.Add(LanguageManager.T("EVVILIX", "RefItem"));
                param.Add(LanguageManager.T("EVVILIX", "Position"));
                var paramForm = ParameterForm.CreateParameterForm(param);
                paramForm.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(this.ParameterSelected);
                paramForm.ParameterValues[param[0]][0] = this.dto.Description;
                // The choice is read back as its index: "0" above, "1" below the reference item.
                paramForm.ParameterTypes.Add(param[2], ParameterInputTypes.ComboBox);
                paramForm.ParameterValues[param[2]].Add(LanguageManager.T("EVVILIX", "Above the reference item"));
                paramForm.ParameterValues[param[2]].Add(LanguageManager.T("EVVILIX", "Below the reference item"));
                paramForm.Show();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Unexpected Error happened in the ") + " NewItemWizard: " + ex.Message);
            }
        }

        private void ParameterSelected(Dictionary<string, List<string>> parameters)
        {
            this.dto.Description = parameters[LanguageManager.T("EVVILIX", "Description")][0];
            string refItemUID = parameters[LanguageManager.T("EVVILIX", "RefItem")][0];
            this.dto.RefItem = refItemUID;
            this.dto.Top = parameters[LanguageManager.T("EVVILIX", "Position")][0] == "0" ? "-H" : "+H";
            Item refItem = Item.GetFromUID(this.form, refItemUID);
            this.dto.From_pane = refItem.FromPane.ToString();
            this.dto.To_pane = refItem.ToPane.ToString();
            this.dto.Save();

            if (NewItemForm2.niForm != null)
            {
                NewItemForm2.GetForm().RefereshGrid();
            }
            NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
            string formType = this.form.Type;
            this.form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Rule successfully created"));
        }
    }
}
