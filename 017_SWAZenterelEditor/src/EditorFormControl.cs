/*
 * Adds a "zenterel" editor to the SAP Business One client: a context-menu entry on text fields,
 * matrix cells and grid cells, and a button on forms of type 65088, each of which opens an
 * EditorForm on the chosen field. The constructor hooks the framework's global right-click, menu
 * and form-data events. During a right-click, the code works out the target control and its
 * maximum text length and stores both in fields. The later menu click hands those stored values to
 * the EditorForm, so the two events must arrive in that order. Menu entries are offered only when
 * a permission query for the current user returns a row, and a GridContainer stands in as the
 * target when the click was on a grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;

using Button = SwissAddonFramework.UI.Components.Button;
using Item = SwissAddonFramework.UI.Components.Item;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;
using Menu = SwissAddonFramework.UI.Components.Menu;
using Grid = SwissAddonFramework.UI.Components.Grid;
using GridColumn = SwissAddonFramework.UI.Components.GridColumn;
using Matrix = SwissAddonFramework.UI.Components.Matrix;
using Form = SwissAddonFramework.UI.Components.Form;

namespace SWA_ZenterelEditor
{
    public class EditorFormControl
    {
        static EditorFormControl()
        {
        }

        /// <summary>
        /// Set once in the constructor and used by GetFieldSize to look up forms by UID.
        /// </summary>
        private SAPbouiCOM.Application application;
        /// <summary>
        /// Target of the next editor: a matrix cell's Specific object, a TextEdit or a
        /// GridContainer, set by AddContextMenu or the button click and read when a menu entry is
        /// chosen.
        /// </summary>
        private object currentControl;
        /// <summary>
        /// Maximum text length passed to EditorForm; a result of 0 from the size helpers means the
        /// field type is not supported, and no menu is offered.
        /// </summary>
        private int fieldSize;
        /// <summary>
        /// Both menu items are created once, then added to and removed from the context menu on
        /// each right-click.
        /// </summary>
        private SwissAddonFramework.UI.Components.MenuItem editorMenu;
        private SwissAddonFramework.UI.Components.MenuItem editorMenuS;

        /// <summary>
        /// Set when a form of type 60071 adds or updates data; nothing in this class resets it.
        /// </summary>
        public static bool PredefinedTextRefresh = false;

        /// <summary>
        /// Both rights are read once at construction, so permission changes take effect only for a
        /// new instance.
        /// </summary>
        public bool hasEditorRight = false;
        public bool hasTextfieldRight = false;

        public EditorFormControl()
        {
            this.application = B1Connector.GetB1Connector().Application;

            // Each instance adds its own handlers, so a second instance would run every handler
            // twice.
            Global.RightClickEvent += new Global.RightClickHandler(Global_RightClickEvent);
            Global.MenuEvent += new Global.MenuEventHandler(Global_MenuEvent);
            Global.FormDataEvent += new Global.FormDataEventHandler(Global_FormDataEvent);

            // Both menu UIDs share the prefix "SWAEDT0" that Global_MenuEvent matches on.
            editorMenu = MenuItem.CreateNew("SWAEDT01");
            editorMenu.Value = "zenterel Editor";
            editorMenuS = MenuItem.CreateNew("SWAEDT02");
            editorMenuS.Value = LanguageManager.T("TALLANIX", "zenterel Textfield");

            // Every form of type "65088" gets the editor button when it loads.
            SwissAddonFramework.UI.Components.Form.AddHandler_Load("65088", SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, new SwissAddonFramework.UI.EventHandling.ItemEvents.FormLoadEventHandler(this.SAPEditorFormLoad));

            this.hasEditorRight = CheckUserRight("TALLANIX_EDITOR");
            this.hasTextfieldRight = CheckUserRight("TALLANIX_TEXTFIELD");
        }

        /// <summary>
        /// Returns true when the query yields any row: either the user holds the given permission
        /// with value 'F', or the user is marked as superuser. Single quotes in both values are
        /// doubled before they go into the SQL literals.
        /// </summary>
        private bool CheckUserRight(string permId)
        {
            String userName = ((SAPbobsCOM.Company)B1Connector.GetB1Connector().Company).UserName;

            String query = @"SELECT T1.[PermId]  FROM [OUSR] T0 LEFT OUTER JOIN [USR3] T1 ON T0.[INTERNAL_K] = T1.[UserLink] WHERE T0.[USER_CODE] = '" + (userName ?? "").Replace("'", "''") + @"' "
                + @" AND ((T1.[PermId] = '" + (permId ?? "").Replace("'", "''") + @"' AND T1.[Permission] = 'F') " + @" OR T0.[SUPERUSER]='Y') ";
            bool ret = false;
            // Only HasRows is read, and the using block disposes the reader.
            using (var rdr = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
            {
                ret = rdr.HasRows;
            }
            return ret;
        }



        /// <summary>
        /// Adds a translated "ExtendedEditor" button beside item "2" and a hidden text field
        /// holding LayoutHelper.LD.FormUID, which the click handler later uses to find the parent
        /// form.
        /// </summary>
        private void SAPEditorFormLoad(FormLoad e)
        {
            Button cmd = Button.CreateNew("SWALDSAPED");
            TextEdit txtFlags = TextEdit.CreateNew("SWALDSAPET");
            txtFlags.Visible = false;
            txtFlags.Value = LayoutHelper.LD.FormUID;

            cmd.Value = LanguageManager.T("TALLANIX", "ExtendedEditor");
            Item rtfItem = cmd;
            Item report = e.Form.Items["2"];
            // If item "2" has Left 100 and Width 65, the button starts at 170, with item 2's top
            // and height and a fixed width of 120.
            rtfItem.Left = report.Left + report.Width + 5;
            rtfItem.Top = report.Top;
            rtfItem.Height = report.Height;
            rtfItem.Width = 120;
            e.Form.AddItem(rtfItem);
            e.Form.AddItem(txtFlags);
            e.Form.Update();

            // The click handler is attached only if item "1" was enabled at load time; otherwise
            // the button does nothing.
            if (e.Form.Items["1"].Enabled)
            {
                cmd.AddHandler_Click(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, new SwissAddonFramework.UI.EventHandling.ItemEvents.ClickEventHandler(this.SAPEditorFormClicked));
            }
        }

        /// <summary>
        /// Ignores the last right-click: it always uses size 64000 and item "5" as the target, with
        /// the form named in the hidden field as parent.
        /// </summary>
        private void SAPEditorFormClicked(Click e)
        {
            fieldSize = 64000;
            currentControl = e.Form.Items["5"];

            SAPbouiCOM.Form parentForm = ((SAPbouiCOM.Application)(B1Connector.GetB1Connector().Application)).Forms.Item(TextEdit.GetFromUID(e.Form, "SWALDSAPET").Value);
            EditorForm frm = new EditorForm(fieldSize, currentControl, parentForm, true, "", "");
            frm.LoadToSap();
            // Cancels the client's default handling of this click.
            e.ExecuteSAPAction = false;
        }

        private void Global_FormDataEvent(ref SAPbouiCOM.BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent)
        {
            // Only add and update events on form type 60071 raise the flag.
            if (businessObjectInfo.FormTypeEx == "60071")
                if (businessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_UPDATE || businessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_ADD)
                {
                    PredefinedTextRefresh = true;
                }
        }

        private void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            // Only the before-action pass of this add-on's menu UIDs is handled; all other menus
            // pass through unchanged.
            if ((pVal.BeforeAction == true) && (pVal.MenuUID.StartsWith("SWAEDT0")))
            {
                // flag is true for SWAEDT01; each entry needs its own right, and the same flag
                // tells EditorForm which mode was chosen.
                bool flag = (pVal.MenuUID == "SWAEDT01");
                if ((flag && hasEditorRight) || (!flag && hasTextfieldRight))
                {
                    // fieldSize and currentControl still hold what the last right-click stored,
                    // and the active form serves as parent.
                    EditorForm frm = new EditorForm(fieldSize, currentControl, ((SAPbouiCOM.Application)(B1Connector.GetB1Connector().Application)).Forms.ActiveForm, (pVal.MenuUID == "SWAEDT01"), "", "");
                    frm.LoadToSap();
                    // Stops further processing of this menu click once the editor is open.
                    bubbleEvent = false;
                }
            }
        }

        /// <summary>
        /// Returns true when the clicked item can be edited, and as a side effect sets
        /// currentControl and fieldSize.
        /// </summary>
        private bool AddContextMenu(string formUID, string itemUID, string columnUID, int row)
        {
            bool shown = false;
            Form uiForm = SwissAddonFramework.UI.Components.Form.GetFormFromUID(formUID);

            // A right-click outside any item arrives with an empty item UID.
            if (itemUID == "")
                return false;

            var item = uiForm.Items[itemUID];

            Item.ItemType type = item.Type;
            switch (type)
            {
                case Item.ItemType.MATRIX:
                    var matrixColumn = ((Matrix)item).Columns[columnUID];
                    // Only edit-text columns qualify; for other column types shown stays false.
                    if (((matrixColumn.Type == MatrixColumn.MatrixItemType.EditText) || (matrixColumn.Type == MatrixColumn.MatrixItemType.EditTextCustomizable)))
                    {
                        // Unbound columns get a fixed size of 250.
                        if (matrixColumn.DataBind.DataBound)
                        {
                            string columnTable = matrixColumn.DataBind.TableName;
                            string columnAlias = matrixColumn.DataBind.Alias;
                            // With a table name, the size comes from the form's DB data source;
                            // without one, the column is read as a user data source and its Length
                            // is used.
                            if (!string.IsNullOrEmpty(columnTable))
                            {
                                if (uiForm.SystemDataSources.ContainsKey(columnTable))
                                    fieldSize = GetFieldSize(matrixColumn.DataBind.TableName, matrixColumn.DataBind.Alias, uiForm.UniqueID);
                                else
                                    fieldSize = GetFieldSize(columnTable, columnAlias, uiForm.UniqueID);
                            }
                            else
                                fieldSize = uiForm.UserDataSources[columnAlias].Length;
                        }
                        else
                            fieldSize = 250;

                        if (fieldSize != 0)
                        {
                            // The cell is taken at index row - 1, so a click on row 3 targets
                            // Cells[2].
                            this.currentControl = (matrixColumn.Cells[row - 1].Specific);
                            shown = true;
                        }
                    }
                    break;
                case Item.ItemType.Grid:
                    var g = (Grid)item;
                    var column1 = g.Columns[columnUID];
                    if (column1.Type == GridColumn.Types.EditText)
                    {
                        fieldSize = GetGridFieldSize(g, columnUID);
                        if (fieldSize != 0)
                        {
                            // The row is stored as received, along with whether the column is
                            // editable.
                            currentControl = new GridContainer(row, columnUID, g, column1.Editable);
                            shown = true;
                        }
                    }
                    break;
                case Item.ItemType.EditText:
                case Item.ItemType.ExtendedEditText:
                    // currentControl is replaced even when the field turns out to be unbound;
                    // shown then stays false and fieldSize keeps its previous value.
                    currentControl = (TextEdit)item;
                    if (((TextEdit)currentControl).DataBind.DataBound)
                    {
                        string tableName = ((TextEdit)currentControl).DataBind.TableName;
                        string column = ((TextEdit)currentControl).DataBind.Alias;

                        fieldSize = GetFieldSize(tableName, column, uiForm.UniqueID);
                        if (fieldSize != 0)
                        {
                            shown = true;
                        }
                    }
                    break;
            }
            return shown;
        }

        /// <summary>
        /// On the before pass, adds the entries the user has rights for under menu "1280" when the
        /// clicked item qualifies. On the after pass, removes them so they do not linger for other
        /// items.
        /// </summary>
        private void Global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            bubbleEvent = bubbleEvent;
            bool show = false;
            if (eventInfo.BeforeAction)
            {
                show = AddContextMenu(eventInfo.FormUID, eventInfo.ItemUID, eventInfo.ColUID, eventInfo.Row);
                if (show)
                {
                    // Any error while adding entries is swallowed, and the context menu opens
                    // without them.
                    try
                    {
                        MenuItem parentItem = Menu.MainMenu.MenuItems["1280"];

                        // The parent menu is enabled before entries are added to it.
                        parentItem.Enabled = true;

                        if (this.hasEditorRight)
                        {
                            parentItem.SubMenus.AddMenuItem(this.editorMenu);
                        }
                        if (this.hasTextfieldRight)
                        {
                            parentItem.SubMenus.AddMenuItem(this.editorMenuS);
                        }

                        parentItem.Load();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
            else
            {
                if (Menu.MainMenu.Exists("SWAEDT01"))
                    Menu.MainMenu.MenuItems["1280"].SubMenus.Remove("SWAEDT01");
                if (Menu.MainMenu.Exists("SWAEDT02"))
                    Menu.MainMenu.MenuItems["1280"].SubMenus.Remove("SWAEDT02");
            }
        }

        /// <summary>
        /// Gets the size of the field.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="column">The column.</param>
        /// <param name="formUID">The form UID.</param>
        /// <returns></returns>
        private int GetFieldSize(string tableName, string column, string formUID)
        {
            // Reads the field type from the named DB data source of the form with this UID.
            SAPbouiCOM.Form parentForm = (SAPbouiCOM.Form)this.application.Forms.Item(formUID);

            SAPbouiCOM.DBDataSource ds = null;
            try
            {
                ds = parentForm.DataSources.DBDataSources.Item(tableName);
            }
            catch (Exception)
            {
                // A form without a data source of that name yields 640000 instead of an error.
                return 640000;
            }
            SAPbouiCOM.Field field = ds.Fields.Item(column);

            // Alphanumeric fields return their declared size and text fields return 64000; any
            // other type returns 0, which makes AddContextMenu hide the menu.
            if (field.Type == BoFieldsType.ft_AlphaNumeric)
                return field.Size;
            else if (field.Type == BoFieldsType.ft_Text)
                return 64000;
            return 0;
        }

        /// <summary>
        /// Applies the same rule to a grid's DataTable column: db_Alpha returns MaxLength,
        /// Rich_Text returns 64000, and any other type returns 0.
        /// </summary>
        private int GetGridFieldSize(Grid g, string column)
        {
            SwissAddonFramework.UI.Components.DataColumn dataColumn = g.DataTable.Columns[column];

            if (dataColumn.Type == SwissAddonFramework.UI.Components.DataColumn.DataColumnTypes.db_Alpha)
                return dataColumn.MaxLength;
            else if (dataColumn.Type == SwissAddonFramework.UI.Components.DataColumn.DataColumnTypes.Rich_Text)
                return 64000; 
            return 0;
        }
    }

    /// <summary>
    /// Grid container class used to store row and column values for updating the grid cells
    /// </summary>
    public class GridContainer
    {
        /// <summary>
        /// Holds the row as delivered by the right-click event, unlike matrix cells, which are
        /// indexed with row - 1.
        /// </summary>
        private int row;
        private string column;
        private Grid grid;

        /// <summary>
        /// Copied from the grid column's Editable flag at right-click time.
        /// </summary>
        public bool Enabled = false;

        public GridContainer(int row, string column, Grid grid, bool enabled)
        {
            this.row = row;
            this.column = column;
            this.grid = grid;
            this.Enabled = enabled;
        }

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public string Column
        {
            get { return column; }
            set { column = value; }
        }

        public Grid Grid
        {
            get { return grid; }
            set { grid = value; }
        }
    }
}
