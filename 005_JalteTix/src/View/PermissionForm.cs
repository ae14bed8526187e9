/*
 * Lets the user edit a fifteen-character permission code, one character per group, as a grid of
 * check boxes on a form built from an XML template and placed beside the calling customize form.
 * Only one instance exists at a time: GetForm reuses the open one, and the form's close handler
 * clears the static field. The grid is filled by a query built for MSSQL or HANA that turns each
 * '1' into Y and anything else into N. CalcValue reverses that for the first fifteen rows, and the
 * OK press passes the result with the stored code to ICustomizeForm.PermissionUpdate. A further
 * button opens another form through a menu item and walks its matrix to a row found by name.
 */
using System;
using System.Linq;
using System.Text;
using JalteTix.Logic;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;
using SAPbobsCOM;
using System.Xml;

namespace JalteTix.View
{
    class PermissionForm
    {
        private Form permissionForm;
        private Grid grid;
        private ICustomizeForm customizeForm;
        /// <summary>
        /// Passed back with the computed code so the customize form knows which entry to update.
        /// </summary>
        private string dtoCode;

        /// <summary>
        /// Single shared instance; the close handler registered in RegisterHandler sets it back to
        /// null.
        /// </summary>
        private static PermissionForm perForm;
        public static PermissionForm GetForm(ICustomizeForm customizeForm, string dtoCode, string currentPermission, string desc)
        {
            // A new form is built only when none is open; otherwise the open form is made visible
            // and the new arguments are ignored, so the caller gets the instance still editing the
            // earlier code.
            if (perForm == null || perForm.permissionForm == null)
            {
                perForm = new PermissionForm(customizeForm, dtoCode, currentPermission, desc);
            }
            else
            {
                perForm.permissionForm.Visible = true;
                StatusBar.WriteWarning("Please close the last permission form before editing a new permissin");
            }
            return perForm;

        }

        private PermissionForm(ICustomizeForm _customizeForm, string _dtoCode, string currentPermission, string desc)
        {
            try
            {
                customizeForm = _customizeForm;
                dtoCode = _dtoCode;
                // If the template cannot be loaded, no handlers or grid are set up, yet GetForm
                // still returns this instance.
                if (!ShowForm(desc)) return;

                permissionForm.Freeze(true);
                RegisterHandler();
                SetGrid(currentPermission);
                permissionForm.Freeze(false);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private bool ShowForm(string desc)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                // The template is read from Constants.XMLPATH, and its placeholders are replaced
                // as plain text after translation.
                xmlDoc.Load(Constants.XMLPATH + "Permissions.xml");
                LanguageManager.TranslateXml("EVVILIX", xmlDoc);
                xmlDoc.InnerXml = xmlDoc.InnerXml.Replace("$IMGPATH", Constants.IMGPATH);
                xmlDoc.InnerXml = xmlDoc.InnerXml.Replace("%%REPLACETOP%%", customizeForm.Top + "");
                // Places the form level with the customize form's top and 200 pixels inside its
                // right edge; e.g. Left 100 and Width 600 give 500.
                xmlDoc.InnerXml = xmlDoc.InnerXml.Replace("%%REPLACELEFT%%", (customizeForm.Left + customizeForm.Width - 200) + "");
                // Escape turns XML special characters in the description into entities, so the
                // template stays well formed.
                xmlDoc.InnerXml = xmlDoc.InnerXml.Replace("%%REPLACERULENAME%%", System.Security.SecurityElement.Escape(desc));

                permissionForm = Form.GetFormFromXML(xmlDoc.OuterXml, "RENROLOR_CUSTOM_PER" + UniqueStringGenerator.Next());
                permissionForm.Freeze(true);
                // Find mode keeps the OK handler, which is registered for Update mode only, from
                // firing until the mode becomes Update, as PermissionColumnDoubleClick sets it.
                permissionForm.Mode = Form.FormModes.Find;
                return true;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                return false;
            }
            finally
            {
                permissionForm.Freeze(false);
            }
        }

        private void RegisterHandler()
        {
            permissionForm.AddHandler_Close(Form.FormModes.All, delegate(FormClose ev)
            {
                // Clearing perForm lets the next GetForm call build a fresh form.
                permissionForm.RemoveAllHandlers();
                perForm = null;
            });
            // Pressing OK while the form is in Find mode does not write the permission, because
            // this handler covers Update mode only.
            Button.GetFromUID(permissionForm, "1").AddHandler_ItemPressed(Form.FormModes.Update, ButtonOKPressed);
            Button.GetFromUID(permissionForm, "B_Perm").AddHandler_ItemPressed(Form.FormModes.All, ButtonPermissionPressed);
            grid = Grid.GetFromUID(permissionForm, "Grid");
        }

