/*
 * Toggles a hide rule for one form item in the custom placement table, applies it to the open
 * form, and lists the items that active hide rules cover. A hide rule is a row whose from and to
 * pane are both "42". Rows are found by form type and item UID, and rows flagged deleted are
 * ignored. AddRule refuses items with a set mandatory flag, then flips the item's rule or creates
 * an active one. It does the same for linked buttons pointing at the item and, if the user agrees,
 * for its label, then sets visibility and refreshes the placement grid and cache.
 */
using System;
using System.Collections.Generic;
using JalteTix.Data;
using SwissAddonFramework.DI;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using System.Data.Common;
using JalteTix.View;
using System.Xml;

namespace JalteTix.Logic.Wizards
{
    public class InvisibleFieldWizard
    {
        /// <summary>
        /// Finds the first non-deleted hide rule for the form's type and this item UID. Single
        /// quotes in the values are doubled so they stay inside the SQL literals, and ISNULL lets
        /// empty columns compare as ''. On a match, code is the row's Code and active is true only
        /// when U_Active is exactly "Y". With no match, both outputs are reset and false is
        /// returned.
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, string colUID, int row, out string code, out bool active)
        {
            Form                    f   = Form.GetFormFromUID(formUID);
            Item                    i   = f.Items[itemUID];
            string                  q   = QueryUtils.FormatQuery(string.Format(@"
                SELECT [Code], ISNULL([U_Active],'') AS [Active] 
                FROM [@COR_CUSTOM_PLACE] 
                WHERE ISNULL([U_FormType],'') = '{0}'
                AND ISNULL([U_ItemUID],'') = '{1}'
                AND ISNULL([U_From_pane],'') = '42'
                AND ISNULL([U_To_pane],'') = '42'
                AND ISNULL([U_DeletedF],'') !='Y'", (f.Type ?? string.Empty).Replace("'", "''"), (i.UniqueID ?? string.Empty).Replace("'", "''")));
            using (DbDataReader     dr  = QueryUtils.ExecuteReader(q))
            {
                if (dr.Read())
                {
                    code = dr["Code"].ToString();
                    active = dr["Active"].ToString() == "Y" ? true : false ;
                    return true;
                }
            }
            active = false;
            code = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns one "uid - text - type" string per active, non-deleted hide rule of the form's
        /// type, in reader order. The middle part depends on the item type: the caption for labels
        /// and folders, the data-bind alias for edit texts and combo boxes, and the item
        /// description otherwise. For example, a label "4" captioned Name gives "4 - Name -
        /// STATIC".
        /// </summary>
        public static List<string> InvisibleItems(string formUID)
        {
            Form                    f   = Form.GetFormFromUID(formUID);
            List<string>            items = new List<string>();
            string                  q   = QueryUtils.FormatQuery(string.Format(@"
                SELECT ISNULL([U_ItemUID],'') AS [ItemUID]
                FROM [@COR_CUSTOM_PLACE] 
                WHERE ISNULL([U_FormType],'') = '{0}'                
                AND ISNULL([U_From_pane],'') = '42'
                AND ISNULL([U_To_pane],'') = '42'
                AND ISNULL([U_Active],'') = 'Y'
                AND ISNULL([U_DeletedF],'') !='Y'", (f.Type ?? string.Empty).Replace("'", "''")));
            using (DbDataReader     dr  = QueryUtils.ExecuteReader(q))
            {
                while (dr.Read())
                {
                    string              uid = dr["ItemUID"].ToString();
                    // Each stored UID is looked up on the open form to read its type and caption,
                    // so the list reflects the live items rather than only the table.
                    Item                item= Item.GetFromUID(f, uid);

                    string              itemDescription = string.Empty;
                    switch (item.Type)
                    {
                        case Item.ItemType.STATIC:
                            itemDescription = uid + " - " + ((Label)item).Value + " - " + item.Type;
                            break;
                        case Item.ItemType.EditText:
                            itemDescription = uid + " - " + GetDataBindAlias(item, ((TextEdit)item).DataBind) + " - " + item.Type;
                            break;
                        case Item.ItemType.ComboBox:
                            itemDescription = uid + " - " + GetDataBindAlias(item, ((ComboBox)item).DataBind) + " - " + item.Type;
                            break;
                        case Item.ItemType.FOLDER:
                            itemDescription = uid + " - " + ((Folder)item).Value + " - " + item.Type;
                            break;
                        default:
                            itemDescription = uid + " - " + item.Description + " - " + item.Type;
                            break;
                    }

                    items.Add(itemDescription);
                }
            }
            return items;
        }

        /// <summary>
        /// Reads the alias of the item's data binding. If reading it throws, the exception is
        /// logged and the item description is returned instead, so one unbound field does not stop
        /// InvisibleItems from listing the rest.
        /// </summary>
        private static string GetDataBindAlias(Item item, DataBind dataBind)
        {
            try
            {          
                return dataBind.Alias;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                return item.Description;
            }            
        }

        /// <summary>
        /// Toggles the hide rule for itemUID, and an empty itemUID does nothing. invisible carries
        /// the current Active flag of the item's rule through the method. When it is false (no
        /// rule, or an inactive one), the rule ends active and the item hidden. When it is true (an
        /// active rule), the rule ends inactive and the item shown. Any exception is logged, and
        /// the form is unfrozen in finally.
        /// </summary>
        public void AddRule(string formUID, string itemUID, string colUID, int row)
        {
            Form                    form = Form.GetFormFromUID(formUID);
            try
            {              
                if (string.IsNullOrEmpty(itemUID))
                    return;
                Item item       = form.Items[itemUID];
                string f = "";
                bool invisible;
                // If a mandatory rule exists for the item and its flag is set, the user is told
                // and nothing changes. Otherwise f and invisible are overwritten by the hide-rule
                // lookup below.
                if (MandatoryFieldWizard.RuleExist(formUID, itemUID, colUID, row, out f, out invisible))
                {
                    if (invisible)
                    {
                        MessageBox.Show(LanguageManager.T("EVVILIX", "You cannot make the field invisible because it's mandatory!"), "OK");
                        return;
                    }
                }

                PlacementDTO            dto;
                // An existing rule is reloaded by code and only its panes and Active flag change,
                // so its name and creator stay. Without one, SetDTO builds a new active rule.
                if (RuleExist(formUID, itemUID, colUID, row, out f, out invisible))
                {
                    dto                 = new PlacementDTO();
                    dto.Code            = f;
                    dto.Load();
                    dto.From_pane       = "42";
                    dto.To_pane         = "42";
                    dto.IsActive        = !invisible;
                    dto.Save();
                }
                //add new
                else                
                {
                    dto                 = new PlacementDTO();
                    SetDTO(dto, item, form.Type);
                    dto.Save();
                }

                PlacementDTO placement;
                bool linkedInvisible;
                //set linked items as well
                foreach(Item linkedItem in form.Items.Values)
                {
                    // Each linked button is toggled from its own stored state. Each lookup
                    // overwrites f and linkedInvisible; invisible keeps the item's state.
                    if (linkedItem.Type == Item.ItemType.LINKED_BUTTON && linkedItem.LinkTo == item.UniqueID)
                    {
                        placement           = null;
                        if (RuleExist(formUID, linkedItem.UniqueID, colUID, row, out f, out linkedInvisible))
                        {
                            placement       = new PlacementDTO();
                            placement.Code  = f;
                            placement.Load();
                            placement.From_pane = "42";
                            placement.To_pane = "42";
                            placement.IsActive = !linkedInvisible;
                            placement.Save();
                        }
                        //add new
                        else                
                        { 
                            placement       = new PlacementDTO();
                            SetDTO(placement, linkedItem, form.Type);
                            placement.Save();
                        }
                    }
                }

                // Input fields get the label prompt and the focus handling below; every other item
                // type only has its visibility set.
                if (item.Type == Item.ItemType.ExtendedEditText ||
                    item.Type == Item.ItemType.EditText ||
                    item.Type == Item.ItemType.ComboBox)
                {
                    // The label prompt appears only when the item is being hidden; unhiding leaves
                    // the label and its rule untouched.
                    if (!invisible)
                    {//ask if user wnats to hide the label as well
                        if (MessageBox.Show(LanguageManager.T("EVVILIX", "Do you want to make the label invisible as well?"),
                            LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                        {
                            XmlDocument     xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(form.GetAsXML());
                            // The label is the first item in the form's XML whose linkto attribute
                            // equals this item's UID. If there is none, labels are left alone.
                            XmlNode         xlabel = xmlDoc.SelectSingleNode("Application/forms/action/form/items/action/item[@linkto='" + item.UniqueID + "']");
                            if (xlabel != null)
                            {
                                string      labelUid = xlabel.Attributes["uid"].Value;

                                // Only the label's hide rule is reused; another placement rule
                                // for the label stays as it is.
                                string qq   = QueryUtils.FormatQuery(string.Format(@"SELECT [Code] FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_FormType],'') = '{0}' AND ISNULL([U_ItemUID],'') = '{1}' AND ISNULL([U_From_pane],'') = '42' AND ISNULL([U_To_pane],'') = '42' AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? string.Empty).Replace("'", "''"), (labelUid ?? string.Empty).Replace("'", "''")));
                                using (DbDataReader dr = QueryUtils.ExecuteReader(qq))
                                {
                                    if (dr.Read())
                                    {
                                        placement                   = new PlacementDTO();
                                        placement.Code              = dr["Code"].ToString();
                                        placement.Load();
                                        placement.From_pane         = "42";
                                        placement.To_pane           = "42";
                                        // In this branch invisible is false, so a found label rule
                                        // is made active, matching the item's new rule.
                                        placement.IsActive          = !invisible;
                                        placement.Save();
                                    }
                                    else
                                    {
                                        placement                   = new PlacementDTO();
                                        SetDTO(placement, Item.GetFromUID(form, labelUid), form.Type);
                                        placement.Save();
                                    }
                                }
                                Label lab                       = Label.GetFromUID(form, labelUid);
                                // invisible holds the Active flag read by the item's lookup. A
                                // rule that was active is now off, so true means "show".
                                lab.Visible                     = invisible;
                            }
                        }
                    }
                    // Screen updates are held while focus and visibility change; the finally block
                    // unfreezes the form.
                    form.Freeze(true);
                    TextEdit            hiddenTxt;
                    try
                    {
                        // A helper edit text with this UID is reused if present. If the lookup
                        // throws, the helper is created off-screen at -20,-20 and added to the
                        // form.
                        hiddenTxt       = TextEdit.GetFromUID(form, "RENROLOR_CUS_IN");
                    }
                    catch
                    {
                        hiddenTxt       = TextEdit.CreateNew("RENROLOR_CUS_IN");
                        hiddenTxt.Left  = -20;
                        hiddenTxt.Top   = -20;
                        form.AddItem(hiddenTxt);
                        form.Update();
                    }

                    if(!form.Selected)
                        form.Select();
                    // Focus goes to the helper field before Visible changes, so the item being
                    // hidden or shown is not the active item. Afterwards the helper is made
                    // inactive.
                    form.ActiveItem     = "RENROLOR_CUS_IN";                   

                    try
                    {
                        // A failure to change visibility is only logged, so the saved rule, the
                        // status message and the refresh still go ahead.
                        item.Visible    = invisible;
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                    }

                    hiddenTxt.Active    = false;  
                }
                else
                {
                    if(!form.Selected)
                        form.Select();
                    try
                    {
                        item.Visible    = invisible;
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                    }
                }
                // dto.IsActive is the rule's new state: true after creating or reactivating the
                // rule, false after switching it off.
                if(dto.IsActive)
                    StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully marked as invisible: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
                else
                    StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully unmarked as invisible: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type); 
                // The placement grid is refreshed only when that form exists, but the cached rules
                // are reloaded from all placements either way.
                if (PlacementForm2.pForm != null)
                {
                   PlacementForm2.GetObject().RefereshGrid();
                }
                //manually reset the cache table
                PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Fills a new rule as an active hide rule for the item. The name is cut to 254 characters,
        /// so a 300-character name keeps only its first 254. LastModified is today's date in the
        /// current culture's short format.
        /// </summary>
        private void SetDTO(PlacementDTO dto, Item item, string formType)
        {
            string ruleName         = string.Format("WIZARD: Hide field (Field:{0} Form:{1})", item.UniqueID, formType);

            dto.IsActive            = true;
            dto.LastModified        = System.DateTime.Today.ToShortDateString();
            dto.Creator             = "Wizard";
            dto.RuleName            = ruleName.Length > 254 ? ruleName.Substring(0, 254) : ruleName;
            dto.FormType            = formType;
            dto.ItemUID             = item.UniqueID;
            dto.From_pane           = "42";
            dto.To_pane             = "42";
        }
    }
}
