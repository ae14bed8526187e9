/*
 * Drives a layout-definition form by showing, hiding, enabling and locking its items, and by
 * keeping temporary context menus in step with where the user is working. The constructor records
 * whether Ctrl was held and registers form, item, matrix-column and global right-click handlers.
 * It also builds a choose-from-list over the global menu list and fills a sorted table of
 * parameter templates. The static FormState routine derives item state from the layout type,
 * data-export id, preview file extension and data-source permission; load, combo selections,
 * activation and preview-file handling all call it. Right-clicking a parameter cell or focusing a
 * query column adds menu entries under menu "1280", which are removed afterwards, and the clicked
 * row and column are kept in fields for the menu click handlers. Other handlers move the preview
 * file into or out of the database as Base64, open extension folders and reset a cache flag when
 * the record is updated.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Dialogs;
using rensaFen;
using SwissAddonFramework;
using System.Runtime.InteropServices;
using System.Collections;
using TALLANIX.ExternalReport;
using LayoutHelper;
using TALLANIX.SemanticLayer;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System.IO;
using SwissAddonFramework.Messaging;
using System.Data.Common;

namespace TALLANIX.View
{
    /// <summary>
    /// One instance is created per opened form and kept alive by the handlers it registers.
    /// Per-form context state lives in instance fields, so two open forms do not share rows or
    /// columns.
    /// </summary>
    public class LayoutForm
    {
        #region Static Variables
        /// <summary>
        /// Every constructor sets this from the Ctrl key state at that moment. It is static, so all
        /// instances see the value from the most recently constructed one.
        /// </summary>
        public static bool controlWasPressed;
        /// <summary>
        /// Windows virtual-key code for Ctrl, passed to GetKeyState.
        /// </summary>
        private const int VK_CONTROL = 0x11;
        #endregion

        #region Class Variables
        /// <summary>
        /// Built in the constructor from a UNION query with one row per global menu-list entry.
        /// </summary>
        SwissAddonFramework.UI.Dialogs.ChooseFromList cfl;
        /// <summary>
        /// Filled from matrix "LaySrc" the first time RegisterLayoutEvents runs and reused
        /// afterwards. OpenQueryClicked reads the focused cell from it.
        /// </summary>
        SwissAddonFramework.UI.Components.Matrix queryMatrix;
        /// <summary>
        /// Column UID of the last focused query cell, written by QueryGotFocus and read by
        /// OpenQueryClicked.
        /// </summary>
        string colUID = "";
        /// <summary>
        /// Row of the last focused query cell as the event reports it. OpenQueryClicked subtracts 1
        /// from it for the zero-based GetValue.
        /// </summary>
        int rowNum = 0;
        /// <summary>
        /// Assigned at the end of the constructor. The right-click and placeholder handlers use it
        /// to match events to this form and to reach its items.
        /// </summary>
        private Form _form;
        /// <summary>
        /// Row of the right-clicked "tDesVal" cell, stored by global_RightClickEvent.
        /// insertPlaceholderMenuClicked writes to contextRow - 1, so a click on row 3 fills index
        /// 2.
        /// </summary>
        private int contextRow;
        /// <summary>
        /// Maps a menu UID to its translated caption. Because the list is sorted by key, the
        /// placeholder submenu shows its entries in key order rather than in insertion order.
        /// </summary>
        SortedList paramTemplates = new SortedList();
        #endregion

        #region Constructor
        /// <summary>
        /// Registers the handlers before the first FormState call so that later events already find
        /// them. FormState then runs on the form's initial data.
        /// </summary>
        public LayoutForm(Form f)
        {
            //check if Ctrl is pressed
            controlWasPressed = (GetKeyState(VK_CONTROL) < 0);

            // Register Eventhandlers
            f.AddHandler_Activate(Form.FormModes.All, null, formActivate);
            // When the form loses focus, the query context menu is removed so it does not stay on
            // other forms.
            f.AddHandler_Deactivate(Form.FormModes.All, null, formDeactivate);
            f.AddHandler_FormData(Form.FormDataType.All, null, formDataEvent);
            f.AddHandler_Close(Form.FormModes.All, CloseForm);
            // Button "1" pressed in Update mode triggers formUpdated, which resets the
            // connection-cache flag of the saved layout.
            SwissAddonFramework.UI.Components.Button cancelButton = SwissAddonFramework.UI.Components.Button.GetFromUID(f, "1");
            cancelButton.AddHandler_ItemPressed(Form.FormModes.Update, formUpdated);
            RegisterLayoutEvents(f);
            //fill queryLookup

            String sqlQuery = "";
            // Each entry appends "UNION SELECT 'key' AS [MenuId], 'desc' AS [Description] ", with
            // single quotes doubled. On HANA each SELECT gets "FROM DUMMY". With keys A and B the
            // string becomes "UNION SELECT 'A' … UNION SELECT 'B' …".
            foreach (string s in rensaFen.Globals.menuList.Keys)
            {
                sqlQuery += "UNION SELECT '" + s.Replace("'", "''") + "' AS [MenuId] , '" + ((string)rensaFen.Globals.menuList[s]).Replace("'", "''") + "' AS [Description] ";
                if (Global.DbType == Global.DATABASE.HANA)
                    sqlQuery += "FROM DUMMY ";
            }


            // Substring(5) drops the leading "UNION" of the first entry, so the text begins with "
            // SELECT", and ORDER BY 1 sorts the rows by MenuId. This needs at least one menu
            // entry: with an empty list, Substring(5, -5) throws ArgumentOutOfRangeException and
            // the constructor fails.
            sqlQuery = LayoutHelper.QueryUtils.FormatQuery(sqlQuery.Substring(5, sqlQuery.Length - 5) + " ORDER BY 1 ");

            {
                SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery qry = new SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery(sqlQuery);
                cfl = new SwissAddonFramework.UI.Dialogs.ChooseFromList(qry, "", true, true);
            }


            // These keys become menu UIDs in buildPlaceHolderMenu and must match the cases in
            // insertPlaceholderMenuClicked, which hold the text that gets inserted.
            paramTemplates.Add("SWALDCBOS", LanguageManager.T("TALLANIX", "Dropdown with static values"));
            paramTemplates.Add("SWALDCBOD", LanguageManager.T("TALLANIX", "Dropdown with values from query"));
            paramTemplates.Add("SWALDCFL", LanguageManager.T("TALLANIX", "Choose from list"));
            paramTemplates.Add("SWALDCHKN", LanguageManager.T("TALLANIX", "Checkbox default to No"));
            paramTemplates.Add("SWALDCHKY", LanguageManager.T("TALLANIX", "Checkbox default to Yes"));
            paramTemplates.Add("SWALDTD", LanguageManager.T("TALLANIX", "Todays date"));



            // The handler is subscribed to the application-wide right-click event once per
            // instance and filters on this form's UID. CloseForm unsubscribes it.
            Global.RightClickEvent += global_RightClickEvent;


            FormState(f);
            _form = f;
        }

        #region Methodes for PlaceholderMenu
        /// <summary>
        /// Runs just before the right-click menu of a "tDesVal" cell appears. It adds popup
        /// "SWALDPART" under menu "1280", with one string entry per template in key order.
        /// removePlaceholderMenu undoes this after the menu closes.
        /// </summary>
        private void buildPlaceHolderMenu()
        {
            int i = 0;
            MenuItem menuItem = MenuItem.GetFromUID("1280");
            MenuItem parrent = MenuItem.CreateNew("SWALDPART");
            parrent.Value = "Parameter Samples";
            parrent.Type = MenuItem.MenuType.mt_POPUP;
            menuItem.SubMenus.AddMenuItem(parrent);

            MenuItem childItem;
            foreach (string key in paramTemplates.Keys)
            {
                childItem = MenuItem.CreateNew(key); ;
                childItem.Value = (String)paramTemplates[key];
                childItem.Type = MenuItem.MenuType.mt_STRING;
                parrent.SubMenus.AddMenuItem(childItem);
                i++;

                // Clearing the item's handlers first leaves exactly one click handler, pointing to
                // this instance.
                childItem.RemoveAllHandlers();
                childItem.AddHandler_Click(insertPlaceholderMenuClicked);
            }

            // Called once after all children have been added to the popup.
            menuItem.Load();
        }

        /// <summary>
        /// Removes the children first and the popup last. Each removal is in its own try, so
        /// entries that were never added are skipped without stopping the rest.
        /// </summary>
        private void removePlaceholderMenu()
        {
            foreach (string key in paramTemplates.Keys)
            {
                try
                {
                    MenuItem.GetFromUID("SWALDPART").SubMenus.Remove(key);
                }
                catch { }
            }
            try
            {
                MenuItem.GetFromUID("1280").SubMenus.Remove("SWALDPART");
            }
            catch { }


        }

        /// <summary>
        /// Works only in OK or Update mode, where the record already exists; other modes only show
        /// an error. Checking the box hands the layout code and form type to
        /// Globals.PrepareLayoutThread, while unchecking it does nothing here.
        /// </summary>
        private void optimizeQueryPressed(ItemPressed e)
        {
            if (e.Form.Mode == Form.FormModes.OK || e.Form.Mode == Form.FormModes.Update)
            {
                if (((SwissAddonFramework.UI.Components.CheckBox)e.EventSource).Checked)
                {
                    string code = SwissAddonFramework.UI.Components.TextEdit.GetFromUID(e.Form, "txtCode").Value;
                    // The form type is read from row 0 of the layout data source and trimmed
                    // before it is passed on.
                    string formType = e.Form.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_FormType", 0).Trim();
                    Globals.PrepareLayoutThread(null, code, true, false, formType, true);
                }
            }
            else
            {
                StatusBar.WriteError("Please save form first...", StatusBar.MessageTime.Long);
            }
        }

        #endregion

        /// <summary>
        /// Writes the chosen template text into column "tDesVal" of the right-clicked row, but only
        /// while matrix "LayParam" is the active item. The row comes from contextRow, which the
        /// right-click handler set before the menu opened.
        /// </summary>
        private void insertPlaceholderMenuClicked(MenuClick e)
        {
            try
            {
                if (_form.ActiveItem == "LayParam")
                {
                    SwissAddonFramework.UI.Components.Matrix matrix = SwissAddonFramework.UI.Components.Matrix.GetFromUID(_form, "LayParam");

                    switch (e.UniqueId)
                    {
                        case "SWALDCBOS":
                            matrix.SetValue("tDesVal", contextRow - 1, "[Y;Yes;N;No]");
                            break;
                        case "SWALDCBOD":
                            matrix.SetValue("tDesVal", contextRow - 1, "[SELECT TOP 10 [PrjCode],[PrjName] FROM [OPRJ] ORDER BY [PrjCode]]");
                            break;
                        case "SWALDCFL":
                            matrix.SetValue("tDesVal", contextRow - 1, "{SELECT [CardCode],[CardName],[Phone1] FROM [OCRD] ORDER BY [%ordercolumn] [%order]}");
                            break;
                        case "SWALDCHKN":
                            matrix.SetValue("tDesVal", contextRow - 1, "[N;@N;Y;@Y]");
                            break;
                        case "SWALDCHKY":
                            matrix.SetValue("tDesVal", contextRow - 1, "[Y;@Y;N;@N]");
                            break;
                        case "SWALDTD":
                            matrix.SetValue("tDesVal", contextRow - 1, "SELECT GETDATE()");
                            break;
                    }

                    // Sets "cAskParam" to "10" only when it is empty; a value already there is
                    // kept.
                    if (String.IsNullOrEmpty(matrix.GetValue("cAskParam", contextRow - 1)))
                        matrix.SetValue("cAskParam", contextRow - 1, "10");


                }
            }
            catch (Exception ex)
            {
                // Errors are logged at INFO level and shown on the status bar but not rethrown, so
                // the menu click itself completes.
                String txt = "zenterel designer: Error setting sample param " + ex.Message;
                Debug.WriteMessage(txt, Debug.DebugLevel.INFO);
                StatusBar.WriteError(txt);
            }
        }

        #region EventHandler

        /// <summary>
        /// Runs for every right-click in the application but acts only for column "tDesVal" of
        /// "LayParam" on this form. With BeforeAction true the placeholder menu is built before the
        /// menu shows; on the after-event it is removed. The row is stored in both phases.
        /// </summary>
        private void global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            if (eventInfo.FormUID == _form.UniqueID && eventInfo.ItemUID == "LayParam" && eventInfo.ColUID == "tDesVal")
            {
                contextRow = eventInfo.Row;
                try
                {
                    if (eventInfo.BeforeAction)
                        buildPlaceHolderMenu();
                    else
                        removePlaceholderMenu();
                }
                catch (Exception ex)
                {
                    String txt = "zenterel designer: Error adding contextmenus for parameter placeholders " + ex.ToString();
                    Debug.WriteMessage(txt, Debug.DebugLevel.INFO);
                    StatusBar.WriteError(txt);
                }
            }
            bubbleEvent = bubbleEvent;
        }

        /// <summary>
        /// Sets U_ConnCache to 'N' for the layout whose Code equals "txtCode". Quotes are doubled
        /// and a null code becomes an empty string. The statement goes through FormatQuery like the
        /// other queries in this class.
        /// </summary>
        private void formUpdated(ItemPressed e)
        {
            string code = TextEdit.GetFromUID(e.Form, "txtCode").Value;

            string queryUpdate = QueryUtils.FormatQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_ConnCache] = 'N'  WHERE [Code]='" + (code ?? "").Replace("'", "''") + "'");
            SwissAddonFramework.Utils.SQL.ExecuteNonQuery(queryUpdate);
        }

        /// <summary>
        /// Opens main-menu entry "3332" when the "bAuthor" button is pressed.
        /// </summary>
        private void OpenAuthorisation(ItemPressed e)
        {
            Menu.MainMenu.MenuItems["3332"].Activate();
        }

        /// <summary>
        /// Unsubscribing from the global event stops right-clicks on other forms from reaching this
        /// closed instance. Removing the form's handlers then releases the item registrations.
        /// </summary>
        private void CloseForm(FormClose e)
        {
            Global.RightClickEvent -= global_RightClickEvent;
            e.Form.RemoveAllHandlers();
        }

        /// <summary>
        /// Each of these combo handlers recomputes item state through FormState, because the layout
        /// type, data source and export id all feed into it.
        /// </summary>
        private void layoutTypeSelected(ComboSelected e)
        {
            FormState(e.Form);
        }

        private void datasourceSelected(ComboSelected e)
        {
            FormState(e.Form);
        }

        private void expDataSelected(ComboSelected e)
        {
            FormState(e.Form);
        }

        /// <summary>
        /// Rejects status "9" when U_Version is empty by putting status "0" back into the data
        /// source and showing an error.
        /// </summary>
        private void statusSelected(ComboSelected e)
        {
            string status = e.Form.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_Status", 0);
            string version = e.Form.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_Version", 0);
            if(status == "9" && string.IsNullOrEmpty(version))
            {
                e.Form.SystemDataSources["@TALLANIX_LAYOUT"].SetValue("U_Status", 0, "0");
                StatusBar.WriteError("zenterel designer : Reinstall is only possible for packaged Layouts.", StatusBar.MessageTime.Long);
            }
				
        }

        /// <summary>
        /// Reacts only to Load data events, so every record that is browsed to gets its item state
        /// recomputed.
        /// </summary>
        private void formDataEvent(FormData e)
        {
            if (e.FormDataEventType == Form.FormDataType.Load)
            {
                FormState(e.Form);
            }
        }

        #endregion

        /// <summary>
        /// Static, so it can run without an instance. It freezes the form, switches PaneLevel to 6
        /// while items change, then restores the saved level and unfreezes. The work is wrapped in
        /// try blocks so that an exception still reaches the restore and unfreeze at the end.
        /// </summary>
        public static void FormState(Form frm)
        {
            frm.Freeze(true);
            int i = frm.PaneLevel;
            frm.PaneLevel = 6;
            String cPath = TextEdit.GetFromUID(frm, "tPrwPath").Value;


            try
            {
                
                // A ".rpt" preview path, compared case-insensitively, enables the printer folder
                // and locks "cBackLay". Every branch of the layout-type switch below sets pPrinter
                // again, so only the "cBackLay" lock survives from here. An empty path has
                // extension "", and an invalid one throws into the empty catch.
                if (Path.GetExtension(cPath).ToLower() == ".rpt")
                {
                    Folder.GetFromUID(frm, "pPrinter").Enabled = true;
                    SwissAddonFramework.UI.Components.Matrix laySource = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frm, "LayPrn");
                    laySource.Columns["cBackLay"].Editable = false;
                }

            }
            catch (Exception)
            {

            }


            try
            {
                string datExp = frm.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_DataExpId", 0).Trim();

                // The connection-type combo and its label are visible only when U_DataExpId is
                // "5".
                switch (datExp)
                {
                    case "5":
                        ComboBox.GetFromUID(frm, "cConnType").Visible = true;
                        Label.GetFromUID(frm, "lConnType").Visible = true;
                        break;
                    default:
                        ComboBox.GetFromUID(frm, "cConnType").Visible = false;
                        Label.GetFromUID(frm, "lConnType").Visible = false;
                        break;
                }

                string layTypeIdVal = frm.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_LayTypId", 0).Trim();
                //Optimize query option for scrollable source
                CheckBox.GetFromUID(frm, "cOptimizeQ").Enabled = "T0000030,T0000020,T0000000".IndexOf(layTypeIdVal) == -1;
                // Each layout type decides whether the external-report and printer folders are
                // enabled and whether "tMyFType" and "tMyFDesc" in "LaySrc" are editable.
                switch (layTypeIdVal)
                {
                    case "T0000001":
                        // PaneLevel is still the 6 set above, so this compares pExtRep's ValOn
                        // with 6. On a match it clicks pQueries before pExtRep is disabled.
                        if (Folder.GetFromUID(frm, "pExtRep").ValOn == frm.PaneLevel.ToString())
                            Folder.GetFromUID(frm, "pQueries").Click(Item.ClickType.Regular);

                        Folder.GetFromUID(frm, "pExtRep").Enabled = false;
                        SwissAddonFramework.UI.Components.Matrix pdfSrc = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frm, "LaySrc");
                        pdfSrc.Columns["tMyFType"].Editable = false;
                        pdfSrc.Columns["tMyFDesc"].Editable = false;
                        Folder.GetFromUID(frm, "pPrinter").Enabled = false;
                        break;
                    case "T0000030":
                        //External report
                        Folder.GetFromUID(frm, "pExtRep").Enabled = true;

                        SwissAddonFramework.UI.Components.Matrix layMatrix = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frm, "LaySrc");
                        layMatrix.Columns["tMyFType"].Editable = false;
                        layMatrix.Columns["tMyFDesc"].Editable = false;

                        // The printer folder follows the selected value of combo "cDataExpId",
                        // while the visibility block below reads U_DataExpId from the data source.
                        Folder.GetFromUID(frm, "pPrinter").Enabled = SwissAddonFramework.UI.Components.ComboBox.GetFromUID(frm, "cDataExpId").Selected.Value == "5";

                        String datExpID = frm.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_DataExpId", 0).Trim();
                        // Export ids "5" and "0" hide the data timer, the design-path and designer
                        // controls and the additional-data options. Every other id shows them.
                        if (datExpID == "5" || datExpID == "0")
                        {
                            Item.GetFromUID(frm, "lDataTimer").Visible = false;
                            Item.GetFromUID(frm, "tDataTimer").Visible = false;
                            Item.GetFromUID(frm, "tDesPath").Visible = false;


                            //Designstudio Folder
                            Item.GetFromUID(frm, "cUsePrw").Visible = false;
                            Item.GetFromUID(frm, "cUseDes").Visible = false;
                            Item.GetFromUID(frm, "cmdDPath").Visible = false;

                            //AdditionalData
                            Item.GetFromUID(frm, "lAddData").Visible = false;
                            Item.GetFromUID(frm, "cUseDefD").Visible = false;
                            Item.GetFromUID(frm, "cUseParD").Visible = false;
                            Item.GetFromUID(frm, "cUseTxtD").Visible = false;
                        }
                        else
                        {
                            Item.GetFromUID(frm, "lDataTimer").Visible = true;
                            Item.GetFromUID(frm, "tDataTimer").Visible = true;
                            Item.GetFromUID(frm, "tDesPath").Visible = true;

                            //Designstudio Folder
                            Item.GetFromUID(frm, "cUsePrw").Visible = true;
                            Item.GetFromUID(frm, "cUseDes").Visible = true;
                            Item.GetFromUID(frm, "cmdDPath").Visible = true;

                            //AdditionalData
                            Item.GetFromUID(frm, "lAddData").Visible = true;
                            Item.GetFromUID(frm, "cUseDefD").Visible = true;
                            Item.GetFromUID(frm, "cUseParD").Visible = true;
                            Item.GetFromUID(frm, "cUseTxtD").Visible = true;
                        }
                        break;
                    // This is the only layout type that makes "tMyFType" and "tMyFDesc" editable.
                    case "T0000020":
                        //Add-On
                        if(Folder.GetFromUID(frm, "pExtRep").ValOn == frm.PaneLevel.ToString())
                            Folder.GetFromUID(frm, "pQueries").Click(Item.ClickType.Regular);
                        
                        Folder.GetFromUID(frm, "pExtRep").Enabled = false;
                        
                        SwissAddonFramework.UI.Components.Matrix laSrc = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frm, "LaySrc");
                        laSrc.Columns["tMyFType"].Editable = true;
                        laSrc.Columns["tMyFDesc"].Editable = true;
                        Folder.GetFromUID(frm, "pPrinter").Enabled = false;
                        break;
                    // Any other type disables the external-report folder and enables the printer
                    // folder.
                    default:
                        if(Folder.GetFromUID(frm, "pExtRep").ValOn == frm.PaneLevel.ToString())
                            Folder.GetFromUID(frm, "pQueries").Click(Item.ClickType.Regular);
                        Folder.GetFromUID(frm, "pExtRep").Enabled = false;
                        Folder.GetFromUID(frm, "pPrinter").Enabled = true;
                        SwissAddonFramework.UI.Components.Matrix laySrc = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frm, "LaySrc");
                        laySrc.Columns["tMyFType"].Editable = false;
                        laySrc.Columns["tMyFDesc"].Editable = false;
                        break;                      
                }

                try
                {
                    //Preview
                    String cUsedata = frm.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_UseDataId", 0).Trim();

                    //Authoring
                    String catid = frm.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_Category", 0).Trim();
                    // "bAuthor" is enabled only when the semantic data source for this category
                    // and use-data id has a non-null UserPermission. Any exception during the
                    // lookup disables the button as well.
                    if (SemanticManager.GetManager().GetDataSourceFromDataSrcId(catid, cUsedata).UserPermission == null)
                        SwissAddonFramework.UI.Components.Button.GetFromUID(frm, "bAuthor").Enabled = false;
                    else
                        SwissAddonFramework.UI.Components.Button.GetFromUID(frm, "bAuthor").Enabled = true;
                }
                catch (Exception)
                {
                    SwissAddonFramework.UI.Components.Button.GetFromUID(frm, "bAuthor").Enabled = false;
                }
            }
            catch (Exception ex)
            {
            }

            // Restores the pane the user was on before the switch to pane 6.
            frm.PaneLevel = i;


            frm.Freeze(false);
        }

        /// <summary>
        /// Each registration first removes a delegate for the same method on this instance and then
        /// adds it again. Calling this more than once therefore leaves one registration per item
        /// rather than stacking handlers.
        /// </summary>
        private void RegisterLayoutEvents(Form f)
        {
            ComboBox.GetFromUID(f, "cLTypId").RemoveHandler(Form.FormModes.All, new ComboSelectEventHandler(layoutTypeSelected));
            ComboBox.GetFromUID(f, "cLTypId").AddHandler_Select(Form.FormModes.All, null, layoutTypeSelected);
            ComboBox.GetFromUID(f, "cStatus").RemoveHandler(Form.FormModes.All, new ComboSelectEventHandler(statusSelected));
            ComboBox.GetFromUID(f, "cStatus").AddHandler_Select(Form.FormModes.All, null, statusSelected);
            ComboBox.GetFromUID(f, "cUseData").RemoveHandler(Form.FormModes.All, new ComboSelectEventHandler(datasourceSelected));
            ComboBox.GetFromUID(f, "cUseData").AddHandler_Select(Form.FormModes.All, null, datasourceSelected);
            ComboBox.GetFromUID(f, "cDataExpId").RemoveHandler(Form.FormModes.All, new ComboSelectEventHandler(expDataSelected));
            ComboBox.GetFromUID(f, "cDataExpId").AddHandler_Select(Form.FormModes.All, null, expDataSelected);
            CheckBox.GetFromUID(f, "cOptimizeQ").RemoveHandler(Form.FormModes.All, new ItemPressedEventHandler(optimizeQueryPressed));
            CheckBox.GetFromUID(f, "cOptimizeQ").AddHandler_ItemPressed(Form.FormModes.All, null, optimizeQueryPressed);
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "bAuthor").RemoveHandler(Form.FormModes.All, new ItemPressedEventHandler(OpenAuthorisation));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "bAuthor").AddHandler_ItemPressed(Form.FormModes.All, OpenAuthorisation);
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdPPath").RemoveHandler(Form.FormModes.All, new ClickEventHandler(PrwPathClicked));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdPPath").AddHandler_Click(Form.FormModes.All, PrwPathClicked);

            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdDPath").RemoveHandler(Form.FormModes.All, new ClickEventHandler(DesPathClicked));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdDPath").AddHandler_Click(Form.FormModes.All, DesPathClicked);

            Folder.GetFromUID(f, "pExtRep").RemoveHandler(Form.FormModes.All, new ClickEventHandler(ExternalReportFolderClicked));
            Folder.GetFromUID(f, "pExtRep").AddHandler_Click(Form.FormModes.All, ExternalReportFolderClicked);

            TextEdit.GetFromUID(f, "tName").RemoveHandler(Form.FormModes.All, new LostFocusEventHandler(CheckFileId));
            TextEdit.GetFromUID(f, "tName").AddHandler_LostFocus(Form.FormModes.All, null, CheckFileId);
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdViewExt").RemoveHandler(Form.FormModes.All, new ClickEventHandler(ViewExtensionFolder));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdViewExt").AddHandler_Click(Form.FormModes.All, ViewExtensionFolder);

            ComboBox.GetFromUID(f, "cLTypId").RemoveHandler(Form.FormModes.All, new ComboSelectEventHandler(layoutTypeSelected));
            ComboBox.GetFromUID(f, "cLTypId").AddHandler_Select(Form.FormModes.All, null, layoutTypeSelected);

            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdInDB").RemoveHandler(Form.FormModes.All, new ClickEventHandler(InDBClicked));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdInDB").AddHandler_Click(Form.FormModes.All, InDBClicked);
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdOutDB").RemoveHandler(Form.FormModes.All, new ClickEventHandler(OutDBClicked));
            SwissAddonFramework.UI.Components.Button.GetFromUID(f, "cmdOutDB").AddHandler_Click(Form.FormModes.All, OutDBClicked);

            Folder.GetFromUID(f, "pPrinter").RemoveHandler(Form.FormModes.All, new ClickEventHandler(PrinterClicked));
            Folder.GetFromUID(f, "pPrinter").AddHandler_Click(Form.FormModes.All, null, PrinterClicked);

            // The matrix reference is cached on the first call only.
            if (queryMatrix == null) queryMatrix = SwissAddonFramework.UI.Components.Matrix.GetFromUID(f, "LaySrc");
            MatrixColumn.GetFromUID(queryMatrix, "cQuery").RemoveAllHandlers();
            MatrixColumn.GetFromUID(queryMatrix, "cQuery").RemoveAllHandlers();


            // Focus on either query column builds the "Open Query" context entry, and losing focus
            // removes it again.
            MatrixColumn.GetFromUID(queryMatrix, "cQuery").AddHandler_GotFocus(Form.FormModes.All, null, QueryGotFocus);
            MatrixColumn.GetFromUID(queryMatrix, "cQuery2").AddHandler_GotFocus(Form.FormModes.All, null, QueryGotFocus);
            MatrixColumn.GetFromUID(queryMatrix, "cQuery").AddHandler_LostFocus(Form.FormModes.All, null, QueryLostFocus);
            MatrixColumn.GetFromUID(queryMatrix, "cQuery2").AddHandler_LostFocus(Form.FormModes.All, null, QueryLostFocus);

        }

        /// <summary>
        /// When Config.SoftScale is set and the layout is not an external report, "cSoftScale" is
        /// placed from pane 4. Otherwise its FromPane is set to 99.
        /// </summary>
        private void PrinterClicked(Click e)
        {
            string lTypeId = e.Form.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_LayTypId", 0).Trim();

            if (Config.SoftScale && lTypeId != "T0000030")
            {
                Item.GetFromUID(e.Form, "cSoftScale").FromPane = 4;
            }
            else
            {
                Item.GetFromUID(e.Form, "cSoftScale").FromPane = 99;

            }
        }

        #region Queryfunctions

        /// <summary>
        /// Stores the focused query cell's column and row, then adds popup "SWALDLDDEF" with entry
        /// "SWALDOPENQ" under menu "1280". Exceptions, such as from adding the entry a second time,
        /// are ignored.
        /// </summary>
        private void QueryGotFocus(GotFocus e)
        {
            try
            {
                colUID = e.ColUID;
                rowNum = e.Row;

                MenuItem menuItem = MenuItem.GetFromUID("1280");
                MenuItem parrent = MenuItem.CreateNew("SWALDLDDEF");
                parrent.Value = "Layoutdefinition";
                parrent.Type = MenuItem.MenuType.mt_POPUP;
                menuItem.SubMenus.AddMenuItem(parrent);

                MenuItem childItem = MenuItem.CreateNew("SWALDOPENQ"); ;
                childItem.Value = "Open Query";
                childItem.Type = MenuItem.MenuType.mt_STRING;
                parrent.SubMenus.AddMenuItem(childItem);

                childItem.RemoveAllHandlers();
                childItem.AddHandler_Click(OpenQueryClicked);

                menuItem.Load();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Turning off ExecuteSAPAction stops the default handling of the click. The cell value
        /// must parse as an integer query key; otherwise the method returns without doing anything.
        /// </summary>
        private void OpenQueryClicked(MenuClick e)
        {
            try
            {
                e.ExecuteSAPAction = false;
                String category = "";
                String query = "";
                String cv = queryMatrix.GetValue(colUID, rowNum - 1);

                int queryKey;
                if (!int.TryParse(cv, out queryKey))
                    return;

                // queryKey is an int, so the value added to the SQL consists only of an optional
                // sign and digits.
                String s = QueryUtils.FormatQuery("SELECT T1.[QName],T2.[CatName] FROM [OUQR] T1 INNER JOIN [OQCN] T2 ON T1.[QCategory] = T2.[CategoryId] WHERE T1.[IntrnalKey] = " + queryKey);

                using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(s))
                {
                    if (reader.Read())
                    {
                        category = reader["CatName"].ToString();
                        query = reader["QName"].ToString();
                    }
                }

                // No matching query row leaves category empty and ends the method here.
                if (String.IsNullOrEmpty(category))
                    return;

                // Activating menu "4865" is expected to open a form of type "952"; if the active
                // form has another type, the method returns.
                Menu.MainMenu.Activate("4865");

                {
                    SwissAddonFramework.UI.Components.Form frmQ = SwissAddonFramework.UI.Components.Form.GetFormFromUID(B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID);

                    if (frmQ.Type != "952") return;

                    {
                        SwissAddonFramework.UI.Components.Matrix mQ = SwissAddonFramework.UI.Components.Matrix.GetFromUID(frmQ, "6");

                        // Rows whose column "3" is "0" are treated as category rows. The first one
                        // whose column "1" equals the category is expanded, and the search for the
                        // query row starts there.
                        for (int i = 0; i < mQ.Rows.Count; i++)
                        {
                            string cat = mQ.GetValue("1", i);
                            string iFolder = mQ.GetValue("3", i);
                            if (iFolder == "0" && cat == category)
                            {

                                frmQ.Select();
                                mQ.Columns["1"].Cells[i].Click(MatrixColumn.ClickTypes.Expand);
                                // The search starts at the category row itself, which fails the
                                // test because its column "3" is "0". It stops at the first later
                                // row whose column "1" equals the query name.
                                for (int a = i; a < mQ.Rows.Count; a++)
                                {
                                    cat = mQ.GetValue("1", a);
                                    iFolder = mQ.GetValue("3", a);
                                    if (iFolder != "0" && cat == query)
                                    {
                                        mQ.Columns["1"].Cells[a].Click(MatrixColumn.ClickTypes.Regular);
                                        break;
                                    }
                                }

                                break;
                            }

                        }
                    }

                    // frmQ is closed after the scan, whether or not a match was found.
                    frmQ.Close();

                }
            }
            catch (Exception ex)
            {

            }
        }

        private void QueryLostFocus(LostFocus e)
        {
            RemoveContextMenu();
        }

        /// <summary>
        /// Removes the child entry first and the popup second. Each step is in its own try, so a
        /// menu that is already gone is skipped. Both losing focus on a query column and
        /// deactivating the form call this.
        /// </summary>
        private void RemoveContextMenu()
        {
            try
            {
                MenuItem.GetFromUID("SWALDLDDEF").SubMenus.Remove("SWALDOPENQ");
            }
            catch (Exception ex)
            {

            }
            try
            {

                MenuItem.GetFromUID("1280").SubMenus.Remove("SWALDLDDEF");
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        private void formDeactivate(FormDeactivate e)
        {
            RemoveContextMenu();
        }

        /// <summary>
        /// Does work only when Globals.LayoutFormNeedsRefresh is set. The flag is cleared first, so
        /// a failing refill is not retried on every later activation.
        /// </summary>
        private void formActivate(FormActivate e)
        {
            if (Globals.LayoutFormNeedsRefresh)
            {
                try
                {
                    Globals.LayoutFormNeedsRefresh = false;
                    StatusBar.WriteSucess(LanguageManager.T("TALLANIX", "Updating Form") + "...", StatusBar.MessageTime.Medium);
                    e.Form.Freeze(true);
                    // Lists saved queries as their internal key plus the first 50 characters of
                    // "Category:Name", sorted by that text. Only QCategory > 0 is included, and
                    // category names matching the LIKE pattern are left out.
                    String sqlQuery = QueryUtils.FormatQuery("SELECT [IntrnalKey],LEFT([CatName] /**/+ ':' /**/+ [QName],50) FROM [OUQR] INNER JOIN [OQCN] ON [OUQR].[QCategory] = [OQCN].[CategoryId] WHERE [QCategory]>0 AND [CatName] NOT LIKE 'SAP_DASHBOARD_%_DAB%_QUERY' ORDER BY LEFT([CatName] /**/+ ':' /**/+ [QName],50)  ");
                    Globals.FillCombo(e.Form.UniqueID, "LaySrc", "cQuery", sqlQuery);
                    Globals.FillCombo(e.Form.UniqueID, "LaySrc", "cQuery2", sqlQuery);

                    //Available Params
                    string cat = e.Form.SystemDataSources["@TALLANIX_LAYOUT"].GetValue("U_Category", 0).Trim();
                    ComboBox cFType = (ComboBox)(object)e.Form.Items["cFType"];
                    Globals.FillComboFormType(e.Form.UniqueID, "cFType", cat);

                    // Parameter combo values come from two sources: codes linked through the
                    // layout-parameter table, plus one MIN(Code) per key and type for codes that
                    // are not linked. A description reads "Key (Text)" for type 'A', "Key
                    // (Numeric)" for 'N' and "Key (Date)" otherwise, so key Due with type 'D'
                    // gives "Due (Date)". ORDER BY 2 sorts by description.
                    string sql;

                    if (Global.DbType == Global.DATABASE.HANA)
                    {

                        // HANA builds #tmp1 with CREATE LOCAL TEMPORARY TABLE … AS, while SQL
                        // Server uses SELECT … INTO #tmp1 with a case-sensitive collation on key
                        // and code.
                        sql = @"
                            CREATE LOCAL TEMPORARY TABLE #tmp1 AS
                            (SELECT T2.[Code], T2.[U_Key] /**/+ ' (' /**/+ 
                                CASE WHEN T2.[U_PType] = 'A' THEN '" + LanguageManager.T("TALLANIX", "Text") + @"' 
                                ELSE CASE WHEN [U_PType] = 'N' THEN '" + LanguageManager.T("TALLANIX", "Numeric") + @"' 
                                ELSE '" + LanguageManager.T("TALLANIX", "Date") + @"' END 
                                END /**/+ ')' AS [Description], T2.[U_Key] 
                                FROM [@TALLANIX_LAYOUTPARAM] T1 INNER JOIN [@TALLANIX_PARAM] T2 ON T1.[U_ParamId] = T2.[Code] )/**/; ";
                        sql += "SELECT [Code],[Description] FROM #tmp1 UNION SELECT MIN([Code]) AS [Code],[U_Key] /**/+ ' (' /**/+ CASE WHEN [U_PType] = 'A' THEN '" + LanguageManager.T("TALLANIX", "Text") + "' ELSE CASE WHEN [U_PType] = 'N' THEN '" + LanguageManager.T("TALLANIX", "Numeric") + "' ELSE '" + LanguageManager.T("TALLANIX", "Date") + "' END END /**/+ ')' FROM [@TALLANIX_PARAM] WHERE [Code] NOT IN (SELECT [Code] FROM #tmp1) GROUP BY [U_Key],[U_PType] ORDER BY 2";
                    }
                    else
                    {
                        sql = "SELECT T2.Code, T2.U_Key COLLATE Latin1_General_CS_AS  + ' (' + CASE WHEN T2.U_PType = 'A' THEN '" + LanguageManager.T("TALLANIX", "Text") + "' ELSE CASE WHEN U_PType = 'N' THEN '" + LanguageManager.T("TALLANIX", "Numeric") + "' ELSE '" + LanguageManager.T("TALLANIX", "Date") + "' END END + ')' AS Description , T2.U_Key COLLATE Latin1_General_CS_AS AS U_Key INTO #tmp1 FROM [@TALLANIX_LAYOUTPARAM] T1 INNER JOIN [@TALLANIX_PARAM] T2 ON T1.U_ParamId = T2.Code ";
                        sql += "SELECT Code,Description FROM #tmp1 UNION SELECT MIN(Code) AS Code,U_Key COLLATE Latin1_General_CS_AS + ' (' + CASE WHEN U_PType = 'A' THEN '" + LanguageManager.T("TALLANIX", "Text") + "' ELSE CASE WHEN U_PType = 'N' THEN '" + LanguageManager.T("TALLANIX", "Numeric") + "' ELSE '" + LanguageManager.T("TALLANIX", "Date") + "' END END + ')' FROM [@TALLANIX_PARAM] WHERE Code COLLATE Latin1_General_CS_AS NOT IN (SELECT Code COLLATE Latin1_General_CS_AS FROM #tmp1)  GROUP BY U_Key,U_PType ORDER BY 2";
                    }

                    Globals.FillCombo(e.Form.UniqueID, "LayParam", "cParamId", sql);


                }
                catch (Exception ex)
                {
                }
                // FormState runs in its own try, so a failed refill above does not skip it, and
                // the unfreeze below is still reached.
                try
                {
                    FormState(e.Form);
                }
                catch (Exception ex)
                {
                }


                e.Form.Freeze(false);
                // Writing an empty message clears the "Updating Form" text.
                StatusBar.WriteSucess("", StatusBar.MessageTime.Medium);
            }
        }

        private void CheckFileId(LostFocus e)
        {
            CheckFileId(e.Form);
        }

        /// <summary>
        /// Fills an empty "tFileId" with the layout code from "txtCode" and leaves a non-empty
        /// value unchanged. It runs when "tName" loses focus.
        /// </summary>
        private void CheckFileId(Form f)
        {
            string fidValue = TextEdit.GetFromUID(f, "tFileId").Value;
            if (fidValue == "")
            {
                string code = TextEdit.GetFromUID(f, "txtCode").Value;
                TextEdit.GetFromUID(f, "tFileId").Value = code;
            }
        }

        /// <summary>
        /// The folder path is ExternalReportPath followed directly by the file id. CreateDirectory
        /// creates any missing parent folders and does nothing when the folder exists, so both
        /// subfolders are in place before Explorer opens. Errors are ignored.
        /// </summary>
        private void ViewExtensionFolder(Click e)
        {
            try
            {
                string extensionFolder = Globals.ExternalReportPath + TextEdit.GetFromUID(e.Form, "tFileId").Value;
                Directory.CreateDirectory(extensionFolder + @"\FileToView");
                Directory.CreateDirectory(extensionFolder + @"\FileToDesign");
                StatusBar.WriteSucess("Show Extension Folder...");
                System.Diagnostics.Process.Start("explorer.exe", extensionFolder);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Works only in OK mode and needs an existing preview file. The prompt says "Update" when
        /// "cFromDB" is already checked and "Deploy" otherwise; only Button1 (Ok) continues. The
        /// file is stored as Base64 through Layout.SaveLayout.
        /// </summary>
        private void InDBClicked(Click e)
        {
            try
            {
                if (e.Form.Mode == Form.FormModes.OK)
                {
                    String path = TextEdit.GetFromUID(e.Form, "tPrwPath").Value;
                    if (!File.Exists(path))
                    {
                        StatusBar.WriteError("No valid Preview File selected!");
                        return;
                    }

                    String msg = "Deploy " + Path.GetFileName(path) + " via DB?";
                    if (CheckBox.GetFromUID(e.Form,"cFromDB").Checked)
                        msg = "Update " + Path.GetFileName(path) + " in DB?";
                    if (MessageBox.Show(msg, "Ok", "Cancel", MessageBox.Buttons.Button1) != MessageBox.Buttons.Button1)
                        return;

                    String code = TextEdit.GetFromUID(e.Form, "txtCode").Value;
                    var action = new Layout(code);

                    byte[] Bytes = ReadAllBytes(path);
                    {
                        action.ExtRepFromDB = true;
                        StatusBar.WriteSucess("zenterel designer: Saving to DB...");
                        action.SaveLayout(Convert.ToBase64String(Bytes), false);
                        // On the first deployment the data source gets U_FromDB = "Y" and the form
                        // switches to Update mode, so the flag is written only when the user
                        // saves.
                        if (!CheckBox.GetFromUID(e.Form, "cFromDB").Checked)
                        {
                            e.Form.SystemDataSources["@TALLANIX_LAYOUT"].SetValue("U_FromDB", 0, "Y");
                            e.Form.Mode = Form.FormModes.Update;
                        }
                        StatusBar.WriteSucess("zenterel designer: Deployment via DB is ready");
                    }

                }
                else
                {
                    StatusBar.WriteError("Available only in OK - Mode!");
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel designer : " + ex.Message, "Ok");
            }


        }

        /// <summary>
        /// FileShare.ReadWrite lets this read a file that another program still has open for
        /// writing. Files over Int32.MaxValue bytes throw. Read may return fewer bytes than asked
        /// for, so the loop continues: with 10 bytes read as 6 and then 4, index goes 0→6→10 and
        /// length 10→4→0. A read of 0 before the array is full throws.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            byte[] bytes;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int index = 0;
                long left = stream.Length;
                if (left > Int32.MaxValue)
                    throw new IOException("File too long");

                int read;
                int length = (int)left;
                bytes = new byte[length];
                while (length > 0)
                {
                    read = stream.Read(bytes, index, length);
                    if (read == 0)
                        throw new System.InvalidOperationException("End of file reached before expected");

                    index += read;
                    length -= read;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Needs "cFromDB" checked and OK mode. After the first confirmation, a second prompt can
        /// write the database content back over the preview file, which must exist. Cancelling that
        /// second prompt still removes the deployment.
        /// </summary>
        private void OutDBClicked(Click e)
        {
            try
            {
                if (CheckBox.GetFromUID(e.Form, "cFromDB").Checked)
                {
                    if (e.Form.Mode == Form.FormModes.OK)
                    {
                        if (MessageBox.Show("Remove Deployment via DB?", "Ok", "Cancel", MessageBox.Buttons.Button1) != MessageBox.Buttons.Button1)
                            return;
                        String code = TextEdit.GetFromUID(e.Form, "txtCode").Value;

                        if (MessageBox.Show("Save DB Content back to Preview File?", "Ok", "Cancel", MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                        {
                            String path = TextEdit.GetFromUID(e.Form, "tPrwPath").Value;
                            if (!File.Exists(path))
                            {
                                StatusBar.WriteError("No valid Preview File selected!");
                                return;
                            }

                            var action = new Layout();
                            StatusBar.WriteSucess("zenterel designer : Get from DB...");
                            byte[] Bytes = Convert.FromBase64String(action.GetLayoutData(code));
                            File.WriteAllBytes(path, Bytes);
                        }
                        if (CheckBox.GetFromUID(e.Form, "cFromDB").Checked)
                        {
                            // U_FromDB "N" and Update mode leave the removal pending until the
                            // user saves.
                            e.Form.SystemDataSources["@TALLANIX_LAYOUT"].SetValue("U_FromDB", 0, "N");
                            e.Form.Mode = Form.FormModes.Update;

                        }

                        StatusBar.WriteSucess("zenterel designer : Removed DB Deployment");
                    }
                    else
                    {
                        StatusBar.WriteError("Available only in OK - Mode!");
                        return;
                    }
                }
                else
                {
                    StatusBar.WriteError("Deployment via DB not set");
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel designer : " + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// If the extensions folder does not exist, the user is told and pQueries is clicked to
        /// leave the external-report folder.
        /// </summary>
        private void ExternalReportFolderClicked(Click e)
        {
            if (!System.IO.Directory.Exists(Globals.ExtensionsPath))
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("Please define Extension-Folder in Business One first!", "Ok");
                Folder.GetFromUID(e.Form, "pQueries").Click(Item.ClickType.Regular);
            }
        }

        /// <summary>
        /// Works only in OK mode with a non-empty code. It asks ExternalReport.EnsureFile for the
        /// "FileToView" file, then reruns FormState, which rereads "tPrwPath" so the
        /// ".rpt"-dependent settings follow the result.
        /// </summary>
        private void PrwPathClicked(Click e)
        {
            try
            {
                if (e.Form.Mode == Form.FormModes.OK)
                {
                    String code = TextEdit.GetFromUID(e.Form, "txtCode").Value;

                    if (code != "")
                    {
                        var action = new Layout(code);
                        ExternalReport.ExternalReport.EnsureFile("FileToView", action, true);
                        FormState(e.Form);
                    }
                }
                else
                {
                    StatusBar.WriteError("Available only in OK - Mode!");
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel designer : " + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Same path as PrwPathClicked but for the "FileToDesign" file, and without a FormState
        /// refresh afterwards.
        /// </summary>
        private void DesPathClicked(Click e)
        {
            try
            {
                if (e.Form.Mode == Form.FormModes.OK)
                {
                    String code = TextEdit.GetFromUID(e.Form, "txtCode").Value;
                    
                    if (code != "")
                    {
                        var action = new Layout(code);
                        ExternalReport.ExternalReport.EnsureFile("FileToDesign", action, true);
                    }
                }
                else
                {
                    StatusBar.WriteError("Available only in OK - Mode!");
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel Dashboard : " + ex.Message, "Ok");
            }
        }
        #endregion

        #region External Functions
        /// <summary>
        /// Win32 GetKeyState returns a short whose high bit is set while the key is down. That is
        /// why the constructor tests whether the result is negative.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetKeyState(int nVirtKey);
        #endregion

    }
}
