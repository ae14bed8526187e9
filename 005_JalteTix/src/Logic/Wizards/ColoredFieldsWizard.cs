/*
 * Toggles a wizard-made rule that colors one form item or one matrix column. AddRule asks
 * RuleExist for a matching rule of the form's type. An active match is switched off. Otherwise a
 * color dialog is shown, and SetDTO fills a new or reloaded rule with a generated C# script and
 * fixed event settings before it is saved. After saving, the optimizer grid and rule collections
 * are refreshed, and the color is applied to or removed from the open item at once.
 */
using System;
using System.Linq;
using SAPbouiCOM;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using JalteTix.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Messaging;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using Matrix = SwissAddonFramework.UI.Components.Matrix;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;

namespace JalteTix.Logic.Wizards
{
    public class ColoredFieldsWizard
    {
        /// <summary>
        /// Returns the handle of the window in the foreground; AddRule wraps it as the owner of the
        /// color dialog so the dialog opens over the client window.
        /// </summary>
        [DllImport("user32.dll")]
        protected static extern int GetForegroundWindow();

        /// <summary>
        /// Check if a rule exist for a given item
        /// </summary>
        public static bool RuleExist(string formUID, string itemUID, string colUID, int row, out string code, out bool active)
        {
            // Only rules of this form's type with event type '16' that are not flagged deleted are
            // read. Each one is loaded by code so its script can be inspected, and the first
            // script that passes the check below decides the result. The row argument is not used,
            // and with no match code is empty and active is false.
            var form = Form.GetFormFromUID(formUID);
            var item = form.Items[itemUID];

            // Single quotes in the form type are doubled so the value stays inside the SQL string
            // literal.
            String selectQuery = QueryUtils.FormatQuery(string.Format(@"
                SELECT [Code], 
                        ISNULL([U_Active],'') AS [Active]
                FROM [@LANVAVEL_FIELD] 
                WHERE [U_FormType] = '{0}' 
                AND ISNULL([U_EventType],'') = '16' 
                AND ISNULL([U_DeletedF],'') != 'Y'", (form.Type ?? "").Replace("'", "''")));

            using (var reader = QueryUtils.ExecuteReader(selectQuery))
            {
                var dto = new UtilityDTO();
                while (reader.Read())
                {
                    dto = new UtilityDTO();
                    dto.Code = reader["Code"].ToString();
                    dto.Load();

                    var script = dto.Expression;

                    // The searched text is built exactly like the assignment line SetDTO writes,
                    // plus the marker first line. A change to either side must be made in both, or
                    // existing rules are no longer found and a second rule gets created for the
                    // same item.
                    if(script.StartsWith("//colors important fields")
                       && script.Contains(item is Matrix
                           ? "Matrix.GetFromUID(pVal.Form, \"" + item.UniqueID + "\").Columns[\"" + colUID + "\"].BackgroundColor"
                           : "Item.GetFromUID(pVal.Form, \"" + item.UniqueID + "\").BackgroundColor"))
                    {
                        code = reader["Code"].ToString();
                        // Only the stored value "Y" counts as active; an empty or any other value
                        // reads as inactive.
                        active = reader["Active"].ToString() == "Y" ? true : false;
                        return true;
                    }
                }
            }

            code = "";
            active = false;
            return false;
        }

        /// <summary>
        /// Add expression code
        /// </summary>
        public void AddRule(string formUID, string itemUID, string colUID, int row)
        {
            try
            {
                var form = Form.GetFormFromUID(formUID);
                var item = form.Items[itemUID];

                // Multiline text fields are refused before any rule is looked up or saved.
                if (item.Type == Item.ItemType.ExtendedEditText)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Not possible for multiline textfields"), "OK");
                    return;
                }

                var code = "";
                var active = false;
                var color = new System.Drawing.Color();

                UtilityDTO dto = null;

                var exist = RuleExist(formUID, itemUID, colUID, row, out code, out active);

                // An existing active rule is only switched off and saved, so calling the wizard
                // twice toggles the coloring; color keeps its default empty value in this branch.
                if (exist && active != false)
                {
                    dto = new UtilityDTO();
                    dto.Code = code;
                    dto.Load();

                    dto.IsActive = false;
                    dto.Save();
                }
                else
                {
                    var hwin = new View.WindowWrapper((IntPtr)GetForegroundWindow());
                    var dlg = new ColorDialog();
                    dlg.FullOpen = true;

                    // A missing or inactive rule leads here. On Cancel nothing is saved and dto
                    // stays null, so the item is left untouched below.
                    if (dlg.ShowDialog(hwin) != DialogResult.Cancel)
                    {
                        color = dlg.Color;

                        dto = new UtilityDTO();

                        // An existing but inactive rule is reloaded by its code so its record is
                        // overwritten with the new color instead of a second record being added.
                        if (exist)
                        {
                            dto.Code = code;
                            dto.Load();
                        }

                        // SetDTO sets IsActive to true, so a reactivated rule comes back active
                        // with the newly picked color.
                        this.SetDTO(dto, item, form.Type, color.ToArgb(), colUID);
                        dto.Save();
                    }
                }

                // The optimizer grid is refreshed only while that form is open; the rule
                // collections are refreshed from UtilityDTO.GetUtilities in either case.
                if (View.OptimizerForm.oForm != null)
                {
                    var solForm = View.OptimizerForm.GetOptimizerForm();
                    solForm.RefereshGrid();
                }

                //Refresh collections
                View.OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());

                // The color is shown on the item right away instead of waiting for the rule to run
                // on the next form load; a deactivated rule clears it with Color.Empty.
                if (dto != null)
                {
                    if (dto.IsActive)
                    {
                        item.BackgroundColor = color;
                        StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully colored: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
                    }
                    else
                    {
                        item.BackgroundColor = System.Drawing.Color.Empty;
                        StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Item successfully uncolored: ") + " itemUID: " + item.UniqueID + " formType: " + form.Type);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is only logged, so a failure after Save leaves the saved rule in
                // place.
                ModuleUtils.Log(exc);
            }
        }
        /// <summary>
        /// Set DTO rule infos
        /// </summary>
        private void SetDTO(UtilityDTO dto, Item item, string formType, int color, string column)
        {
            // The ARGB value is written into the script as an integer literal, e.g. opaque red
            // gives ToArgb() = -65536 and the line System.Drawing.Color color =
            // System.Drawing.Color.FromArgb(-65536);.
            if (item is Matrix)
            {
                dto.Expression = "//colors important fields" + Environment.NewLine + Environment.NewLine +
                                "System.Drawing.Color color = System.Drawing.Color.FromArgb(" + color + ");" + Environment.NewLine +
                                "Matrix.GetFromUID(pVal.Form, \"" + item.UniqueID + "\").Columns[\"" + column +"\"].BackgroundColor = color;" + Environment.NewLine +
                                "return true;";
            }
            else
            {
                dto.Expression = "//colors important fields" + Environment.NewLine + Environment.NewLine +
                                "System.Drawing.Color color = System.Drawing.Color.FromArgb(" + color + ");" + Environment.NewLine +
                                "Item.GetFromUID(pVal.Form, \"" + item.UniqueID + "\").BackgroundColor = color;" + Environment.NewLine +
                                "return true;";
            }

            // The rule name is cut to 254 characters; the rule runs as C# code after the form-load
            // event in every form mode, with all warnings off.
            var name = string.Format("WIZARD: Color field (Field:{0} Form:{1})", item.UniqueID, formType);
            dto.IsActive = true;
            dto.Creator = "Wizard";
            dto.RuleName = name.Length > 254 ? name.Substring(0, 254) : name;
            dto.DisplayWarning = false;
            dto.WarningBox = false;
            dto.WarningStatus = false;
            dto.FormType = formType;
            dto.EventType = BoEventTypes.et_FORM_LOAD;
            dto.BeforeEvent = false;
            dto.FormMode = ModeComponent.FormModes.All;
            dto.ExpressionType = ExpressionType.CSCODE;
            dto.Action = JalteTix.Logic.FieldOptimizer.Action.VALIDATE;
        }
    }
}
