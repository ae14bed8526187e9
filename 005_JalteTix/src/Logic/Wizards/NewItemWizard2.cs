/*
 * Lets a user create a new-item rule for a field by clicking a reference label, and deletes or
 * looks up such rules, all stored as rows of the @COR_CUSTOM_NEWITEMS table. AddRule puts a click
 * handler on every static label of the form. A click runs CreateDTO, which fills a NewItemDTO from
 * the field's data binding and the label, gets its vertical offset from GetVerticalPosition, saves
 * it and refreshes the rule views. After a save or delete the form is closed and its menu entry is
 * activated. Every query here skips rows whose U_DeletedF is 'Y'.
 */
using System;
using System.Data.Common;
using System.Linq;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

using JalteTix.Data;
using JalteTix.Logic;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    class NewItemWizard2
    {
        #region Methods
        #region public
        /// <summary>
        /// Reads the first non-deleted rule whose form type matches the form and whose U_ItemUID or
        /// U_Alias equals itemUID. Only UIDs starting with "NI_" or "U_" are queried; any other UID
        /// returns false with an empty code and inactive. The result is true whenever a Code was
        /// read, whatever the active flag is.
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, out string ruleCode, out bool active)
        {
            ruleCode = string.Empty;
            active = false;
            Form form = Form.GetFormFromUID(formUID);
            if (itemUID.StartsWith("NI_") || itemUID.StartsWith("U_"))
            {
                string sql = QueryUtils.FormatQuery(string.Format(@"
                    SELECT [Code], ISNULL([U_Active],'') AS [Active]
                    FROM [@COR_CUSTOM_NEWITEMS]
                    WHERE ISNULL([U_FormType],'') = '{0}'
                    AND (ISNULL([U_ItemUID],'') = '{1}' OR ISNULL([U_Alias],'') = '{1}')
                    AND ISNULL([U_DeletedF],'') != 'Y'", EscapeSql(form.Type), EscapeSql(itemUID)));
                using (DbDataReader rs = QueryUtils.ExecuteReader(sql))
                {
                    if (rs.Read())
                    {
                        ruleCode = rs["Code"].ToString();
                        // Only an exact "Y" counts as active; a missing value becomes '' through
                        // ISNULL and reads as inactive.
                        active = rs["Active"].ToString() == "Y";
                    }
                }
            }
            return !string.IsNullOrEmpty(ruleCode);
        }

        /// <summary>
        /// Returns before anything is saved: the rule is only created later, in the label click
        /// handler.
        /// </summary>
        public void AddRule(string formUID, string itemUID)
        {
            Form form = Form.GetFormFromUID(formUID);
            // The item is resolved on the form given by formUID before that form may be swapped
            // below, so the field and the labels can come from different forms.
            Item item = Item.GetFromUID(form, itemUID);
            // For a form whose type starts with "-", labels are taken from its UDFForm, and that
            // form's type goes into the rule.
            if (form.Type.StartsWith("-"))
            {
                form = form.UDFForm;
            }
            RegisterLabelClickHandlers(form, item);
            MessageBox.Show(LanguageManager.T("EVVILIX", "ClickToSetRefLabel"), LanguageManager.T("EVVILIX", "OK"));
            // Closing the form removes every handler on it, including the label click handlers
            // added above.
            form.AddHandler_Close(Form.FormModes.All, e =>
            {
                e.Form.RemoveAllHandlers();
                return;
            });

        }

        /// <summary>
        /// Soft delete: the loaded DTO is saved with Deleted set, which the U_DeletedF filters in
        /// this class then exclude.
        /// </summary>
        public void DeleteRule(string formUID, string ruleCode)
        {
            Form form = Form.GetFormFromUID(formUID);
            NewItemDTO newItemDTO = new NewItemDTO();
            newItemDTO.Code = ruleCode;
            newItemDTO.Load();
            newItemDTO.Deleted = true;
            newItemDTO.Save();
            RefreshRules();
            // The type is read before Close so it can still be mapped to a menu ID afterwards.
            string formType = form.Type;
            form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "The rule was successfully deleted"));
        }

        #endregion
        #region private
        /// <summary>
        /// Whichever static label is clicked becomes the reference for CreateDTO. Exceptions in the
        /// handler are logged and not rethrown, so a failed save leaves the form open.
        /// </summary>
        private void RegisterLabelClickHandlers(Form form, Item item)
        {
            foreach (var labelItem in form.Items)
            {
                if (labelItem.Value.Type == Item.ItemType.STATIC)
                {
                    Label label = (Label)form.Items[labelItem.Key];
                    label.AddHandler_Click(Form.FormModes.All, null, e =>
                    {
                        try
                        {
                            CreateDTO(form, item, Label.GetFromUID(form, e.UniqueId));
                        }
                        catch (Exception ex)
                        {
                            ModuleUtils.Log(ex);
                        }
                        return;
                    });
                }
            }
        }

        private void CreateDTO(Form form, Item item, Label refLabel)
        {
            NewItemDTO newItemDTO = new NewItemDTO();
            string ruleCode = QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_NEWITEMS");
            // Keeps the last five characters of the next table code, e.g. a code ending in 00042
            // gives ItemUID "NI_00042"; a code shorter than five characters makes Substring throw.
            ruleCode = ruleCode.Substring(ruleCode.Length - 5, 5);
            newItemDTO.IsActive = true;
            newItemDTO.Creator = "Wizard";
            newItemDTO.ItemUID = "NI_" + ruleCode;
            newItemDTO.FormType = form.Type;
            newItemDTO.AffectsFormMode = true;
            string ruleName = string.Format("WIZARD: New Item (Field:{0} Form:{1})", item.UniqueID, newItemDTO.FormType);
            newItemDTO.RuleName = (ruleName.Length > 254) ? ruleName.Substring(0, 254) : ruleName;
            // Only edit text, combo box and extended edit text fields set Source, Alias and
            // ItemType from their data binding; other item types are saved without them.
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    TextEdit textEdit = (TextEdit)item;
                    newItemDTO.Source = textEdit.DataBind.TableName;
                    newItemDTO.Alias = textEdit.DataBind.Alias;
                    newItemDTO.Description = GetUDFDescription(textEdit.DataBind.TableName, textEdit.DataBind.Alias);
                    newItemDTO.ItemType = JalteTix.Logic.NewItem.ItemType.TEXTEDIT;
                    break;
                case Item.ItemType.ComboBox:
                    ComboBox comboBox = (ComboBox)item;
                    newItemDTO.Source = comboBox.DataBind.TableName;
                    newItemDTO.Alias = comboBox.DataBind.Alias;
                    newItemDTO.Description = GetUDFDescription(comboBox.DataBind.TableName, comboBox.DataBind.Alias);
                    newItemDTO.ItemType = JalteTix.Logic.NewItem.ItemType.COMBOBOX;
                    break;
                case Item.ItemType.ExtendedEditText:
                    ExtendedTextEdit extTextEdit = (ExtendedTextEdit)item;
                    newItemDTO.Source = extTextEdit.DataBind.TableName;
                    newItemDTO.Alias = extTextEdit.DataBind.Alias;
                    newItemDTO.Description = GetUDFDescription(extTextEdit.DataBind.TableName, extTextEdit.DataBind.Alias);
                    newItemDTO.ItemType = JalteTix.Logic.NewItem.ItemType.EXTENDEDTEXT;
                    break;
            }
            // Used when no user-defined field description was found or the item type was not
            // handled above.
            if (string.IsNullOrEmpty(newItemDTO.Description))
            {
                newItemDTO.Description = item.Description;
            }
            string refItemUID = refLabel.UniqueID;
            // GetVerticalPosition may replace refItemUID with a parent reference, so RefItem takes
            // the updated value and not necessarily the clicked label.
            newItemDTO.Top = GetVerticalPosition(form.Type, ref refItemUID);
            newItemDTO.RefItem = refItemUID;
            newItemDTO.From_pane = refLabel.FromPane.ToString();
            newItemDTO.To_pane = refLabel.ToPane.ToString();
            newItemDTO.Save();
            RefreshRules();
            string formType = form.Type;
            form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Rule successfully created"));
        }

        /// <summary>
        /// Returns an empty string when no CUFD row matches. The alias must not be null, because
        /// ToUpper is called on it.
        /// </summary>
        private string GetUDFDescription(string tableName, string alias)
        {
            // A leading "U_" in any case is stripped, because AliasID is compared with the bare
            // name: "U_Color" becomes "Color".
            if (alias.ToUpper().StartsWith("U_"))
            {
                alias = alias.Substring(2);
            }

            string sql = QueryUtils.FormatQuery(string.Format(@"
                SELECT ISNULL([Descr],'') AS [Descr]
                FROM [CUFD]
                WHERE [TableID] = '{0}' AND [AliasID] = '{1}'", EscapeSql(tableName), EscapeSql(alias)));

            string description = string.Empty;
            using (DbDataReader rs = SwissAddonFramework.Utils.SQL.ExecuteReader(sql))
            {
                if (rs.Read())
                {
                    description = rs["Descr"].ToString();
                }
            }
            return description;
        }

        private string GetVerticalPosition(string formType, ref string refItemUID)
        {
            int countRules = 0;
            // A label such as "NI_00042L" is matched to rule "NI_00042" by dropping the trailing
            // "L". The new rule then uses that rule's RefItem as its reference, and active rules
            // on that reference are counted without a form type filter. If no rule is found, the
            // count stays 0 and refItemUID is unchanged.
            if (refItemUID.StartsWith("NI_") && refItemUID.EndsWith("L"))
            {
                string sqlGetParent = QueryUtils.FormatQuery(string.Format(@"SELECT TOP 1 [U_RefItem] FROM [@COR_CUSTOM_NEWITEMS] WHERE [U_ItemUID] = '{0}' AND ISNULL([U_Active],'') = 'Y' AND ISNULL([U_DeletedF],'') != 'Y'", EscapeSql(refItemUID.Substring(0, refItemUID.Length - 1))));
                object parent = SwissAddonFramework.Utils.SQL.ExecuteScalar(sqlGetParent);
                if (parent != null)
                {
                    refItemUID = (string)parent;
                    string sqlCountRules = QueryUtils.FormatQuery(string.Format(@"SELECT COUNT(*) FROM [@COR_CUSTOM_NEWITEMS] WHERE ISNULL([U_RefItem],'') = '{0}' AND ISNULL([U_Active],'') = 'Y' AND ISNULL([U_DeletedF],'') != 'Y'", EscapeSql(refItemUID)));
                    object objCountRules = SwissAddonFramework.Utils.SQL.ExecuteScalar(sqlCountRules);
                    countRules = Convert.ToInt32(objCountRules);
                }
            } 
            else
            {
                // For any other label, a rule counts only when its comma-separated U_FormType list
                // contains this form type, trimmed and compared without case, so "139, 140"
                // matches "140". The break counts each rule once.
                string sql = QueryUtils.FormatQuery(string.Format(@"
                SELECT ISNULL([U_FormType],'') AS [FormType]
                FROM [@COR_CUSTOM_NEWITEMS]
                WHERE [U_RefItem] = '{0}' AND ISNULL([U_Active],'') = 'Y' AND ISNULL([U_DeletedF],'') != 'Y'", EscapeSql(refItemUID)));

                using (DbDataReader rs = SwissAddonFramework.Utils.SQL.ExecuteReader(sql))
                {
                    while (rs.Read())
                    {
                        string ruleFormType = rs["FormType"].ToString();
                        var formTypes = ruleFormType.Split(',');
                        foreach (var ft in formTypes)
                        {
                            if (ft.Trim().ToUpper() == formType.ToUpper())
                            {
                                countRules++;
                                break;
                            }
                        }
                    }
                }
            }
            // Zero rules gives "+H"; otherwise the count plus one is appended, so two existing
            // rules give "+H3".
            string ret = countRules == 0 ? "+H" : string.Format("+H{0}", (countRules + 1).ToString());
            return ret;
        }

        /// <summary>
        /// The grid is refreshed only when the form instance exists; the full rule list is always
        /// passed to RefreshUserRules.
        /// </summary>
        private static void RefreshRules()
        {
            if (JalteTix.View.NewItemForm2.niForm != null)
            {
                JalteTix.View.NewItemForm2.GetForm().RefereshGrid();
            }
            JalteTix.View.NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
        }

        /// <summary>
        /// Doubles single quotes for the quoted SQL literals above, so "a'b" becomes "a''b"; null
        /// is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #endregion
    }
}
