/*
 * Connects the add-on to client-wide events: saved form data, menu clicks and right-clicks. The
 * constructor subscribes the three handlers and builds a Create Report menu item once. On each
 * right-click on a form whose type does not start with "TALLANIX", the right-click handler stores
 * that form's UID in LayoutHelper.LD.FormUID and attaches the item under menu "1280"; afterwards
 * it removes the item again. Choosing the item calls CreateReport, which builds layout and print
 * definitions for the stored form. After successful adds and updates, FormDataEvent records draft
 * entries, sets refresh flags, reloads cached data and completes and queues any pending
 * print-after-save request, all through static Globals fields.
 */
using System;
using SAPbouiCOM;
using LayoutHelper;
using TALLANIX.Logic;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using ComponentsMenuItem = SwissAddonFramework.UI.Components.MenuItem;
using Form = SwissAddonFramework.UI.Components.Form;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

using System.Xml;
using System.Threading;
using System.Collections;



namespace rensaFen.View
{
	/// <summary>
	/// Keeps no state besides the menu item; the handlers coordinate only through static fields of
	/// Globals and LayoutHelper.LD.
	/// </summary>
	class GlobalEvent
	{

        /// <summary>
        /// Created once in the constructor and reused: each right-click adds this same instance to
        /// menu "1280", and the following after-action removes it again by its UID.
        /// </summary>
        ComponentsMenuItem createReportMenu;


        public GlobalEvent()
        {

            // A failure in any step is caught so construction still succeeds; handlers subscribed
            // before the failing step stay subscribed, and the later steps are skipped.
            try
            {
                
                // FormDataEvent is subscribed first, so print-after-save and refresh handling
                // still work even if a later step throws.
                Global.FormDataEvent += FormDataEvent;
                Global.MenuEvent += new Global.MenuEventHandler(Global_MenuEvent);
                Global.RightClickEvent += new Global.RightClickHandler(Global_RightClickEvent);

                // The UID "SWALDCRRP" links this item to the check in Global_MenuEvent and to the
                // removal in Global_RightClickEvent; all three must match.
                createReportMenu = ComponentsMenuItem.CreateNew("SWALDCRRP");
                createReportMenu.Value = "Create Report";
                // The path is built by plain concatenation, so Globals.InstallFolder is expected
                // to end with a directory separator.
                createReportMenu.Image = Globals.InstallFolder + "ico\\DDOCWLINES.bmp";


            }
            catch (Exception ex)
            {
                StatusBar.WriteWarning("zenterel designer : Print after save needs at least SAP B1 2005 SP 01 in order to work!");
                Debug.WLine("zenterel Designer : Error in registerging Formdataevent." + ex.Message);
            }
            
        }

        private void Global_MenuEvent(ref MenuEvent pVal, ref bool bubbleEvent)
        {
            // Acts before the client handles the click and leaves bubbleEvent untouched, so the
            // client still processes the menu event afterwards.
            if (pVal.BeforeAction)
            {
                if (pVal.MenuUID == "SWALDCRRP")
                {
                    CreateReport(); 
                }
                 
                
            }
        }

        private void Global_RightClickEvent(ref ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            bubbleEvent = bubbleEvent;
            // Stays false for the after-action, which takes the removal branch below instead.
            bool addFlag = false;
            if (eventInfo.BeforeAction)
            {
                Form frm = Form.GetFormFromUID(eventInfo.FormUID);
                // Forms whose type begins with "TALLANIX" never get the Create Report entry.
                addFlag = !frm.Type.StartsWith("TALLANIX");

                if (addFlag)
                {
                    // Any exception from looking up menu "1280", adding the item or loading the
                    // menu is discarded, so the context menu simply opens without the entry.
                    try
                    {
                        // Stored before the menu is touched so that CreateReport, run later from
                        // the menu event, knows which form to build for; the value stays until the
                        // next qualifying right-click.
                        LayoutHelper.LD.FormUID = eventInfo.FormUID;
                        // Add Create Report Menu
                        ComponentsMenuItem mnu = Menu.MainMenu.MenuItems["1280"];
                        mnu.Enabled = true;
                        mnu.SubMenus.AddMenuItem(createReportMenu);
                        
                        mnu.Load();
                    }
                    catch (Exception)
                    {
                        
                    }
                }

            }
            else
            {
                // Removing the item after each right-click keeps it tied to the form that was
                // clicked; the Exists check skips forms where it was never added, such as TALLANIX
                // forms.
                if (Menu.MainMenu.Exists("SWALDCRRP"))
                {
                    Menu.MainMenu.MenuItems["1280"].SubMenus.Remove("SWALDCRRP");
                }
            }
        }

