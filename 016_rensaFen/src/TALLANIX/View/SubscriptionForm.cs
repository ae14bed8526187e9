/*
 * Runs a subscription setup form. The constructor pauses running subscriptions, looks up the
 * form's items and hooks handlers to them. The form-close handler removes those handlers and
 * registers subscriptions again. The user's SQL query is run to collect its column names into a
 * shared sorted list, which feeds the choose-from-list queries, the parameter-mapping combo box
 * and the auto-mapping. Each subscription owns a print definition, copied from a template when
 * first needed and found by NameId, whose report lines and parameter mappings are written back to
 * user tables. Many handlers end by calling FormState, which shows or hides item groups by moving
 * them to an unused pane.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using static SwissAddonFramework.UI.Components.Menu;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Collections;
using rensaFen.PrintHandlers;
using System.Xml;
using rensaFen.DI;
using SwissAddonFramework.UI.Dialogs;
using System.Data.Common;
using LayoutHelper;
using SwissAddonFramework.Language;
using System.Runtime.InteropServices;
using System.Data;

namespace TALLANIX.View
{
    public class SubscriptionForm
    {
        private Form frm;
        private OptionButton occurs1;
        private OptionButton occurs2;
        private OptionButton occurs3;

        private CheckBox email;
        private CheckBox export;
        private CheckBox print;

        private ComboBox trigger;

        private PictureBox cflButton;

        private Grid docs;
        private Grid docSel;

        private TextEdit recSeconds;
        private TextEdit nameId;
        private TextEdit querytxt;

        private TextEdit fromAddress;
        private TextEdit toAddress;
        private TextEdit subject;
        private TextEdit emailtext;

        private TextEdit startTime;

        private TextEdit executedEnd;

        private TextEdit nrOfOcc;

        private TextEdit layoutPreselect;

        private Button advanced;
        private Button checkQuery;
        private Button autoMap;
        private Button preview;
        private Button startSubscription;

        private ChooseFromList cfl;

        /// <summary>
        /// Count of report lines in the print definition, refreshed by FormState. Above one, it
        /// shows the layout preselect fields and makes the file name fields depend on a preselect
        /// being set.
        /// </summary>
        private int nrOfReportsSelected;

        private bool docsExpanded = false;
        private bool queryOk = false;

        /// <summary>
        /// Maps an item UID to the pane it was designed on. The entry is recorded the first time
        /// SetVisible touches the item, so an item hidden on pane 99 can be put back.
        /// </summary>
        Hashtable originalPanes = new Hashtable(20);

        /// <summary>
        /// Column names from the last run of the user query, stored as keys with empty values.
        /// Being sorted, the combo box and CFL entries come out in name order. CheckQuery and every
        /// form data event empty it, and FormState reruns the query when it is empty.
        /// </summary>
        private SortedList columns = new SortedList();
        /// <summary>
        /// Flat key/value list for the FType choose-from-list: each even index is a key and the
        /// following entry is the value shown for it.
        /// </summary>
        private ArrayList formtypes = new ArrayList();

        /// <summary>
        /// Choose-from-list SQL per field id, where the id is the item UID without its first
        /// letter. CFLQuery rebuilds these entries.
        /// </summary>
        private Hashtable cflQueries = new Hashtable();

        /// <summary>
        /// Code of the print definition whose NameId equals this subscription's NameId. It stays
        /// empty until FormState finds one or CheckPrintDef creates one.
        /// </summary>
        private string printDefCode;

        /// <summary>
        /// NameId captured when the field gains focus. HandleNameId uses it to rename the print
        /// definition that still carries the old value.
        /// </summary>
        private string oldNameIdValue = "";

        /// <summary>
        /// Layout code passed to the constructor. When not empty, it becomes the only report line
        /// of a newly created print definition.
        /// </summary>
        private string layoutToSubscribe = "";

        private string fix =  LanguageManager.T("TALLANIX", "Static");
        private string standard = LanguageManager.T("TALLANIX", "Default");

        /// <summary>
        /// Must be given an already opened form. Subscriptions stay paused for as long as this form
        /// is open, and HandleFormClose registers them again.
        /// </summary>
        public SubscriptionForm(Form f, string layoutCode)
        {
            SubscriptionHandler.StopSubscriptions();
            
            layoutToSubscribe = layoutCode;

            // Clearing the form's handlers, and removing the menu handler before adding it, keep a
            // reopened form from firing each handler twice.
            f.RemoveAllHandlers();

            MainMenu.MenuItems["1282"].RemoveHandler(HandleAddPressed);

            MainMenu.MenuItems["1282"].AddHandler_Click(null, HandleAddPressed);

            frm = f;

            // HandleFormData empties the column list on the data events it receives and refreshes
            // state on Load. HandleFormUpdate writes the print definition and mappings back on
            // Update.
            f.AddHandler_FormData(Form.FormDataType.All, null, HandleFormData);
            f.AddHandler_Close(ModeComponent.FormModes.All, HandleFormClose);

            f.AddHandler_FormData(Form.FormDataType.Update,null,HandleFormUpdate);

            Button.GetFromUID(f, "1");

            occurs1 = OptionButton.GetFromUID(f, "oEA1");
            occurs2 = OptionButton.GetFromUID(f, "oEA2");
            occurs3 = OptionButton.GetFromUID(f, "oEA3");

            email = CheckBox.GetFromUID(f, "cEmail");
            export = CheckBox.GetFromUID(f, "cExport");
            print = CheckBox.GetFromUID(f, "cPrint");

            trigger = ComboBox.GetFromUID(f, "cInterval");

            layoutPreselect = TextEdit.GetFromUID(f, "tLayDef");

            fromAddress = TextEdit.GetFromUID(f, "tColFrom");
            toAddress = TextEdit.GetFromUID(f, "tColAdrTo");
            subject = TextEdit.GetFromUID(f, "tColSubj");
            emailtext = TextEdit.GetFromUID(f, "tColEText");

            cflButton = PictureBox.GetFromUID(f, "bUser");

            advanced = Button.GetFromUID(frm, "bAdvanced");
            checkQuery = Button.GetFromUID(frm, "bChkQuery");
            autoMap = Button.GetFromUID(frm, "bAutoMap");
            preview = Button.GetFromUID(frm, "bPreview");
            startSubscription = Button.GetFromUID(frm, "bStart");

            cflButton.AddHandler_ItemPressed(ModeComponent.FormModes.All,HandleUserCFLPressed);

            advanced.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleAdvancedPressed);
            
            checkQuery.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleCheckQueryPressed);

            autoMap.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleAutoMapPressed);

            preview.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandlePreviewPressed);

            startSubscription.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleStartSubscriptionPressed);

            Button.GetFromUID(frm, "bReset").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleResetPressed);

            docs = Grid.GetFromUID(frm, "grdReports");
            docSel = Grid.GetFromUID(frm, "grdParams");

            nameId = TextEdit.GetFromUID(frm, "tNameId");
            recSeconds = TextEdit.GetFromUID(frm, "tRecS");
            querytxt   = TextEdit.GetFromUID(frm, "tQuery");
            
            startTime = TextEdit.GetFromUID(f, "tStartTime");
            
            executedEnd = TextEdit.GetFromUID(f, "tExecuted");
            nrOfOcc = TextEdit.GetFromUID(f, "tNrOfRuns");
            
            // These Validate handlers can keep the cursor in the field by setting ExecuteSAPAction
            // to false.
            nameId.AddHandler_Validate(ModeComponent.FormModes.All,HandleNameId);
            recSeconds.AddHandler_Validate(ModeComponent.FormModes.All, HandleRecSeconds);
            nameId.AddHandler_GotFocus(ModeComponent.FormModes.All, null, NameIdGotFocus);
            startTime.AddHandler_Validate(ModeComponent.FormModes.All, HandleStartTime);


            //Plain radio buttons
            occurs1.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleOccursPressed);
            occurs2.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleOccursPressed);
            occurs3.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleOccursPressed);

            email.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleEmailPressed);
            export.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandleExportPressed);
            print.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, HandlePrintPressed);

            trigger.AddHandler_Select(ModeComponent.FormModes.All,null, HandleTriggerSelect);

            // Folder clicks switch tabs, and each tab handler can cancel the switch when NameId is
            // empty.
            Folder.GetFromUID(frm, "pDocType").AddHandler_Click(ModeComponent.FormModes.All, DocumentsTabSelected);
            Folder.GetFromUID(frm, "pDocSel").AddHandler_Click(ModeComponent.FormModes.All, SelectDocumentsTabSelected);
            Folder.GetFromUID(frm, "pActions").AddHandler_Click(ModeComponent.FormModes.All, ActionsTabSelected);

            // All choose-from-list pictures share one handler, which derives the field id from the
            // UID. For example, bColFrom runs query ColFrom and fills tColFrom.
            PictureBox.GetFromUID(frm, "bFType").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bFreeText").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bColAdrTo").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bColFrom").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bColSubj").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bColEText").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bFilename").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm, "bGroupBy").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bLayDef").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);
            PictureBox.GetFromUID(frm,"bColExport").AddHandler_ItemPressed(ModeComponent.FormModes.All, cflButtonPressed);




            // The first pair offers an empty key shown as None. Each form type row then adds the
            // key 'U_FormType (Name)' with Name as its shown value.
            formtypes.Add("");
            formtypes.Add("None");

            string query = "SELECT DISTINCT [U_FormType],[Name] FROM [@TALLANIX_FORMTYPE] ORDER BY [U_FormType]";

            using (DbDataReader r = QueryUtils.ExecuteQueries(query, true))
            {
                while (r.Read())
                {
                    string name = r["Name"].ToString();
                    formtypes.Add(r["U_FormType"].ToString() + " (" + name + ")");
                    formtypes.Add(name);
                }
            }


            // Runs the query check and sets the initial visibility once all fields and handlers
            // are in place.
            FormState();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: it's becomes
        /// it''s. Null stays null, and string concatenation then adds nothing to the SQL text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Asks first, and Button2 is the Cancel choice. For a saved record it clears both trigger
        /// dates and sets the run counter to zero, then mirrors this on the form, where the cleared
        /// date shows as the formatted default DateTime. Nothing changes while the code field is
        /// empty.
        /// </summary>
        void HandleResetPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            if (MessageBox.Show(LanguageManager.T("TALLANIX", "Reset trigger date and counter?"), "Ok",LanguageManager.T("TALLANIX", "Cancel")) == MessageBox.Buttons.Button2)
            {
                return;
            }

            string code = EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value);
            if (!String.IsNullOrEmpty(code))
            {
                SQL.ExecuteNonQuery(QueryUtils.FormatQuery("UPDATE  [@TALLANIX_SUBSCR2] SET [U_T_ExeEndD] = NULL, [U_T_StartDate] = NULL, [U_NrOfRuns] = 0 WHERE  [Code] = '" + code + "'"));
                executedEnd.Value = new DateTime().ToString("f");
                nrOfOcc.Value = "0";
            }
        }

        /// <summary>
        /// Works only in OK mode, so the stored record matches the form. It flags the subscription
        /// active and closes the form, whose close handler then registers subscriptions again so
        /// the activation takes effect.
        /// </summary>
        private void HandleStartSubscriptionPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            
            if (e.Form.Mode != ModeComponent.FormModes.OK)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX","Only works in Ok - Mode..."));
                return;
            }

            SQL.ExecuteNonQuery(QueryUtils.FormatQuery("UPDATE [@TALLANIX_SUBSCR2] SET [U_Active] = 'Y' WHERE [Code] = '" + EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value) + "'"));
            frm.Close();
        }
        /// <summary>
        /// Runs the current subscription at once through SubscriptionHandler, with its second
        /// argument set to true. OK mode is required so the stored record matches the form. A
        /// failure is shown in a message box and does not reach the caller.
        /// </summary>
        private void HandlePreviewPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            if (e.Form.Mode!=    ModeComponent.FormModes.OK)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "Only works in Ok - Mode..."));
                return;
            }

            try
            {
                SubscriptionHandler.ExecuteSubscription(TextEdit.GetFromUID(frm, "txtCode").Value, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "OK");
            }
        }



        void cfl_GeneralChooseFromListEvent(ChooseFromListEvent e)
        {
            e.ChooseFromList.ChooseFromListEvent -= new ChooseFromList.ChooseFromListHandler(cfl_GeneralChooseFromListEvent);
            if ("tLayDef;tColAdrTo;tColFrom;tColSubj;tColEText".Contains(e.TargetItem.UniqueID))
            {
                FormState();
            }
        }

            /// <summary>
            /// Lists all users by code and name with multiple selection. The chosen codes go to
            /// tUser through cfl_ChooseFromListEvent.
            /// </summary>
            private void HandleUserCFLPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            //Manual Query Method
            string query = "SELECT [USER_CODE],[U_NAME] FROM [OUSR]";

            ChooseFromList.SQLQuery sQuery = new ChooseFromList.SQLQuery(query);
            ChooseFromList ccfl = new ChooseFromList(sQuery, "USER_CODE",true,true);

            ccfl.ChooseFromListEvent += new ChooseFromList.ChooseFromListHandler(cfl_ChooseFromListEvent);
            ccfl.ShowInstance(false);
        }

        /// <summary>
        /// Joins the chosen user codes with semicolons and trims the trailing one, so picking A and
        /// B gives 'A;B'. Empty result dictionaries are skipped, and an empty selection leaves
        /// tUser unchanged.
        /// </summary>
        private void cfl_ChooseFromListEvent(ChooseFromListEvent e)
        {
            e.ChooseFromList.ChooseFromListEvent -= new ChooseFromList.ChooseFromListHandler(cfl_ChooseFromListEvent);

            string users = "";
            foreach (Dictionary<string, string> d in e.Results)
            {
                if (d.Count > 0)
                {
                    users += d[e.ChooseFromList.PrimaryFieldName] + ";";
                }
            }

            if (users != "")
            {
                TextEdit.GetFromUID(frm, "tUser").Value = users.Substring(0, users.Length - 1);
            }
        }

        /// <summary>
        /// Same check as the silent runs, but with progress, errors and success reported to the
        /// user.
        /// </summary>
        void HandleCheckQueryPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            CheckQuery(true);
        }
        /// <summary>
        /// Opens the print definition form through its menu and loads this subscription's
        /// definition there. It types printDefCode into that form's normally disabled code field,
        /// presses item 1, then disables the field again.
        /// </summary>
        void HandleAdvancedPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            MainMenu.Activate("TALLANIX_DEF");
            Form f = Form.GetActiveForm();
            Item.GetFromUID(f, "txtCode").Enabled = true;
            TextEdit.GetFromUID(f, "txtCode").Value = printDefCode;
            Item.GetFromUID(f, "1").Click(Item.ClickType.Regular);
            Item.GetFromUID(f, "txtCode").Enabled = false;
        }

        void HandleAutoMapPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed e)
        {
            CheckQuery(false);
            if (!queryOk)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "Query needs to be fixed first..."));
                return;
            }

            SwissAddonFramework.Messaging.StatusBar.WriteSucess(LanguageManager.T("TALLANIX", "Mapping Columns..."));

            bool onechanged = false;
            bool setNonempty = false;
            // Non-leaf rows of the parameter grid are skipped.
            for (int i = 0; i < docSel.Rows.Count; i++)
			{
			    if (docSel.Rows.IsLeaf(i))
                {
                    string key = docSel.GetValue("Key", i);
                    string mapTo = docSel.GetValue("MappedTo",i);
                    if (key != mapTo)
                    {
                        if (!setNonempty && !String.IsNullOrEmpty(mapTo))
                        {
                            if (MessageBox.Show(LanguageManager.T("TALLANIX", "Overwrite existing mapping?"), "Ok",LanguageManager.T("TALLANIX", "Cancel")) == MessageBox.Buttons.Button2)
                            {
                                return;
                            }
                            setNonempty = true;
                        }

                        // The '@Q: ' prefix marks a value taken from a query column, the same form
                        // the combo box entries and CFL queries use.
                        string newValue = "@Q: " + key;

                        if (columns.Contains(key))
                        {
                            onechanged = true;
                            docSel.SetValue("MappedTo", i, newValue);
                        }
                        
                    }
			    }
            }

            if (onechanged)
            {
                frm.Mode = ModeComponent.FormModes.Update;
            }
        }

        /// <summary>
        /// Fires for the menu entry hooked in the constructor and refreshes visibility for the new
        /// record.
        /// </summary>
        private void HandleAddPressed(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            FormState();
        }

        /// <summary>
        /// Remembers the value before editing so a rename can find the old print definition.
        /// </summary>
        void NameIdGotFocus(GotFocus e)
        {
            oldNameIdValue = nameId.Value;
        }

        /// <summary>
        /// Expects exactly five characters: two digits, a colon and two digits, such as 09:30. Each
        /// failing check writes the same error and keeps the cursor in the field.
        /// </summary>
        void HandleStartTime(Validate e)
        {
            string t = startTime.Value;

            string error = LanguageManager.T("TALLANIX", "Start time needs to be in the format HH:MM");
            // Returning on a wrong length first keeps the following Substring calls within the
            // string.
            if (t.Length != 5)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(error);
                e.ExecuteSAPAction = false;
                return;
            }

            int i = 0;
            if (!int.TryParse(t.Substring(0, 2), out i))
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(error);
                e.ExecuteSAPAction = false;
            }

            if (!int.TryParse(t.Substring(3, 2), out i))
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(error);
                e.ExecuteSAPAction = false;
            }

            if (t.Substring(2, 1) != ":")
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(error);
                e.ExecuteSAPAction = false;
            }

        }

        /// <summary>
        /// Runs only when the value changed. A blank entry becomes 30. The seconds are turned into
        /// milliseconds and compared with the check interval constant, and the error message shows
        /// that constant in seconds. For example, 30 gives 30000 and is refused whenever the
        /// constant is larger than 30000.
        /// </summary>
        void HandleRecSeconds(Validate e)
        {
            if (!e.ItemChanged)
            {
                return;
            }

            if (string.IsNullOrEmpty(recSeconds.Value))
            {
                recSeconds.Value = "30";
            }

            

            int value = int.Parse(recSeconds.Value);

            if (value * 1000 < SubscriptionHandler.CONST_CHECK_INTERVAL)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError("Frequency can not be smaller than " + (SubscriptionHandler.CONST_CHECK_INTERVAL / 1000) + " seconds!");
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Runs when NameId changes. The value must be non-empty and not already used by a
        /// subscription row. A rename also renames the print definition carrying the old NameId. In
        /// Add or Update mode the record is then saved through item 1 and menu 1291 is activated.
        /// CheckPrintDef then makes sure a print definition exists, and the Advanced button is
        /// shown.
        /// </summary>
        void HandleNameId(Validate e)
        {
            if (!e.ItemChanged)
            {
                return;
            }

            bool isNotEmpty = CheckNameId();

            if (!isNotEmpty)
            {
                e.ExecuteSAPAction = false;
                return;
            }

            // Any subscription row already holding this NameId vetoes the change.
            int countNameIds = (int)SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT CAST(COUNT(*) AS INT) FROM [@TALLANIX_SUBSCR2] WHERE [U_NameId] = '" + EscapeSql(nameId.Value) + "'"));

            if (countNameIds > 0)
            {
                e.ExecuteSAPAction = false;
                SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX","NameId needs to be unique..."));
                return;
            }

            // Only a real rename of a previously filled value touches print definitions of type
            // SB.
            if (!String.IsNullOrEmpty(oldNameIdValue) && nameId.Value != oldNameIdValue)
            {
                SQL.ExecuteScalar("UPDATE [@TALLANIX_PRNDEF] SET [U_NameId] = '" + EscapeSql(nameId.Value) + "' WHERE [U_NameId] = '" + EscapeSql(oldNameIdValue) + "' AND [U_DefType] = 'SB'");
            }

            if (frm.Mode == ModeComponent.FormModes.Add || frm.Mode == ModeComponent.FormModes.Update)
            {
                Item.GetFromUID(frm, "1").Click(Item.ClickType.Regular);
                MainMenu.Activate("1291");
            }

            CheckPrintDef();

            SetVisible(true, new string[] { "bAdvanced"});
        }

        /// <summary>
        /// Returns false and writes an error when NameId is empty. Tab switches and NameId
        /// validation use it as a gate.
        /// </summary>
        bool CheckNameId()
        {
            if (string.IsNullOrEmpty(nameId.Value))
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "NameId is required at this stage..."));
                return false;
            }


            return true;
        }

        /// <summary>
        /// Requires a NameId. It makes sure the print definition exists before reloading the report
        /// grid, whose Selected column is computed from that definition.
        /// </summary>
        void DocumentsTabSelected(Click e)
        {
            bool isNameId = CheckNameId();

            if (!isNameId)
            {
                e.ExecuteSAPAction = false;
                return;
            }

            CheckPrintDef();
            RefreshDocuments();
        }

        /// <summary>
        /// Writes each mapped leaf row of the parameter grid to the mapping table under this
        /// subscription code. The stored row for the same layout and key is deleted, then
        /// reinserted with the next LineId. Afterwards, stored rows whose layout id and key are not
        /// among the mapped ones are deleted, so clearing a mapping in the grid removes it. Errors
        /// are shown in a message box.
        /// </summary>
        void SyncParameter()
        {
            try
            {
                string layouts = "";

                string code = EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value);

                for (int i = 0; i < docSel.Rows.Count; i++)
                {
                    if (docSel.Rows.IsLeaf(i))
                    {
                        string key = EscapeSql(docSel.GetValue("Key", i));
                        string mapTo = docSel.GetValue("MappedTo", i);
                        string layoutId = EscapeSql(docSel.GetValue("Code", i));
                        
                        if (!String.IsNullOrEmpty(mapTo))
                        {
                            // Builds the IN list from the layout id and key run together. Layout
                            // L1 with key CardCode gives 'L1CardCode', which matches the
                            // concatenation used in the cleanup delete below.
                            layouts += "'" + layoutId + key + "',";

                            SQL.ExecuteNonQuery(Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@TALLANIX_SUBSCRPARAM2] WHERE [Code] = '" + code + "' AND [U_LayoutId] = '" + layoutId + "' AND [U_ParamKey] = '" + key + "'"));
                            // addDataDML takes SQL expressions, so text values carry their own
                            // quotes while LineId goes in bare.
                            UserTable ut = new UserTable("TALLANIX_SUBSCRPARAM2");
                            int id = LayoutManagement.ObjectNextLineId("Code", code, "SUBSCRPARAM2", "U_Column");
                            ut.addDataDML("Code", "'" + code + "'");
                            ut.addDataDML("LineId", id.ToString());
                            ut.addDataDML("U_Column", "'" + EscapeSql(mapTo) + "'");
                            ut.addDataDML("U_LayoutId", "'" + layoutId + "'");
                            ut.addDataDML("U_ParamKey", "'" + key + "'");
                            id++;
                            ut.addChildRowDML("TALLANIX_SUBSCR2");
                            ut = null;
                        }
                    }
                }

                // With no mapped row the list stays empty and this cleanup is skipped, so earlier
                // stored mappings remain.
                if (!String.IsNullOrEmpty(layouts))
                {
                    layouts = layouts.Substring(0, layouts.Length - 1);
                    string deleteSubScPar = "DELETE FROM [@TALLANIX_SUBSCRPARAM2] WHERE [Code] = '" + code + "' AND ([U_LayoutId] /**/+  [U_ParamKey]) NOT IN (" + layouts + ")";
                    deleteSubScPar = SwissAddonFramework.Utils.Hana.ConvertSqlQuery2HanaQuery(deleteSubScPar);
                    SQL.ExecuteNonQuery(deleteSubScPar);
                }

               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Makes the print definition's report lines match the checked rows of the report grid.
        /// Missing layouts are appended through AddLayoutToPrintdef, and lines for unchecked
        /// layouts are deleted. If nothing is checked the delete is skipped and the existing lines
        /// stay. Errors go to a message box.
        /// </summary>
        void SyncPrintDef()
        {
            try
            {
                string layouts = "";

                for (int i = 0; i < docs.Rows.Count; i++)
                {
                    if (docs.Rows.IsLeaf(i) && docs.GetValue("Selected", i) == "Y")
                    {
                        string layoutId = docs.GetValue("Code", i);
                        layouts += "'" + EscapeSql(layoutId) + "',";

                        // Checks whether this layout is already a report line, so a layout is
                        // never added twice.
                        int countLayouts = (int)SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT CAST(COUNT(*) AS INT) FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + printDefCode + "' AND [U_LayoutId] = '" + EscapeSql(layoutId) + "'"));

                        if (countLayouts < 1)
                        {
                            AddLayoutToPrintdef(layoutId);
                        }
                    }
                }

                // Trims the trailing comma, then keeps only the checked layouts.
                if (!String.IsNullOrEmpty(layouts))
                {
                    layouts = layouts.Substring(0, layouts.Length - 1);
                    SQL.ExecuteNonQuery(Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + printDefCode + "' AND [U_LayoutId] NOT IN (" + layouts + ")"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Appends one report line for the layout to the print definition in printDefCode, using
        /// the next free LineId. The count query is the internal key of saved query TALLANIX_1 in
        /// category TALLANIX_Copy, inserted unquoted. Free text and export file name get fixed
        /// bracketed token strings.
        /// </summary>
        private void AddLayoutToPrintdef(string layoutCode)
        {
            UserTable ut = new UserTable("TALLANIX_PRNDEFORD");
            int id = LayoutManagement.ObjectNextLineId("Code", printDefCode, "PRNDEFORD", "U_LayoutId");
            ut.addDataDML("Code", "'" + printDefCode + "'");
            ut.addDataDML("LineId", id.ToString());
            ut.addDataDML("U_LayoutId", "'" + EscapeSql(layoutCode) + "'");

            string countqueryId = LD.QueryData("SELECT T2.[IntrnalKey] FROM [OQCN] T1 INNER JOIN [OUQR] T2 ON T1.[CategoryId] = T2.[QCategory] WHERE T1.[CatName] = 'TALLANIX_Copy' AND T2.[QName] = 'TALLANIX_1'", true);

            ut.addDataDML("U_CountMSQL", countqueryId);
            ut.addDataDML("U_FreeText1", "'[%SWA_LD_SubscrFreeText@=]'");
            ut.addDataDML("U_EFileName", "'[%TALLANIX_SubscrFileName@=]'");
            id++;
            ut.addChildRowDML("TALLANIX_PRNDEF");
            ut = null;
        }

        /// <summary>
        /// Does nothing once printDefCode is known. Otherwise it copies the SB print definition
        /// whose NameId is TALLANIX_TemplateSubscription and names the copy after the form's Name
        /// and NameId. It deletes the report lines the copy inherited and adds the constructor's
        /// layout, if any, as the only line. A missing template is reported on the status bar
        /// before the copy is attempted.
        /// </summary>
        private void CheckPrintDef()
        {
            if (string.IsNullOrEmpty(printDefCode))
            {
                string baseCode =  (string)SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [U_DefType] = 'SB' AND [U_NameId] = 'TALLANIX_TemplateSubscription'"));

                if (string.IsNullOrEmpty(baseCode))
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "No Printdef Template for Subscription found..."));
                }


                // The copy is renamed to this NameId before its lines are cleared, so later
                // lookups by NameId in FormState and the grid queries find it.
                printDefCode = TALLANIX.Logic.GenerateLayout.CopyPrintDefinition(baseCode);


                SQL.ExecuteNonQuery(Hana.ConvertSqlQuery2HanaQuery("UPDATE [@TALLANIX_PRNDEF] SET [Name] = '" + EscapeSql(TextEdit.GetFromUID(frm, "tName").Value) + "',[U_NameId] = '" + EscapeSql(nameId.Value) + "', [U_DefType] = 'SB' WHERE [Code] = '" + printDefCode + "'"));
                SQL.ExecuteNonQuery(Hana.ConvertSqlQuery2HanaQuery("DELETE FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + printDefCode + "'"));

                if (!String.IsNullOrEmpty(layoutToSubscribe))
                {
                    AddLayoutToPrintdef(layoutToSubscribe);
                }
            }
        }

        void RefreshDocumentParameters()
        {
            // Not a good idea to refresh them in a different window...
            if (Form.GetActiveForm().UniqueID != frm.UniqueID)
            {
                return;
            }

            // Lists the parameters of every report in this subscription's print definition, with
            // any stored mapping. Keys starting with TALLANIX_, and the listed document keys on
            // layouts whose data id starts with Document, are not offered. Rows without a
            // parameter order sort after those with one.
            string query =

            //2012-08-29: ADDED PARAMORDER VALUES TO THIS LIST, WILL AUTOMATICALLY MOVE TO BOTTOM
            "SELECT T3.[Name],T4.[U_ParDesc] AS [Description],T5.[U_Key] AS [Key], T5.[U_PType] AS [Type],T6.[U_Column] AS [MappedTo], T3.[Code],T6.[LineId], T4.[U_ParamOrd] FROM [@TALLANIX_PRNDEF] T1 \r\n" +
            "INNER JOIN [@TALLANIX_PRNDEFORD] T2 ON T1.[Code] = T2.[Code]\r\n" +
            "INNER JOIN [@TALLANIX_LAYOUT] T3 ON T2.[U_LayoutId] = T3.[Code]\r\n" +
            "INNER JOIN [@TALLANIX_LAYOUTPARAM] T4 ON T3.[Code] = T4.[Code]\r\n" +
            "INNER JOIN [@TALLANIX_PARAM] T5 ON T4.[U_ParamId] = T5.[Code]\r\n" +
            "INNER JOIN [@TALLANIX_SUBSCR2] T7 ON T1.[U_NameId] = T7.[U_NameId]\r\n" +
            "LEFT JOIN [@TALLANIX_SUBSCRPARAM2] T6 ON T7.[Code] = T6.[Code] AND T6.[U_ParamKey] = T5.[U_Key] AND T6.[U_LayoutId] = T3.[Code]\r\n" +
            "WHERE \r\n" +
            "T1.[U_NameId] = '[%NameId]' AND T1.[U_DefType] = 'SB'\r\n" +
            "AND \r\n" +
            "T5.[U_Key] NOT LIKE 'TALLANIX_%'\r\n" +
            "AND \r\n" +
            "((T3.[U_UseDataId] LIKE 'Document%' AND T5.[U_Key] != 'DocDate' AND T5.[U_Key] <> 'DocNum' AND T5.[U_Key] <> 'DocSeries' AND T5.[U_Key] <> 'CountryCode' AND T5.[U_Key] <> 'ShowDetails') OR T3.[U_UseDataId] NOT LIKE 'Document%')\r\n" +
            "ORDER BY T3.[Code],ISNULL(CAST(T4.[U_ParamOrd] AS NVARCHAR(4000)),'zzzzzzzzzz')  \r\n";
            

            query = QueryUtils.FormatQuery(query);

            frm.Freeze(true);
            try
            {
                // NameId is escaped and substituted after formatting, inside the quoted literal.
                docSel.ExecuteQuery(query.Replace("[%NameId]", EscapeSql(nameId.Value)));

                // Goes down to the underlying SAP COM grid to set row and cell colours.
                SAPbouiCOM.Grid sapGrid = (SAPbouiCOM.Grid)((SAPbouiCOM.IItem)((SAPbouiCOM.IItems)((SAPbouiCOM.IForm)((SAPbouiCOM.IForms)SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms).Item(Form.GetActiveForm().UniqueID)).Items).Item(docSel.UniqueID)).Specific;

                // Releases the COM object obtained by the null check, then forces a garbage
                // collection.
                if (sapGrid.CommonSetting != null)
                {
                    if (Marshal.IsComObject(sapGrid.CommonSetting)) Marshal.ReleaseComObject(sapGrid.CommonSetting);
                    GC.Collect();
                }


                for (int i = 0; i < docSel.Rows.Count; i++)
                {
                    // Inserts the translation of the description
                    string description = docSel.GetValue("Description", i);
                    description = LD.ReplaceTextParam(description);
                    docSel.SetValue("Description", i, description);

                    // Rows with a parameter order are tinted tomato; the others are wheat, with
                    // one cell left white.
                    if (docSel.GetValue("U_ParamOrd", i) != "")
                    {
                        
                        // The COM call gets the loop index plus one. The colour is packed with red
                        // in the low byte: tomato (255, 99, 71) gives 255 | 99<<8 | 71<<16 =
                        // 4678655.
                        sapGrid.CommonSetting.SetRowBackColor(i + 1, System.Drawing.Color.Tomato.R | System.Drawing.Color.Tomato.G << 8 | System.Drawing.Color.Tomato.B << 16);
                    }
                    else
                    {
                        
                        sapGrid.CommonSetting.SetRowBackColor(i + 1, System.Drawing.Color.Wheat.R | System.Drawing.Color.Wheat.G << 8 | System.Drawing.Color.Wheat.B << 16);
                        sapGrid.CommonSetting.SetCellBackColor(i + 1, 5, System.Drawing.Color.White.R | System.Drawing.Color.White.G << 8 | System.Drawing.Color.White.B << 16);
                    }
                }

                // Captions are set explicitly. Name, Description, Key and Type are read-only, so
                // only MappedTo is meant to be edited.
                docSel.Columns["Name"].Value = "Name";
                docSel.Columns["Name"].FontStyle = GridColumn.FontStyles.Bold;

                docSel.Columns["Key"].Value = "Key";
                docSel.Columns["Type"].Value = "Type";

                docSel.Columns["Name"].Editable = false;
                docSel.Columns["Description"].Editable = false;
                
                docSel.Columns["Description"].FontStyle = GridColumn.FontStyles.Bold;
                docSel.Columns["Key"].Editable = false;
                docSel.Columns["Type"].Editable = false;

                docSel.Columns["MappedTo"].Value = "MappedTo";
                docSel.Columns["MappedTo"].Type = GridColumn.Types.ComboBox;
                docSel.Columns["MappedTo"].FontStyle = GridColumn.FontStyles.Bold;



                docSel.Columns["Code"].Visible = false;
                docSel.Columns["LineId"].Visible = false;

                docSel.Columns["U_ParamOrd"].Visible = false;

                docSel.AutoResizeColumns();

                // The entry values are what SyncParameter stores and what CheckQuery strips back
                // to a column name.
                ValidValues vvs = ((ComboBoxGridColumn)docSel.Columns["MappedTo"].SpecificGridColumn).ValidValues;

                vvs.Add("", "None");
                foreach (string key in columns.Keys)
                {
                    vvs.Add("@Q: " + key, key);
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "OK");
            }
            finally
            {
                frm.Freeze(false);
            }

        }

        /// <summary>
        /// Lists every layout except two layout types, with its category. Selected is 'Y' when the
        /// layout is a report line of a print definition with this NameId, and selected layouts
        /// sort first. Code, Category and LayoutName are locked, and Selected becomes a check box
        /// that SyncPrintDef reads.
        /// </summary>
        void RefreshDocuments()
        {
            // Not a good idea to refresh them in a different window...
            if (Form.GetActiveForm().UniqueID != frm.UniqueID)
            {
                return;
            }

            
            frm.Freeze(true);
            try
            {

                string query = "SELECT T2.[Code] AS [Category],T1.[Name] AS [LayoutName],T1.[Code],\r\n" +
                "	CASE WHEN T1.[Code] IN (SELECT T11.[U_LayoutId] \r\n" +
                "	FROM [@TALLANIX_PRNDEF] T10 \r\n" +
                "	INNER JOIN [@TALLANIX_PRNDEFORD] T11\r\n" +
                "	ON T10.[Code] = T11.[Code] WHERE T10.[U_NameId] = '[%NameId]') THEN 'Y' ELSE 'N' END AS [Selected]\r\n" +
                "FROM [@TALLANIX_LAYOUT] T1\r\n" +
                "INNER JOIN [@TALLANIX_CATEGORIES] T2 ON T1.[U_Category] = T2.[Code]\r\n"+
                "WHERE T1.[U_LayTypId] <> 'T0000001' AND T1.[U_LayTypId] <> 'T0000020'\r\n" +
                "ORDER BY [Selected] DESC,[Category],[LayoutName]";

                query = QueryUtils.FormatQuery(query);
                docs.ExecuteQuery(query.Replace("[%NameId]", EscapeSql(nameId.Value)));

                docs.Columns["Category"].Value = "Category";
                docs.Columns["LayoutName"].Value = "Report name";
                docs.Columns["Selected"].Value = "Selected";
                // The check box column yields 'Y' for checked rows, which is the value
                // SyncPrintDef tests.
                docs.Columns["Selected"].Type = GridColumn.Types.CheckBox;

               
                docs.Columns["Code"].Editable = false;
                
                docs.Columns["Category"].Editable = false;
                docs.Columns["LayoutName"].Editable = false;

                docs.AutoResizeColumns();

                docsExpanded = true;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "OK");
            }
            finally
            {
                frm.Freeze(false);
            }
        }


        /// <summary>
        /// Requires a NameId. In Update mode it first writes report lines and mappings, so
        /// FormState counts the current reports, then it refreshes visibility.
        /// </summary>
        void ActionsTabSelected(Click e)
        {
            bool isNameId = CheckNameId();

            if (!isNameId)
            {
                e.ExecuteSAPAction = false;
                return;
            }

            // Writing report lines before the mappings keeps both tables in step with the grids
            // just left.
            if (frm.Mode == ModeComponent.FormModes.Update)
            {
                SyncPrintDef();
                SyncParameter();
            }

            FormState();
        }


        /// <summary>
        /// Requires a NameId. It loads the query columns if none are known and writes report lines
        /// in Update mode, so the parameter list reflects the checked reports, then reloads the
        /// parameter grid.
        /// </summary>
        void SelectDocumentsTabSelected(Click e)
        {
            bool isNameId = CheckNameId();

            if (!isNameId)
            {
                e.ExecuteSAPAction = false;
                return;
            }

            if (columns.Count < 1)
            {
                CheckQuery(false);
            }

            if (frm.Mode == ModeComponent.FormModes.Update)
            {
                SyncPrintDef();
            }

            RefreshDocumentParameters();
        }

        /// <summary>
        /// For a saved subscription, changing the trigger type clears both stored trigger dates but
        /// keeps the run counter, unlike reset. It then refreshes which recurrence fields are
        /// visible.
        /// </summary>
        void HandleTriggerSelect(ComboSelected e)
        {
            string code = EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value);
            if (!String.IsNullOrEmpty(code))
            {
                SQL.ExecuteNonQuery(QueryUtils.FormatQuery("UPDATE  [@TALLANIX_SUBSCR2] SET [U_T_ExeEndD] = NULL, [U_T_StartDate] = NULL WHERE  [Code] = '" + code + "'"));
                executedEnd.Value = new DateTime().ToString("f");
            }
            FormState();
        }

        void HandleOccursPressed(ItemPressed e)
        {
            FormState();
        }

        /// <summary>
        /// Makes the check box the active item, then updates which e-mail fields are shown.
        /// </summary>
        void HandleEmailPressed(ItemPressed e)
        {
            e.Form.ActiveItem = e.ItemUID;
            FormState();
        }

        void HandlePrintPressed(ItemPressed e)
        {
            FormState();
        }

        void HandleExportPressed(ItemPressed e)
        {
            FormState();
        }

        /// <summary>
        /// On an update data event it writes report lines and mappings. It then clicks the folder
        /// of whichever grid's pane is showing, so that grid is rebuilt from the saved data.
        /// </summary>
        void HandleFormUpdate(SwissAddonFramework.UI.EventHandling.ItemEvents.FormData e)
        {
            SyncPrintDef();
            SyncParameter();
            

            string pane= "";

            // Neither pane showing means no grid needs rebuilding, and no folder is clicked.
            if (frm.PaneLevel == docs.FromPane)
            {
                pane = "pDocType";
            }
            else if (frm.PaneLevel == docSel.FromPane)
            {
                pane = "pDocSel";
            }

            if (pane != "")
            {
                Item.GetFromUID(frm, pane).Click(Item.ClickType.Regular);
            }

        }

        /// <summary>
        /// Undoes the constructor's setup: removes the form and menu handlers and registers the
        /// subscriptions the constructor had stopped.
        /// </summary>
        void HandleFormClose(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose e)
        {
            e.Form.RemoveAllHandlers();
            
            MainMenu.MenuItems["1282"].RemoveHandler(HandleAddPressed);

            SubscriptionHandler.RegisterSubscriptions();
        }

        /// <summary>
        /// Each data event empties the column list, so the next FormState reruns the current
        /// record's query; on Load, FormState runs at once.
        /// </summary>
        void HandleFormData(SwissAddonFramework.UI.EventHandling.ItemEvents.FormData e)
        {
            columns = new SortedList();
            if (e.FormDataEventType == Form.FormDataType.Load)
            {
                FormState();
            }

        }

        /// <summary>
        /// Runs the user query to collect its column names and sets queryOk when every name fits in
        /// 40 characters. showError decides whether progress, errors and success are reported.
        /// Stored mappings that point at columns the query no longer returns are deleted. Because
        /// the finally block also runs on the early returns, the CFL queries and the parameter grid
        /// are always rebuilt from whatever columns were gathered.
        /// </summary>
        void CheckQuery(bool showError)
        {
            try
            {
                frm.Freeze(true);

                if (showError)
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteSucess(LanguageManager.T("TALLANIX", "Checking Query..."));
                }

                queryOk = false;

                // queryOk and the column list are reset first, so a failed run leaves no stale
                // columns behind.
                columns = new SortedList();

                string query = querytxt.Value;

                if (showError && string.IsNullOrEmpty(query))
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "Please provide a query!"));
                    return;
                }




                try
                {
                
                    using (DbDataReader r = QueryUtils.ExecuteQueries(query,true))
                    {

                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            string column = r.GetName(i);

                            // A name over 40 characters stops the check with queryOk false, and
                            // columns keeps the names read before it.
                            if (column.Length > 40)
                            {
                                if (showError)
                                {
                                    SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.T("TALLANIX", "Column @Column is bigger than 40 Characters...").Replace("@Column",column));
                                }
                                return;
                            }

                            // A column name that appears twice is added once.
                            if (!columns.Contains(column))
                            {
                                columns.Add(column, "");
                            }
                        }

                        queryOk = true;

                        //CHECK THAT CHOSEN COLUMNS EXIST IN SOME WAY
                        for (int i = 0; i < docSel.Rows.Count; i++)
                        {
                            if (docSel.Rows.IsLeaf(i))
                            {
                                string mapTo = docSel.GetValue("MappedTo", i);
                                
                                // Mapped values have the form '@Q: name'. Removing the prefix
                                // gives the column to look for among the query's columns.
                                if (!String.IsNullOrEmpty(mapTo) && !columns.ContainsKey(mapTo.Replace("@Q: ","")))
                                {
                                    string code = EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value);
                                    string key = EscapeSql(docSel.GetValue("Key", i));
                                    string layoutId = EscapeSql(docSel.GetValue("Code", i));
                                    SQL.ExecuteNonQuery("DELETE FROM [@TALLANIX_SUBSCRPARAM2] WHERE [Code] = '" + code + "' AND [U_LayoutId] = '" + layoutId + "' AND [U_ParamKey] = '" + key + "'");
                                }
                            }
                        }

                        if (showError)
                        {
                            SwissAddonFramework.Messaging.StatusBar.WriteSucess(LanguageManager.T("TALLANIX", "Query syntax: Ok"));
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Query errors are only reported when showError is set; the silent path just
                    // leaves queryOk false.
                    if (showError)
                    {
                        MessageBox.Show(LanguageManager.T("TALLANIX", "You need to check your query: " + ex.Message), "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Generic Error: " + ex.ToString(), "OK");
            }
            finally
            {
                RefreshCFLQueries();
                RefreshDocumentParameters();
                frm.Freeze(false);
            }
        }

        /// <summary>
        /// The list returns its Key column into the target field, t plus the id. Its event may then
        /// rerun FormState.
        /// </summary>
        void cflButtonPressed(ItemPressed e)
        {
            string id = e.UniqueId.Substring(1, e.UniqueId.Length - 1);
            ChooseFromList.SQLQuery sQuery = new ChooseFromList.SQLQuery((string)cflQueries[id]);
            ChooseFromList ccfl = new ChooseFromList(sQuery, "Key", true, false, TextEdit.GetFromUID(frm, "t" + id));
            ccfl.ChooseFromListEvent += new ChooseFromList.ChooseFromListHandler(cfl_GeneralChooseFromListEvent);
            ccfl.ShowInstance(false);

        }


        void RefreshCFLQueries()
        {
            try
            {
                CFLQuery("FType", formtypes.ToArray(typeof(string)) as string[]);
                CFLQuery("FreeText","","None");
                CFLQuery("ColAdrTo", "", standard,"@Static", fix);
                CFLQuery("ColFrom", "", standard,"@Static", fix);
                CFLQuery("ColSubj", "", standard,"@Static", fix);
                CFLQuery("ColEText", "", standard, "@Static", fix);
                CFLQuery("ColExport", "", standard);
                CFLQuery("Filename", "", standard);
                CFLQuery("GroupBy", "", standard);
                CFLQuery("LayDef","","None");
            
            
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError("Error refilling comboboxes: " + ex.ToString());
            }
        }

        void CFLQuery(string id, params string[] defaults)
        {
            string query = "";

            // Each pair is escaped so labels containing quotes stay inside their literals.
            for (int i = 0; i < defaults.Length - 1; i = i + 2)
            {
                query += "UNION SELECT '" + EscapeSql(defaults[i]) + "' AS [Key], '" + EscapeSql(defaults[i + 1]) + "' AS [Value] /*FROM DUMMY*/ ";    
            }

            foreach (string key in columns.Keys)
            {
                query += "UNION SELECT '@Q: " + EscapeSql(key) + "' AS [Key], '" + EscapeSql(key) + "' AS [Value] /*FROM DUMMY*/ ";
            }

            query += " ORDER BY 1";
            //Cut the first UNION
            query = query.Substring(5, query.Length - 5);



            // Adding before assigning lets a field id appear in the table the first time it is
            // built.
            if (!cflQueries.Contains(id))
            {
                cflQueries.Add(id, "");
            }

            cflQueries[id] = query;

            //ADDED 2012-04-04, SO WE DON'T HAVE EMPTY CFL of "Query"
            TextEdit t;
            {
                // A field holding a column reference the query no longer returns is cleared, so it
                // never points at a missing column.
                t = TextEdit.GetFromUID(frm, "t" + id);
                if (t.Value.StartsWith("@Q") && !columns.Contains(t.Value.Replace("@Q: ", "")))
                    t.Value = "";
            }

        }

        /// <summary>
        /// Recomputes the form from stored data and current choices. It reruns the query when no
        /// columns are known, reloads the grid of the current pane, and reads the last execution
        /// date and the print definition code. It then shows or hides item groups through
        /// SetVisible. The form is frozen while items move and unfrozen in finally, and any error
        /// goes to a message box.
        /// </summary>
        void FormState()
        {
            try
            {
                if (columns.Count < 1)
                {
                    CheckQuery(false);
                    RefreshDocumentParameters();
                }

                if (frm.PaneLevel == 3)
                {
                    RefreshDocuments();
                }

                if (frm.PaneLevel == 4)
                {
                    RefreshDocumentParameters();
                }

                executedEnd.Value = LD.QueryDataDate("SELECT [U_T_ExeEndD] FROM [@TALLANIX_SUBSCR2] WHERE [Code] = '" + EscapeSql(TextEdit.GetFromUID(frm, "txtCode").Value) + "'", true).ToString("f");

                // Finds printDefCode by NameId. This is how an existing subscription reaches its
                // print definition before CheckPrintDef would create one.
                printDefCode = LD.QueryData("SELECT ISNULL([Code],'') FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + EscapeSql(nameId.Value) + "'", true);

                frm.Freeze(true);

                // The number of occurences
                string pane = frm.SystemDataSources["@TALLANIX_SUBSCR2"].GetValue("U_T_EndAfter", 0);
                // U_T_EndAfter chooses the end condition: '2' shows tNrOcc with its label, '3'
                // shows tEndDate, and any other value shows neither.
                SetVisible(pane == "2", new string[] { "tNrOcc", "lNrOcc" });
                SetVisible(pane == "3", new string[] { "tEndDate" });
                
                // The trigger type (Daily,...)
                string type = trigger.Selected.Value;

                // Each trigger code shows only its own recurrence fields, so one group is visible
                // for S, D, W, M or A and none for any other code.
                SetVisible(type == "S", new string[] { "tRecS", "lRecS", "lRecS1" });
                SetVisible(type == "D", new string[] { "tRecD", "lRecD", "lRecD1" });
                SetVisible(type == "W", new string[] { "tRecW", "lRecW", "lRecW1", "cMon", "cTue", "cWed", "cThu", "cFri", "cSat", "cSun", "lOn"});
                SetVisible(type == "M", new string[] { "tDay", "lDay", "lDayEvery", "lMonth" });
                SetVisible(type == "M", new string[] { "tMonth" });

                SetVisible(type == "A", new string[] { "tYearlyD", "cYearlyM", "lYearlyM" });

                // The export, mail and print items
                bool mail = email.Checked;

                // The e-mail column pickers show with e-mail, and a free-text field appears for
                // each column set to '@Static'.
                SetVisible(mail, new string[] { "tColAdrTo", "bColAdrTo", "tAdrTo", "tColFrom", "bColFrom", "tColSubj", "bColSubj", "tColEText", "bColEText", "lColEmail", "lColFrom", "lColSubj", "lColEText" });
                SetVisible(mail && toAddress.Value == "@Static", new string[] { "tAdrTo" });
                SetVisible(mail && fromAddress.Value == "@Static", new string[] { "tAdrFrom" });
                SetVisible(mail && subject.Value == "@Static", new string[] { "tSubject" });
                SetVisible(mail && emailtext.Value == "@Static", new string[] { "tEText" });

                bool exp = export.Checked;

                SetVisible(exp, new string[] { "tColExport", "bColExport", "lColExport" });

                bool prn = print.Checked;

                // The group-by fields apply to printing and e-mail alike.
                SetVisible(prn || mail, new string[] { "tGroupBy","bGroupBy","lGroupBy","lGroupByC"});

                string layDef = layoutPreselect.Value;
                
                nrOfReportsSelected = (int)SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT CAST(COUNT(*) AS INT) FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + printDefCode + "'"));

                // File name fields need export or e-mail and, when there is more than one report,
                // a preselected layout. Three reports with an empty preselect hide them; one
                // report shows them.
                SetVisible((exp || mail) && (nrOfReportsSelected > 1 && ! string.IsNullOrEmpty(layDef) || !(nrOfReportsSelected > 1)), new string[] { "tFilename", "bFilename", "lFilename", "lFilenameC" });
                SetVisible(nrOfReportsSelected > 1, new string[] { "tLayDef", "bLayDef", "lLayDef", "lLayDefC" });
                SetVisible(! string.IsNullOrEmpty(nameId.Value), new string[] { "bAdvanced" });

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(),"OK");
            }
            finally
            {
                frm.Freeze(false);            
            }
        }


        /// <summary>
        /// Hides items by moving their pane range to 99 and shows them by restoring the pane
        /// recorded the first time each UID was seen. An item designed on pane 2 goes to 99 when
        /// cond is false and back to 2 when it is true.
        /// </summary>
        void SetVisible(bool cond, params string[] uids)
        {
            foreach (string uid in uids)
            {
                Item item = Item.GetFromUID(frm, uid);
                // The pane is captured before any change, so the recorded value is always the
                // designed one.
                if (!originalPanes.Contains(uid))
                {
                    originalPanes.Add(uid, item.FromPane);
                }

                

                int pane = (int)(originalPanes[uid]);

                // Pane 99 is used as the hiding place for items that are not shown.
                if (!cond)
                {
                    pane = 99;
                }

                item.FromPane = pane;
                item.ToPane = pane;
            }
        }
    }
}
