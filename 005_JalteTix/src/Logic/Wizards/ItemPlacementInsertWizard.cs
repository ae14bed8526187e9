/*
 * Toggles a field-placement rule for one item on one form, stored in the @COR_CUSTOM_PLACE table.
 * AddRule asks RuleExist whether a matching rule that is not deleted already exists. If one does,
 * it is loaded and its active state is flipped. Otherwise a new active rule is built from the
 * item's current layout. After saving, it reports on the status bar and reloads both the placement
 * grid and the in-memory rule list, so the change takes effect.
 */
using System;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using JalteTix.Data;
using System.Data.Common;
namespace JalteTix.Logic.Wizards
{
    class ItemPlacementInsertWizard
    {
        #region static
        /// <summary>
        /// Looks up a rule by the form's type and the item's UniqueID, doubling single quotes
        /// before they go into the SQL text. Only the first row read counts. active is true only
        /// when U_Active is exactly "Y". With no match, code is empty and active is false.
        /// </summary>
        public static bool RuleExist(String formUID, String itemUID, out String code, out bool active)
        {
            SwissAddonFramework.UI.Components.Form form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(formUID);
            SwissAddonFramework.UI.Components.Item item = SwissAddonFramework.UI.Components.Item.GetFromUID(form, itemUID);

            String query = QueryUtils.FormatQuery(String.Format(@"
                SELECT [Code], ISNULL([U_Active],'') AS [Active] 
                FROM [@COR_CUSTOM_PLACE] 
                WHERE ISNULL([U_FormType],'') = '{0}' 
                AND ISNULL([U_ItemUID],'') = '{1}' 
                AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? String.Empty).Replace("'", "''"), (item.UniqueID ?? String.Empty).Replace("'", "''")));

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
        public void AddRule(String formUID, String itemUID)
        {
            try
            {
                SwissAddonFramework.UI.Components.Form form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(formUID);
                SwissAddonFramework.UI.Components.Item item = SwissAddonFramework.UI.Components.Item.GetFromUID(form, itemUID);

                PlacementDTO dto;
                String code = "";
                bool active;

                // An existing rule is toggled rather than duplicated, so calling this twice on the
                // same item switches the rule on and then off again.
                if (RuleExist(formUID, itemUID, out code, out active))
                {
                    dto = new PlacementDTO();
                    dto.Code = code;
                    dto.Load();
                    // Pane limits are cleared every time an existing rule is toggled, whichever
                    // way it goes.
                    dto.From_pane = "";
                    dto.To_pane = "";
                    dto.IsActive = !active;
                    dto.Save();
                }
                else
                {
                    dto = new PlacementDTO();
                    // New rules start active, so the first call for an item always reports an
                    // insertion.
                    SetDTO(dto, item, form.Type);
                    dto.Save();
                }

                if (dto.IsActive)
                {
                    StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Item inserted successfully: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
                }
                else
                {
                    StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Item removed successfully: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
                }

                View.PlacementForm2.GetObject().RefereshGrid();
                View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements()); //refresh memory
            }
            catch (Exception ex)
            {
                // Any failure, including a form or item that cannot be found, is logged and shown
                // as a status-bar error; nothing is rethrown.
                ModuleUtils.Log(ex);
                StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Unexpected Error happened in the ") 
                    + " ItemplacementDoubleClickWizard: " + ex.Message);
               
            }

            
        }

        private void SetDTO(PlacementDTO dto, SwissAddonFramework.UI.Components.Item item, String formType)
        {
            // RuleName is cut to 254 characters, so a long item UID or form type still produces a
            // storable name.
            String ruleName = String.Format("WIZARD: Move field (Field:{0} Form:{1})", item.UniqueID, formType);

            dto.IsActive = true;
            dto.Creator = "Wizard";
            dto.RuleName = ruleName.Length > 254 ? ruleName.Substring(0, 254) : ruleName;

            dto.FormType = formType;
            dto.ItemUID = item.UniqueID;

            // Geometry, panes, visibility and enabled state are copied as they are when the wizard
            // runs. Invisible and Disabled are the negations of Visible and Enabled.
            dto.Left = item.Left.ToString();
            dto.Top = item.Top.ToString();
            dto.Width = item.Width.ToString();
            dto.Height = item.Height.ToString();

            dto.From_pane = item.FromPane.ToString();
            dto.To_pane = item.ToPane.ToString();

            dto.Invisible = !item.Visible;
            dto.Disabled = !item.Enabled;
        }
    }
}
