using System;
using System.Linq;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using JalteTix.Data;
using JalteTix.Logic;
using System.Data.Common;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    /// <summary>
    /// Wizard that moves a field below a reference item the user picks by clicking. The instance
    /// keeps the moved item's UID between AddRule and the click event.
    /// </summary>
    class MoveFieldWizard2
    {
        private string itemUID = string.Empty;

        /// <summary>
        /// Only the first non-deleted rule for this form type and item is read. Active is true only
        /// when U_Active is exactly "Y". Single quotes are doubled before being placed in the SQL.
        /// </summary>
        public static bool RuleExist(string formUID,string itemUID, out string ruleCode, out bool active)
        {
            ruleCode = string.Empty; active = false;
            var form = Form.GetFormFromUID(formUID);

            var selectQ = QueryUtils.FormatQuery(string.Format(@"
                SELECT [Code], ISNULL([U_Active],'') AS [Active]
                FROM [@COR_CUSTOM_PLACE]
                WHERE ISNULL([U_FormType],'') = '{0}'
                AND ISNULL([U_ItemUID],'') = '{1}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? string.Empty).Replace("'", "''"), (itemUID ?? string.Empty).Replace("'", "''")));
            using (DbDataReader dr = QueryUtils.ExecuteReader(selectQ))
            {
                if (dr.Read())
                {
                    ruleCode = dr["Code"].ToString();
                    active = dr["Active"].ToString() == "Y";
                }
            }
            // A matching row with an empty Code still counts as no rule.
            return !string.IsNullOrEmpty(ruleCode);
        }

        /// <summary>
        /// Handlers are registered before the message box so that the next click on any item
        /// becomes the reference item.
        /// </summary>
        public void AddRule(string formUID, string itemUID)
        {
            var form = Form.GetFormFromUID(formUID);
            var item = Item.GetFromUID(form, itemUID);

            // Register clicks on all items
            RegisterItemClickHandlers(form, item);

            MessageBox.Show(LanguageManager.T("EVVILIX", "ClickToSetRefItem"), LanguageManager.T("EVVILIX", "OK"));

            // Remove Click handlers on form close
            form.AddHandler_Close(Form.FormModes.All, (FormClose e) => { ((FormClose)e).Form.RemoveAllHandlers(); });
        }

        /// <summary>
        /// Soft delete: the row is kept and flagged, and the lookups skip flagged rows through
        /// U_DeletedF != 'Y'.
        /// </summary>
        public void DeleteRule(string formUID, string ruleCode)
        {
            var form = Form.GetFormFromUID(formUID);
            PlacementDTO dto = new PlacementDTO();
            dto.Code = ruleCode;
            dto.Load();
            dto.Deleted = true;
            dto.Save();
            RefreshRules();
            // The type is read before Close, because the screen is reopened through the menu for
            // that type so the changed rules take effect.
            var formType = form.Type;
            form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "The rule was successfully deleted"));
        }

        /// <summary>
        /// Only the listed item types get a click handler, so other item types cannot be picked as
        /// the reference.
        /// </summary>
        private void RegisterItemClickHandlers(Form form, Item item)
        {
            itemUID = item.UniqueID;
            foreach (var it in form.Items)
            {
                switch (it.Value.Type)
                { 
                    case Item.ItemType.BUTTON:
                        ((Button)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.CheckBox:
                        ((CheckBox)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.ComboBox:
                        ((ComboBox)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.ExtendedEditText:
                        ((ExtendedTextEdit)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.Grid:
                        ((Grid)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.LINKED_BUTTON:
                        ((LinkedButton)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.MATRIX:
                        ((Matrix)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.OPTION_BUTTON:
                        ((OptionButton)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.PICTURE:
                        ((PictureBox)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.STATIC:
                        ((Label)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                    case Item.ItemType.EditText:
                        ((TextEdit)it.Value).AddHandler_Click(Form.FormModes.All, ItemClicked);
                        break;
                }
            }
        }

        private void ItemClicked(Click e)
        {
            // This runs inside a UI event, so errors are logged and not rethrown.
            try
            {
                CreateDTO(e.Form, itemUID, e.ItemUID);
            }
            catch (Exception ex)
            {
                JalteTix.ModuleUtils.Log(ex);
            }
        }

        private void CreateDTO(Form form, string itemUID, string refItemUID)
        {
            var text = String.Format("WIZARD: Move field (Field:{0} Form:{1})",itemUID,form.Type);
            PlacementDTO dto = new PlacementDTO()
            {
                IsActive = true,
                Creator = "Wizard",
                RuleName = (text.Length > 254) ? text.Substring(0,254) : text,
                FormType = form.Type,
                ItemUID = itemUID,
                Invisible = false,
                Disabled = false,
                RefItem = refItemUID,
                Top = GetVerticalPosition(form.Type, refItemUID),
                From_pane = "0",
                To_pane = "0"
            };
            dto.Save();
            RefreshRules();
            var formType = form.Type;
            form.Close();
            MenuItem.GetFromUID(Constants.GetMenuIDFromFormType(formType)).Activate();
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Rule successfully created"));
        }

        /// <summary>
        /// Counts active, non-deleted rules that use the same reference item and list this form
        /// type in their comma-separated U_FormType, trimmed and compared case-insensitively. Each
        /// row counts at most once.
        /// </summary>
        private string GetVerticalPosition(string formType, string refItemUID) 
        {
            var selectQ = QueryUtils.FormatQuery(string.Format(@"
                SELECT ISNULL([U_FormType],'') AS [FormType]
                FROM [@COR_CUSTOM_PLACE]
                WHERE [U_RefItem] = '{0}' AND ISNULL([U_Active],'') = 'Y' AND ISNULL([U_DeletedF],'') != 'Y'", (refItemUID ?? string.Empty).Replace("'", "''")));
            int count = 0;
            using (var dr = SQL.ExecuteReader(selectQ))
            {
                while (dr.Read())
                {
                    var globalForms = dr["FormType"].ToString();
                    var formTypes = globalForms.Split(new char[] { ',' });
                    foreach (var item in formTypes)
                    {
                        if (item.Trim().ToUpper() == formType.ToUpper())
                        {
                            count++;
                            break;
                        }
                    }
                }
            }
            // 0 matches gives "+H", 1 gives "+H2" and 2 gives "+H3", so each new field goes below
            // the ones already placed there.
            string top = count == 0 ? "+H" : String.Format("+H{0}", (count + 1).ToString());
            return top;
        }

        /// <summary>
        /// The grid is refreshed only while the placement form is open. The cached user rules are
        /// always reloaded.
        /// </summary>
        private static void RefreshRules()
        {
            if (PlacementForm2.pForm != null)
            {
                PlacementForm2.GetObject().RefereshGrid();
            }
            PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
        }
    }
}
