/*
 * Toggles a "mandatory field" validation rule for a form item or matrix column, stored in
 * @LANVAVEL_FIELD. AddRule first rejects item types that cannot hold a value, then uses RuleExist
 * to find a matching rule. A found rule has its active flag flipped. A missing one is built as a
 * regex VALIDATE rule tied to the press of the form's default button, with an expression that
 * depends on the item type. When the result is active, a ParameterForm asks for the warning text,
 * and FinalizeRule runs only from its callback; otherwise FinalizeRule runs at once. The dto,
 * item, row and form fields carry state from AddRule to that callback, so AddRule must run first
 * and an instance handles one rule at a time.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;
using JalteTix.View;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace JalteTix.Logic.Wizards
{
    class MandatoryFieldWizard
    {
        #region static
        /// <summary>
        /// The basis columns hold the clicked form and item, plus the column when colUID is given.
        /// U_FormType and U_ItemUID hold the form and button whose press triggers the check. Only
        /// rules that are not deleted and have event type '1' match, and only the first row read
        /// counts. active is true only for U_Active "Y".
        /// </summary>
        public static bool RuleExist(String formUID, String itemUID, string colUID, int row, out String code, out bool active)
        {
            Form oForm = Form.GetFormFromUID(formUID);
            Item oItem = oForm.Items[itemUID];

            String columnCondition = !String.IsNullOrEmpty(colUID) ? String.Format("AND ISNULL([U_ColumnBasis],'') = '{0}'", colUID.Replace("'", "''")) : String.Empty;

            // The trigger item is the form's DefButton. It falls back to "9" for form type 60110
            // and to "1" for any other type, which is the same choice SetBasicDTO makes when it
            // saves ItemUID.
            String formType = oForm.DefButton;
            if (String.IsNullOrEmpty(formType))
            {

                if (oForm.Type == "60110") {
                    formType = "9";
                }
                else
                {
                    formType = "1";
                }
            }

            // For a form type starting with "-", the trigger form is matched against the type of
            // its UDFForm rather than the form's own type.
            String query = QueryUtils.FormatQuery(String.Format(@"
                SELECT [Code], ISNULL([U_Active],'') AS [Active]
                FROM [@LANVAVEL_FIELD] 
                WHERE ISNULL([U_FormTypeBasis],'') = '{0}'
                AND ISNULL([U_ItemUIDBasis],'') = '{1}'
                {2}
                AND ISNULL([U_FormType],'') = '{3}'
                AND ISNULL([U_ItemUID],'') = '{4}'
                AND ISNULL([U_EventType],'') = '1'                
                AND ISNULL([U_DeletedF],'') != 'Y'", oForm.Type.Replace("'", "''"), (oItem.UniqueID ?? String.Empty).Replace("'", "''"), columnCondition,
                ((oForm.Type.StartsWith("-") ? oForm.UDFForm.Type : oForm.Type) ?? String.Empty).Replace("'", "''")
                , formType.Replace("'", "''")));

            using (DbDataReader r = QueryUtils.ExecuteReader(query))
            {
                if (r.Read())
                {
                    code = r["Code"].ToString();
                    active = r["Active"].ToString() == "Y";

                    return true;
                }
                else
                {
                    code = String.Empty;

                    active = false;
                    return false;
                }
            }
        }
        #endregion

        #region private
        UtilityDTO dto;
        Item item;
        int row;
        Form form;

        #endregion

        #region public
        public void AddRule(String formUID, String itemUID, string colUID, int row)
        {
            try
            {
                this.form = Form.GetFormFromUID(formUID);
                this.item = this.form.Items[itemUID];
                this.row = row;

                // These item types are rejected with a message box before any lookup, and no rule
                // is saved.
                if (item.Type == Item.ItemType.ACTIVE_X || item.Type == Item.ItemType.BUTTON ||
                   item.Type == Item.ItemType.FOLDER || item.Type == Item.ItemType.STATIC || 
                   item.Type == Item.ItemType.LINKED_BUTTON
                   || item.Type == Item.ItemType.OPTION_BUTTON
                   || item.Type == Item.ItemType.PICTURE || item.Type == Item.ItemType.RECTANGLE
                   || (Int32)item.Type == 128)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "This item type is not supported to be a mandatory field"), "OK");
                
                    return;
                }

                String code = "";
                bool active;

                // An existing rule keeps its stored expression and settings; only its active state
                // is flipped.
                if (RuleExist(formUID, itemUID, colUID, row, out code, out active))
                {
                    dto = new UtilityDTO();
                    dto.Code = code;
                    dto.Load();
                    dto.IsActive = !active;
                }
                else
                {
                    dto = new UtilityDTO();
                    SetBasicDTO(dto, item, this.form.Type);

                    // Item types outside these four branches get the basic settings but no
                    // Expression.
                    if (item.Type == Item.ItemType.EditText ||  item.Type == Item.ItemType.ExtendedEditText)
                    {
                        SetTextDTO(dto);
                    }
                    else if (item.Type == Item.ItemType.CheckBox)
                    {
                        SetCheckBoxDTO(dto);
                    }
                    else if (item.Type == Item.ItemType.ComboBox)
                    {
                        SetComboBoxDTO(dto, item);
                    }
                    else if (item.Type == Item.ItemType.MATRIX)
                    {
                        this.SetMatrixDTO(dto, (Matrix)item, colUID);
                    }
                    
                }

                // Both a new rule and a re-activated existing rule ask for warning text, prefilled
                // with "This is a mandatory field". Saving then waits until the user fills the
                // form.
                if (dto.IsActive)
                {
                    List<String> parameterFields = new List<String>();
                    parameterFields.Add(LanguageManager.T("EVVILIX", "WarningText"));
                
                    ParameterForm param = ParameterForm.CreateParameterForm(parameterFields);
                    param.ParameterFilledEvent += new ParameterForm.ParameterFilledHandler(ParameterSelected);
                    param.ParameterValues[LanguageManager.T("EVVILIX", "WarningText")] = new List<String>(){ LanguageManager.T("EVVILIX", "This is a mandatory field")};
                    param.Show();
                }
                else
                {
                    this.FinalizeRule();
                }
            }
            catch(Exception ex)
            {
                // Errors are only logged. No status-bar message is shown and nothing is saved.
                ModuleUtils.Log(ex);
            }


            
        }

        private void SetBasicDTO(UtilityDTO dto, Item item, String formType)
        {
            String ruleName = String.Format("WIZARD: Mandatory field (Field:{0} Form:{1})", item.UniqueID, formType);

            dto.IsActive = true;
            dto.Creator = "Wizard";
            dto.RuleName = ruleName.Length > 254 ? ruleName.Substring(0, 254) : ruleName;
            // Of the three warning flags, only WarningBox is set.
            dto.DisplayWarning = false;
            dto.WarningBox = true;
            dto.WarningStatus = false;

            dto.FormTypeBasis = formType;
            dto.ItemUIDBasis = item.UniqueID;

            if (formType.StartsWith("-"))
            {
                dto.FormType = formType.Substring(1);
            }
            else 
            {
                dto.FormType = formType;
            }
            if (!String.IsNullOrEmpty(this.form.DefButton))
            {
                dto.ItemUID = this.form.DefButton;
            }
            else if (formType == "60110")
            {
                dto.ItemUID = "9";
            }
            else
            {
                dto.ItemUID = "1";
            }

            dto.EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED;
            dto.BeforeEvent = true;
            // This is the bitwise complement of the Find flag, so every mode bit except Find's is
            // set.
            dto.FormMode = ~ModeComponent.FormModes.Find;

            dto.ExpressionType = ExpressionType.REGEX;
            dto.Action = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
        }

        private void SetTextDTO(UtilityDTO dto)
        {
            // Requires at least one character, so an empty field fails validation.
            dto.Expression = "^.+$";
        }

        private void SetComboBoxDTO(UtilityDTO dto, Item item)
        {
            String value = ((ComboBox)item).Selected.Value;

            if (String.IsNullOrEmpty(value))
            {
                dto.Expression = "^.+$";
            }
            else
            {
                // The conditional pattern fails when the whole value equals the escaped selection
                // and matches anything else. With "A" selected, "A" fails, while "B" and an empty
                // value pass. Without a selection, the field only has to be non-empty.
                dto.Expression = "^(?(?=^" + Regex.Escape(value) + "$)|.*)$";
            }
        }

        private void SetCheckBoxDTO(UtilityDTO dto)
        {
            // Button1 is the "N" choice, so answering N forbids "N" and answering Y forbids "Y".
            // Any other value, including an empty one, still passes.
            if (MessageBox.Show(LanguageManager.T("EVVILIX", "What is the value, that's not allowed?"), LanguageManager.T("EVVILIX", "N (=NO)"), LanguageManager.T("EVVILIX", "Y (=YES)"), MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
            {
                dto.Expression = "^(?(?=^N$)|.*)$";
            }
            else
            {
                dto.Expression = "^(?(?=^Y$)|.*)$";
            }
            
        }

        
        private void SetMatrixDTO(UtilityDTO dto, Matrix m, String column)
        {
            dto.ColumnBasis = column;

            // Text-like and linked-button columns only need a non-empty value.
            if (m.Columns[column].Type == MatrixColumn.MatrixItemType.EditText ||
                m.Columns[column].Type == MatrixColumn.MatrixItemType.EditTextCustomizable ||
                m.Columns[column].Type == MatrixColumn.MatrixItemType.LINKED_BUTTON)
            {
                dto.Expression = "^.+$";
                return;
            }
            else if (m.Columns[column].Type == MatrixColumn.MatrixItemType.COMBO_BOX)
            {
                // The value at the clicked row of the combo column becomes the forbidden value. Other column
                // types leave Expression unset.
                dto.Expression = "^(?(?=^" + Regex.Escape(m.GetValue(column, this.row - 1) ?? String.Empty) + "$)|.*)$";
            }
        }

        private void FinalizeRule()
        {
            // Saving happens here for both paths. The grid is refreshed only when the optimizer
            // form is open, but the in-memory rule list is always reloaded.
            dto.Save();

            if (dto.IsActive)
            {
                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully marked as mandatory: ") + " itemUID: " + item.UniqueID + " formType: " + this.form.Type);
            }
            else
            {
                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully unmarked as mandatory: ") + " itemUID: " + item.UniqueID + " formType: " + this.form.Type);
            }

            if (JalteTix.View.OptimizerForm.oForm != null)
            {
                JalteTix.View.OptimizerForm.GetOptimizerForm().RefereshGrid();
            }

            JalteTix.View.OptimizerForm.RefreshUserRules(JalteTix.Logic.UtilityDTO.GetUtilities()); //refresh memory
        }

        private void ParameterSelected(Dictionary<string, List<String>> parameters)
        {
            // Only the first value entered for WarningText is used.
            this.dto.WarningText = parameters[LanguageManager.T("EVVILIX", "WarningText")][0];
            this.FinalizeRule();
        }
        #endregion
    }
}