        private void SetGrid(string permissionCode)
        {
            try
            {
                permissionForm.Freeze(true);
                string queryText = string.Empty;
                // Only MSSQL and HANA have a query; any other engine throws, and the catch reports
                // it.
                switch (SwissAddonFramework.Global.DbType)
                {
                    case SwissAddonFramework.Global.DATABASE.MSSQL:
                        queryText = Query_Permission_MSSQL(permissionCode);
                        break;
                    case SwissAddonFramework.Global.DATABASE.HANA:
                        queryText = Query_Permission_Hana(permissionCode);
                        break;
                    default:
                        throw new Exception(string.Format("Unknown database engine: {0}", SwissAddonFramework.Global.DbType.ToString()));
                }

                grid.ExecuteQuery(queryText);
                // The query's Y/N Permission column is shown as check boxes, which CalcValue reads
                // back as "Y" when ticked.
                grid.Columns["Permission"].Type = GridColumn.Types.CheckBox;
                grid.Columns["Group"].Editable = false;
                grid.Columns["RowsHeader"].Visible = false;
                grid.Columns["Permission"].Value = LanguageManager.TranslateKey("EVVILIX", "Permission");
                grid.Columns["Group"].Value = LanguageManager.TranslateKey("EVVILIX", "Group");
                grid.AutoResizeColumns();
                grid.Columns["Permission"].AddHandler_DoubleClick(Form.FormModes.All, PermissionColumnDoubleClick);
                grid.Columns["Group"].AddHandler_Click(Form.FormModes.All, GroupColumnClicked);
                // Filling the grid leaves the form in Find mode, so nothing is saved until the
                // mode changes.
                permissionForm.Mode = Form.FormModes.Find;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                MessageBox.Show("Error while setting the permissions to the form: " + ex.Message, "OK");
            }
            finally
            {
                permissionForm.Freeze(false);
            }
        }