        /// <summary>
        /// Works on the form UID stored by the last qualifying right-click; with an empty UID it
        /// does nothing and gives no message.
        /// </summary>
        private void CreateReport()
        {
            // Without the TALLANIX_LAYOUT right the user gets a message and nothing is created.
            if (!(Globals.CheckUserRight("TALLANIX_LAYOUT")))
            {
                MessageBox.Show("You have no rights to change layout!", "Ok");
                return;
            }

            if (LayoutHelper.LD.FormUID != "")
            {
                GenerateLayout genLayout = new GenerateLayout(LayoutHelper.LD.FormUID);
                // An empty returned name means the layout definition failed; only a non-empty name
                // leads on to the print definition and the layout thread.
                string layName = genLayout.CreateLayoutDefinition();
                if (layName != "")
                {
                    StatusBar.WriteSucess("zenterel designer: Layoutdefinition " + genLayout.LayoutName + " created.");
                    // The print definition is created before PrepareLayoutThread is called with
                    // the new layout name.
                    genLayout.CreatePrintDefinition();
                    Globals.PrepareLayoutThread(null, layName, true, true, "",false);

                }
                else
                {
                    StatusBar.WriteError("zenterel designer: Layoutdefinition could not be created.");
                }
            }
        }

        /// <summary>
        /// Event, wenn Daten in SAP geändert wurden (z.B. über das UI aber auch DI-API)
        /// </summary>

        private void FormDataEvent(ref BusinessObjectInfo bi, ref bool BubbleEvent)
        {
            // Failed actions, and any event type other than add or update, are ignored entirely.
            if (bi.ActionSuccess)
            {
                if (bi.EventType == BoEventTypes.et_FORM_DATA_ADD || bi.EventType == BoEventTypes.et_FORM_DATA_UPDATE)
                {
                    // Exceptions not caught further in are discarded by the empty catch at the
                    // end, so no failure in this handler reaches the client.
                    try
                    {
                        if (!bi.BeforeAction)
                        {
                            if (bi.EventType == BoEventTypes.et_FORM_DATA_ADD || bi.EventType == BoEventTypes.et_FORM_DATA_UPDATE)
                            {
                                // For object type "112" after the action, the text of the
                                // ObjectKey root's first child is taken as the created entry, e.g.
                                // a root whose first child holds 15 yields "15".
                                if (bi.Type == "112")
                                {
                                    var xDoc = new XmlDocument();
                                    try
                                    {
                                        // A key that is not valid XML is logged and reported, and
                                        // the handler returns after a two-second pause, skipping
                                        // every branch below.
                                        xDoc.LoadXml(bi.ObjectKey);
                                    }
                                    catch (Exception ex)
                                    {
                                        Debug.WriteMessage("Error in B1 FormData Event. Msg : " + ex.Message + " B1 ObjectKey Value : " + bi.ObjectKey, Debug.DebugLevel.DEBUG);
                                        StatusBar.WriteError("Error in B1 FormData Event. B1 ObjectKey contains invalid value. Msg : " + ex.Message);
                                        System.Threading.Thread.Sleep(2000);
                                        return;
                                    }

                                    var xRoot = xDoc.SelectSingleNode("/*");
                                    var createdDraftDocEntry = xRoot.FirstChild.InnerText;

                                    // "NEEDSVALUE" is a marker set elsewhere: the first matching
                                    // save replaces it with its entry and event type; otherwise
                                    // the entry is only taken out of PreviewDraftsToDelete if it
                                    // is listed there.
                                    if (Globals.FlagDraftEntry=="NEEDSVALUE")
                                    {
                                        Globals.FlagDraftEntry = createdDraftDocEntry;
                                        Globals.FlagDraftEventType = bi.EventType;
                                    }
                                    else
                                    {
                                        if (Globals.PreviewDraftsToDelete.Contains(createdDraftDocEntry))
                                        {
                                            Globals.PreviewDraftsToDelete.Remove(createdDraftDocEntry);
                                        }
                                    }
                                }
                            }

                        }

                        // Only the first matching branch of this chain runs, and type "112" saves
                        // fall through into it too. Here both refresh flags are set before the key
                        // is parsed, so a malformed key still leaves them set and its exception is
                        // dropped by the outer catch.
                        if (bi.FormTypeEx == "957")
                        {
                            Globals.LayoutFormNeedsRefresh = true;
                            Globals.PrintdefFormNeedsRefresh = true;

                            var xDoc = new XmlDocument();
                            xDoc.LoadXml(bi.ObjectKey);
                            var xRoot = xDoc.SelectSingleNode("/*");
                            Globals.lastSavedQueryId =  xRoot.FirstChild.InnerText;

                        }
                        else if (bi.FormTypeEx == "TALLANIX_PRNDEF")
                        {
                            Globals.LayoutFormNeedsRefresh = true;
                            Globals.PrintdefFormNeedsRefresh = true;
                        }
                        // the parameter, form type and text objects are edited in the client's default forms
                        // of their UDOs (form type UDO_FT_<code>): they are known by the object
                        else if (bi.Type == "TALLANIX_PARAM")
                        {
                            // The refresh flag is set on every successful event of this type,
                            // while the parameter types are reloaded only after an add or update.
                            Globals.LayoutFormNeedsRefresh = true;
                            if (!bi.BeforeAction)
                            {
                                if (bi.EventType == BoEventTypes.et_FORM_DATA_ADD || bi.EventType == BoEventTypes.et_FORM_DATA_UPDATE)
                                {
                                    Globals.RefreshParameterTypes();
                                }
                            }
                        }
                        else if (bi.Type == "TALLANIX_FORMTYPE")
                        {
                            Globals.LayoutFormNeedsRefresh = true;
                            Globals.PrintdefFormNeedsRefresh = true;
                            // Category data is reloaded straight away, while the flags mark the
                            // open layout and print-definition forms as needing a refresh.
                            Globals.RefreshCategories();
                        }
                        else if (bi.Type == "TALLANIX_TEXT" || bi.FormTypeEx == "60422")
                        {
                            // Saves of either the text object or form "60422" reload the text
                            // table used by LayoutHelper.
                            LayoutHelper.Settings.RefreshTextTable();
                        }
                        else if (bi.FormTypeEx == "TALLANIX_LAYOUT")
                        {
                            Globals.PrintdefFormNeedsRefresh = true;
                        }
                        else if (bi.FormTypeEx == "60014" && Globals.dunnWizardId != "")
                        {
                            // The stored id is used once and then cleared, so a later save of the
                            // same form type does not open the layout again.
                            LayoutOpener.OpenLayout(LayoutOpener.OpenLayoutModes.UserQuery, "60014", "DunnName", Globals.dunnWizardId);
                            Globals.dunnWizardId = "";
                        }
                        else if (bi.EventType == BoEventTypes.et_FORM_DATA_ADD && bi.ActionSuccess && !bi.BeforeAction)
                        {
                            if(bi.Type != "112")
                            {
                                // Workaround for Hanging print
                                if (Globals.prnSavePr == null)
                                {
                                    return;
                                }

                                Debug.WriteMessage("zenterel designer : FormDataAdd executed and PrintAfterSave Object found", Debug.DebugLevel.INFO);
                                // find right sql table
                                AfterSaveObject afterSaveObject = Globals.GetAfterSaveObject(bi.FormTypeEx);

                                string tbl = "";
                                if (afterSaveObject != null)
                                {
                                    tbl = afterSaveObject.DBTable;
                                }


                                if (afterSaveObject != null && afterSaveObject.ObjectId == "191")
                                {
                                    // Object id "191" always uses table "SCL", whatever DBTable
                                    // holds.
                                    tbl = "SCL";
                                }
                                if (tbl != "")
                                {
                                    // The "O" prefix completes the table name, e.g. a DBTable of
                                    // "RDR" becomes "ORDR" and "SCL" becomes "OSCL".
                                    tbl = "O" + tbl;
                                    // Ermitteln des verwendeten Schlüsselfeldes
                                    var xDoc = new XmlDocument();
                                    try
                                    {
                                        xDoc.LoadXml(bi.ObjectKey);
                                    }
                                    catch (Exception ex)
                                    {
                                        Debug.WriteMessage("Error in B1 FormData Event. Msg : " + ex.Message + " B1 ObjectKey Value : " + bi.ObjectKey, Debug.DebugLevel.DEBUG);
                                        StatusBar.WriteError("Error in B1 FormData Event. B1 ObjectKey contains invalid value. Msg : " + ex.Message);
                                        System.Threading.Thread.Sleep(2000);
                                        // Returning here skips both places that clear
                                        // Globals.prnSavePr, so the pending request stays set
                                        // after an unparsable key.
                                        return;
                                    }
                                    var xRoot = xDoc.SelectSingleNode("/*");
                                    try
                                    {
                                        var fieldName = "";
                                        var fieldValue = "";
                                        try
                                        {
                                            fieldName = "";
                                            fieldValue = "";


                                            var fieldNameDefault = xRoot.FirstChild.Name;
                                            // The listed object types use fixed key columns; any
                                            // other type uses the element name of the key's first
                                            // child, e.g. a first child <DocEntry> gives column
                                            // DocEntry.
                                            switch (bi.Type)
                                            {
                                                case "191":
                                                    fieldName = "callID";
                                                    break;

                                                case "202":
                                                    fieldName = "DocEntry";
                                                    break;
                                                case "97":
                                                    fieldName = "OpprId";
                                                    break;
                                                case "156":
                                                    fieldName = "AbsEntry";
                                                    break;
                                                case "33":
                                                    fieldName = "ClgCode";
                                                    break;
                                                case "66":
                                                    fieldName = "Code";
                                                    break;
                                                default:

                                                    fieldName = fieldNameDefault;

                                                    break;
                                            }

                                            fieldValue = xRoot.FirstChild.InnerText;

                                            // Schauen, ob Eintrag existiert
                                            bool rowFound = false;
                                            string fvq = fieldValue;
                                            // decimal.TryParse follows the current culture, so
                                            // what counts as numeric here depends on it.
                                            decimal fieldValueTest;
                                            // only quote string values
                                            if (!(decimal.TryParse(fieldValue, out fieldValueTest)))
                                            {
                                                // Numeric values go into the query unquoted; others
                                                // are wrapped in single quotes with embedded quotes
                                                // doubled, e.g. 42 stays 42 while O'Brien becomes
                                                // 'O''Brien'.
                                                fvq = "'" + fieldValue.Replace("'", "''") + "'";
                                            }

                                            // Table and column are bracketed; only when the saved
                                            // key is found as a row in that table does printing go
                                            // on.
                                            using (var rs = QueryUtils.ExecuteQueries("SELECT [" + fieldName + "] FROM [" + tbl + "] WHERE [" + fieldName + "]=" + fvq, true))
                                            {
                                                rowFound = (rs.HasRows);
                                            }

                                            // http://answers.sap.com/questions/8785845/emp-customer-contact-call-control.html
                                            switch (bi.Type)
                                            {
                                                // For type "66" the lookup above used column Code,
                                                // but the parameter set below is named after the
                                                // key's own element.
                                                case "66":
                                                    fieldName = fieldNameDefault; break;
                                            }

                                            if (rowFound)
                                            {
                                                string sql = "";

                                                // FormTypeEx ist der B1-Referenz-Wert
                                                string formtyp = bi.FormTypeEx;
                                                // The mapped form type is used only by the
                                                // LayoutOpener call in the else branch.
                                                formtyp = Globals.MapAfterSaveFormType(formtyp);


                                                Debug.WriteMessage("zenterel designer : PrintAfterSave Infos. bi Type: " + bi.Type + " bi xml: " + bi.ObjectKey + " sql: " + sql + " FormTypeEx: " + bi.FormTypeEx, Debug.DebugLevel.INFO);
                                                if (Globals.prnSavePr != null)
                                                {
                                                    // The first entry of paramList holds the request's
                                                    // parameters: DocNum, if present, is emptied, and
                                                    // the key parameter is overwritten or added with
                                                    // type "A", e.g. DocEntry gets "15", before the list
                                                    // is verified and the request queued.
                                                    Hashtable paramList = (Hashtable)Globals.prnSavePr.paramList[0];
                                                    if (paramList.Contains("DocNum"))
                                                    {
                                                        ((FormParam)paramList["DocNum"]).paramVal = "";
                                                    }
                                                    if (paramList.Contains(fieldName))
                                                    {
                                                        ((FormParam)paramList[fieldName]).paramVal = fieldValue;
                                                    }
                                                    else
                                                    {
                                                        paramList.Add(fieldName, new FormParam(0, fieldName, "A", fieldValue));
                                                    }

                                                    Globals.VerifyParams(paramList);
                                                    WorkerQueue.GetQueue().Enqueue(Globals.prnSavePr);
                                                }
                                                else
                                                {
                                                    LayoutOpener.OpenLayout(LayoutOpener.OpenLayoutModes.PrnAfterSave, formtyp, new string[] { fieldName, fieldValue, "AfterSave", "Y" });
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Failures in the lookup, the parameter update or the
                                            // queuing are logged and shown on the status bar; the
                                            // finally still clears the pending request.
                                            string msg = "zenterel designer : Error in Print after Save. " + ex.Message;
                                            Debug.WriteMessage(msg, Debug.DebugLevel.DEBUG);
                                            StatusBar.WriteError(msg);
                                        }
                                    }
                                    finally
                                    {
                                        // Clears the request on every path through the inner try,
                                        // so it is used by at most one save.
                                        Globals.prnSavePr = null;
                                    }
                                }
                            }
                            // Also clears the request when no table was found and the block above
                            // was skipped.
                            Globals.prnSavePr = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
	}
}