        private void ButtonOKPressed(ItemPressed eventVal)
        {
            try
            {
                customizeForm.PermissionUpdate(dtoCode, CalcValue());
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError("Error while calculating and setting the permission value: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads grid rows 0 to 14 in order, one character each: "1" for "Y", otherwise "0"; e.g.
        /// only Group 1 and Group 3 ticked gives "101000000000000". It expects at least fifteen
        /// rows in group order.
        /// </summary>
        private string CalcValue()
        {
            string result = "";

            for (int rowInGrid = 1; rowInGrid <= 15; rowInGrid++)
            {
                result = result + ((grid.GetValue("Permission", rowInGrid - 1) == "Y") ? "1" : "0");
            }

            return result;
        }

        private void ButtonPermissionPressed(ItemPressed eventVal)
        {
            try
            {
                // The load handler is registered before the menu is activated, so it is in place
                // when a form of type "951" loads.
                Form.AddHandler_Load("951", Form.FormModes.All, PermissionFormLoad);
                MenuItem.GetFromUID("3332").Activate();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "You don't have the permission to open the sap permission form."));
            }
        }

        private void PermissionFormLoad(FormLoad eventVal)
        {
            try
            {
                // Removing the handler first makes it run for this one load only.
                Form.RemoveHandler("951", Form.FormModes.All, PermissionFormLoad);
                Button.GetFromUID(eventVal.Form, "12").Click(Item.ClickType.Single);
                int count = 15;
                Matrix theMatrix = Matrix.GetFromUID(eventVal.Form, "6");
                // Row 15 of column "1" is clicked first, and the search then reads from row 16
                // upward until a cell's text equals "zenterel customize".
                theMatrix.Columns["1"].Cells[count].Click(MatrixColumn.ClickTypes.Linked, MatrixColumn.Modifier.None);

                while (true)
                {
                    count++;
                    try
                    {
                        string val = theMatrix.GetValue("1", count);

                        if (val == "zenterel customize")
                        {
                            theMatrix.Columns["1"].Cells[count].Click(MatrixColumn.ClickTypes.Linked, MatrixColumn.Modifier.None);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                        break;
                    }

                }

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError("Error while opening SAP Permission Form: " + ex.Message);
            }
        }

        private void PermissionColumnDoubleClick(DoubleClick eventVal)
        {
            try
            {
                int row = eventVal.Row;

                // Only a double click on the column title (row -1) acts; double clicks on single
                // cells are left to the check box.
                if (row != -1) return;

                permissionForm.Freeze(true);

                // The first row decides the toggle: if it is Y every row becomes N, otherwise
                // every row becomes Y, so a mixed column turns fully on unless row 0 is already
                // ticked.
                string firstValue = grid.GetValue("Permission", 0);
                string toInsert = "";

                if (firstValue == "Y")
                {
                    toInsert = "N";
                }
                else
                {
                    toInsert = "Y";
                }

                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    grid.SetValue("Permission", i, toInsert);
                }

                // Update mode enables the OK handler registered for that mode.
                permissionForm.Mode = Form.FormModes.Update;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError("Error while handling the double click on the column 'Permission' " + ex.Message);
            }
            finally
            {
                permissionForm.Freeze(false);
            }
        }

        private void GroupColumnClicked(Click eventVal)
        {
            try
            {
                int row = eventVal.Row;
                // Header clicks are ignored; a cell click is forwarded to the Permission cell in
                // the same row, so clicking a group name acts like clicking its box.
                if (row == -1) return;

                grid.Columns["Permission"].Cells[row].Click();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError("Error while handling the double click on the column 'Permission' " + ex.Message);
            }
        }

        private static string Query_Permission_MSSQL(string permissionCode)
        {
            string result = string.Empty;
            // A null code, or one shorter than fifteen characters, yields all fifteen groups set
            // to Y; longer codes get one row per character, and CalcValue ignores rows after the
            // fifteenth.
            if (String.IsNullOrEmpty(permissionCode) || permissionCode.Length < 15)
                result = @"
                        SELECT 'Group 1' AS 'Group', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 2', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 3', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 4', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 5', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 6', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 7', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 8', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 9', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 10', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 11', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 12', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 13', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 14', 'Y' AS 'Permission' 
                            UNION ALL 
                        SELECT 'Group 15', 'Y' AS 'Permission'";
            else
            {
                result = "";
                // Builds one SELECT per character: the first names the columns, and later ones
                // follow by position through UNION ALL; e.g. "1" then "0" give Group 1 'Y' and
                // Group 2 'N'.
                for (int i = 1; i <= permissionCode.Length; i++)
                {
                    if (i == 1)
                    {
                        result = result + "SELECT 'Group " + i + "' AS 'Group'," + ((permissionCode.Substring(i - 1, 1) == "1") ? "'Y'" : "'N'") + " AS 'Permission' ";
                    }
                    else
                    {
                        result = result + " UNION ALL ";
                        result = result + "SELECT 'Group " + i + "', " + ((permissionCode.Substring(i - 1, 1) == "1") ? "'Y'" : "'N'");
                    }
                }
            }
            return result;
        }

        private static string Query_Permission_Hana(string permissionCode)
        {
            // Same default as the MSSQL query, applied here by replacing the code with fifteen 1s.
            if (String.IsNullOrEmpty(permissionCode) || permissionCode.Length < 15)
            {
                permissionCode = "111111111111111";
            }
            StringBuilder query = new StringBuilder();
            for (int i = 0; i < permissionCode.Length; i++)
            {
                if (i == 0)
                {
                    // Each row selects TOP 1 from "@COR_CUSTOM_CONF" so that a FROM clause exists;
                    // the grid gets rows only if that table holds at least one record.
                    query.AppendLine(string.Format("SELECT TOP 1 'Group 1' AS \"Group\", '{0}' AS \"Permission\" FROM \"@COR_CUSTOM_CONF\"",
                                          permissionCode[i] == '1' ? "Y" : "N"));
                }
                else
                {
                    // UNION removes duplicate rows, but every group name is distinct, so no rows
                    // are lost.
                    query.AppendLine(string.Format("UNION SELECT TOP 1 '{0}', '{1}' FROM \"@COR_CUSTOM_CONF\"",
                                          string.Format("Group {0}",(i+1).ToString()),
                                          permissionCode[i] == '1' ? "Y" : "N"));
                }
            }
            // UNION gives its rows in no set order, and CalcValue reads them by position: Group 1 to 15 in
            // turn, Group 10 after Group 9 by its longer name.
            return "SELECT * FROM (" + query + ") AS T ORDER BY LENGTH(\"Group\"), \"Group\"";
        }
    }
}
