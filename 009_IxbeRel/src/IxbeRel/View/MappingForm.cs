/*
 * Lets a user assign a financial class to each postable account of one account group and store it
 * in the account's U_COR_FIN_Cls field, with a per-group Balance Sheet or Profit And Loss type
 * alongside. The constructor builds the form from XML, fills the group and type combos, and loads
 * every class into two pairs of parallel lists, split by the class code's first digit. Choosing a
 * group in Find mode runs RefreshGrid, which shows one of four grids (grdCoA1 to grdCoA4) by the
 * group's depth and fills its Class combo from the matching pair of lists. Picking classes in the
 * grid queues them in changeList, and SaveChanges writes them through the DI API when Ok is
 * pressed in Update mode. In Update mode the group combo, the filter checkbox and the import and
 * export buttons only ask whether to save, while in Find mode they refresh, import or export the
 * whole mapping as XML.
 */
using System;
using System.Collections;
using System.Xml;
using IxbeRel.Data;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using FormModes = SwissAddonFramework.UI.Components.ModeComponent.FormModes;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace IxbeRel.View
{
    /// <summary>
    /// The constructor does all the setup and wires every handler, so each instance owns one form;
    /// later work happens only inside those handlers, which share the fields below.
    /// </summary>
    class MappingForm
    {
        // double instance Protection
        private static int instance = 0;

        private ComboBox cboGroupMask;
        /// <summary>
        /// Holds "", "B" or "P". RefreshGrid selects the group's stored type here and picks the
        /// class list from it, and SaveChanges writes it back when it differs from the stored type.
        /// </summary>
        private ComboBox cboTyp;
        /// <summary>
        /// When checked, RefreshGrid adds a filter so only accounts with an empty U_COR_FIN_Cls are
        /// listed.
        /// </summary>
        private CheckBox cNotAssigned;
        private Label lTyp;
        private Button bImport;
        private Button bExport;

        /// <summary>
        /// The Class column's combo of the grid on show. It is reassigned on each RefreshGrid, and
        /// CheckClassSelect and ClassSelected look up the chosen entry in its ValidValues by
        /// PopUpIndicator.
        /// </summary>
        private ComboBoxGridColumn cboColumn;
        private TextEditGridColumn headerColumn;

        /// <summary>
        /// Set by RefreshGrid to whichever of the four grids matches the group's depth. Every grid
        /// handler, CollapseExpand and ClassSelected work on this reference.
        /// </summary>
        private Grid grdCoA;
        private Form frm;

        /// <summary>
        /// Class codes whose first digit is below 5, each shown with its description at the same
        /// index in valValsV. RefreshGrid uses this pair for any type other than "P".
        /// </summary>
        ArrayList valValsV = new ArrayList();
        ArrayList valValsC = new ArrayList();

        /// <summary>
        /// The same parallel pair for class codes starting with 5 to 9: codes in valValsPC,
        /// descriptions in valValsPV. RefreshGrid uses it when the group type is "P".
        /// </summary>
        ArrayList valValsPV = new ArrayList();
        ArrayList valValsPC = new ArrayList();

        /// <summary>
        /// Pending edits, keyed by AcctCode with the class as value. SaveChanges removes an entry
        /// only after its account was updated; Cancel on the save question drops them all.
        /// </summary>
        private Hashtable changeList = new Hashtable();

        private string selectedFile = "";

        /// <summary>
        /// Checks the user right before anything else, so no form is created or registered when the
        /// right is missing; the caller receives the exception instead.
        /// </summary>
        public MappingForm()
        {
            if (!rensaFen.Globals.CheckUserRight("COR_FIN_MAPPING"))
            {
                throw new Exception("No access rights!");
            }

            // The form layout comes from an XML file below the add-on's base directory, and its
            // uid is patched before the form is created.
            XmlDocument xd = new XmlDocument();
            xd.Load(SwissAddonFramework.Global.BaseDirectory + "\\IxbeRel\\View\\\\Xml\\RENROLOR_FIN_MAPPING.XML");

            // The static counter gives every opened form its own uid, RENROLOR_FIN_MAP0,
            // RENROLOR_FIN_MAP1 and so on, so a second instance does not clash with the first.
            string uid = "RENROLOR_FIN_MAP" + instance++.ToString();
            ((XmlAttribute)xd.SelectSingleNode("/Application/forms/action/form/@uid")).Value = uid;
            // The form is created only after the uid attribute has been replaced, so each instance
            // registers under its own uid.
            frm = Form.GetFormFromXML(xd.OuterXml);

            // AutoManaged together with all modes lets the framework switch between Find and
            // Update, and every handler below is registered per mode.
            frm.AutoManaged = true;
            frm.SupportedModes = Form.AutoFormMode.All;

            // The leading empty entry stands for "no group". Selecting it makes RefreshGrid clear
            // all grids instead of running a query.
            cboGroupMask = ComboBox.GetFromUID(frm, "cGroupMask");
            cboGroupMask.ValidValues.Add("", "");

            // Only top-level accounts (Levels = 1) supply entries: the GroupMask becomes the value
            // and the account name the description.
            string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT [GroupMask],[AcctName] FROM [OACT] WHERE [Levels] = 1");

            using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(sql))
            {
                while (oDR.Read())
                    cboGroupMask.ValidValues.Add(oDR["GroupMask"].ToString(), oDR["AcctName"].ToString());
            }

            // The empty entry lets SaveChanges skip the group type; "B" and "P" get translated
            // labels while their stored values stay the same.
            cboTyp = ComboBox.GetFromUID(frm, "cTyp");
            cboTyp.ValidValues.Add("", "");
            cboTyp.ValidValues.Add("B", SwissAddonFramework.Language.LanguageManager.T("CSA", "Balance Sheet"));
            cboTyp.ValidValues.Add("P", SwissAddonFramework.Language.LanguageManager.T("CSA", "Profit And Loss"));



            // Starts with no group selected, so the grids stay empty until the user picks one.
            cboGroupMask.Select("");
            // In Update mode, choosing a group only raises the save question through NoSelect. The
            // Find-mode handler goes in the second handler slot, after a null first slot, so only
            // Find mode reloads the grid.
            cboGroupMask.AddHandler_Select(FormModes.Update, new ComboSelectEventHandler(NoSelect));
            cboGroupMask.AddHandler_Select(FormModes.Find, null, new ComboSelectEventHandler(SelectGroupMask));

            // Same mode split as the group combo: in Update mode a press leads to the save
            // question, in Find mode it reloads the grid with or without the filter.
            cNotAssigned = CheckBox.GetFromUID(frm, "cAssigned");
            cNotAssigned.AddHandler_ItemPressed(FormModes.Update, new ItemPressedEventHandler(NoPress));
            cNotAssigned.AddHandler_ItemPressed(FormModes.Find, null, new ItemPressedEventHandler(FilterAssigned));
            cNotAssigned.Value = SwissAddonFramework.Language.LanguageManager.T("CSA", "Only not assigned");

            lTyp = Label.GetFromUID(frm, "lTyp");
            lTyp.Value = SwissAddonFramework.Language.LanguageManager.T("CSA", "Type");

            bImport = Button.GetFromUID(frm, "bImport");
            bExport = Button.GetFromUID(frm, "bExport");

            // In Update mode, import and export are replaced by the save question, so a file
            // operation never runs while grid edits are pending.
            bImport.AddHandler_Click(FormModes.Update, new ClickEventHandler(NoClick));
            bImport.AddHandler_Click(FormModes.Find, null, new ClickEventHandler(ImportClicked));

            bExport.AddHandler_Click(FormModes.Update, new ClickEventHandler(NoClick));
            bExport.AddHandler_Click(FormModes.Find, null, new ClickEventHandler(ExportClicked));


            // Item "1" is the form's Ok button. Its handler runs in all modes, but OkClicked acts
            // only in Update mode.
            Button b = Button.GetFromUID(frm, "1");
            b.AddHandler_Click(FormModes.All, new ClickEventHandler(OkClicked));

            // Opens the overview report and carries a translated caption.
            b = Button.GetFromUID(frm, "bOverview");
            b.AddHandler_Click(FormModes.All, new ClickEventHandler(OverviewClicked));
            b.Value = "Mapping " + SwissAddonFramework.Language.LanguageManager.T("CSA", "Overview");

            // Toggles the grid's grouping, the same way as clicking the row header column's header
            // in GridClick.
            b = Button.GetFromUID(frm, "bCollExp");
            b.AddHandler_Click(FormModes.All, new ClickEventHandler(CollapseExpandClicked));
            b.Value = SwissAddonFramework.Language.LanguageManager.T("CSA", "Collapse/Expand");

            // The class list query exists once per database type, and the one matching
            // SwissAddonFramework.Global.DbType is used.
            string query = "";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                // The HANA twin of the SQL Server statement below, written with quoted
                // identifiers, IFNULL and CREATE LOCAL TEMPORARY TABLE ... AS in place of ISNULL
                // and SELECT INTO. It must return the same Class and Description columns.
                query = "CREATE LOCAL TEMPORARY TABLE \"#CLSLANG\" AS (SELECT \"T0\".\"U_ClsGroup\" AS \"Code\",CASE WHEN '[%LangCode]' = (SELECT \"U_Lang\" FROM \"@TALLANIX_MAIN\") THEN CAST(\"T10\".\"U_Text\" AS NVARCHAR(4000)) ELSE CAST(IFNULL(\"T12\".\"Trans\",CASE WHEN IFNULL(CAST(\"T10\".\"U_Text\" AS NVARCHAR(4000)),'') <> '' THEN \"T10\".\"U_Text\" ELSE \"T13\".\"Trans\" END) AS NVARCHAR(4000)) END AS   \"Description\"FROM \"@COR_FIN_ACCTCLSGRP\" \"T0\"INNER JOIN \"@TALLANIX_TEXT\" \"T10\" ON \"T0\".\"U_GroupDesc\" = \"T10\".\"Code\" INNER JOIN \"OMLT\" \"T11\" ON  \"T10\".\"Code\" = \"T11\".\"PK\" AND \"T11\".\"TableName\" = '@TALLANIX_TEXT' AND \"T11\".\"FieldAlias\" = 'U_Text' LEFT OUTER JOIN \"MLT1\" \"T12\" ON \"T11\".\"TranEntry\" = \"T12\".\"TranEntry\" AND \"T12\".\"LangCode\" = '[%LangCode]' LEFT OUTER JOIN \"MLT1\" \"T13\" ON \"T11\".\"TranEntry\" = \"T13\".\"TranEntry\" AND \"T13\".\"LangCode\" = '3') CREATE LOCAL TEMPORARY TABLE \"#CLSLANG1\" AS (SELECT \"T0\".\"U_ClsCode\" AS \"Code\",CASE WHEN '[%LangCode]' = (SELECT \"U_Lang\" FROM \"@TALLANIX_MAIN\") THEN CAST(\"T10\".\"U_Text\" AS NVARCHAR(4000)) ELSE CAST(IFNULL(\"T12\".\"Trans\",CASE WHEN IFNULL(CAST(\"T10\".\"U_Text\" AS NVARCHAR(4000)),'') <> '' THEN \"T10\".\"U_Text\" ELSE \"T13\".\"Trans\" END) AS NVARCHAR(4000)) END AS   \"Description\" FROM \"@COR_FIN_ACCTCLASS\" \"T0\" INNER JOIN \"@TALLANIX_TEXT\" \"T10\"ON \"T0\".\"U_ClsDesc\" = \"T10\".\"Code\" INNER JOIN OMLT \"T11\" ON  \"T10\".\"Code\" = \"T11\".\"PK\" AND \"T11\".\"TableName\" = '@TALLANIX_TEXT' AND \"T11\".\"FieldAlias\" = 'U_Text' LEFT OUTER JOIN \"MLT1\" \"T12\" ON \"T11\".\"TranEntry\" = \"T12\".\"TranEntry\" AND \"T12\".\"LangCode\" = '[%LangCode]' LEFT OUTER JOIN \"MLT1\" \"T13\" ON \"T11\".\"TranEntry\" = \"T13\".\"TranEntry\" AND \"T13\".\"LangCode\" = '3') SELECT  \"U_ClsGroup\" AS \"Sort\",'0' AS \"Typ\",\"T1\".\"U_ClsGroup\" AS \"Class\", \"T2\".\"Description\" FROM \"@COR_FIN_ACCTCLSGRP\" \"T1\" LEFT OUTER JOIN \"#CLSLANG\" \"T2\" ON \"T1\".\"U_ClsGroup\" = \"T2\".\"Code\" UNION SELECT  \"U_ClsGroup\"  AS \"Sort\",'1' AS \"Typ\",\"T1\".\"U_ClsCode\" AS \"Class\", \"T2\".\"Description\" FROM \"@COR_FIN_ACCTCLASS\" \"T1\" LEFT OUTER JOIN \"#CLSLANG1\" \"T2\" ON \"T1\".\"U_ClsCode\" = \"T2\".\"Code\" Order By 1,2 DROP TABLE \"#CLSLANG\" DROP TABLE \"#CLSLANG1\"";
                // Replace swaps every [%LangCode] placeholder for the session language, taken as
                // the integer value of the application's language enum.
                query = query.Replace("[%LangCode]", ((int)B1Connector.GetB1Connector().Application.Language).ToString());
            }
            else
            {
                // The SQL Server twin of the HANA query above. Both must return the columns Class
                // and Description, which the loop reads by name. Rows sort by group and then Typ,
                // so each group header ('0') comes right before its classes ('1'). The session
                // language uses the untranslated text when it equals the default in @TALLANIX_MAIN.
                // Any other language takes its own translation, then the text, then the
                // translation stored for language code 3.
                query = "DECLARE @DefLangCode AS VARCHAR(2) SET @DefLangCode = (SELECT U_Lang FROM [@TALLANIX_MAIN])\r\n" +
                        "SELECT T0.U_ClsGroup AS Code,CASE WHEN '[%LangCode]' = @DefLangCode THEN CAST(T10.U_Text AS NVARCHAR(4000)) ELSE CAST(ISNULL(T12.Trans,CASE WHEN ISNULL(CAST(T10.U_Text AS NVARCHAR(4000)),'') <> '' THEN T10.U_Text ELSE T13.Trans END) AS NVARCHAR(4000)) END AS   Description\r\n" +
                        "INTO #ClsLang\r\n" +
                        "FROM [@COR_FIN_ACCTCLSGRP] T0\r\n" +
                        "INNER JOIN [@TALLANIX_TEXT] T10 ON T0.U_GroupDesc = T10.Code \r\n" +
                        "INNER JOIN OMLT T11 ON  T10.Code = T11.PK AND T11.TableName = '@TALLANIX_TEXT' AND T11.FieldAlias = 'U_Text' \r\n" +
                        "LEFT OUTER JOIN MLT1 T12 ON T11.TranEntry = T12.TranEntry AND T12.LangCode = '[%LangCode]'\r\n" +
                        "LEFT OUTER JOIN MLT1 T13 ON T11.TranEntry = T13.TranEntry AND T13.LangCode = '3'\r\n\r\n" +

                        "SELECT T0.U_ClsCode AS Code,CASE WHEN '[%LangCode]' = @DefLangCode THEN CAST(T10.U_Text AS NVARCHAR(4000)) ELSE CAST(ISNULL(T12.Trans,CASE WHEN ISNULL(CAST(T10.U_Text AS NVARCHAR(4000)),'') <> '' THEN T10.U_Text ELSE T13.Trans END) AS NVARCHAR(4000)) END AS   Description\r\n" +
                        "INTO #ClsLang1\r\n" +
                        "FROM [@COR_FIN_AcctClass] T0\r\n" +
                        "INNER JOIN [@TALLANIX_TEXT] T10 ON T0.U_ClsDesc = T10.Code \r\n" +
                        "INNER JOIN OMLT T11 ON  T10.Code = T11.PK AND T11.TableName = '@TALLANIX_TEXT' AND T11.FieldAlias = 'U_Text' \r\n" +
                        "LEFT OUTER JOIN MLT1 T12 ON T11.TranEntry = T12.TranEntry AND T12.LangCode = '[%LangCode]'\r\n" +
                        "LEFT OUTER JOIN MLT1 T13 ON T11.TranEntry = T13.TranEntry AND T13.LangCode = '3'\r\n\r\n" +

                        "SELECT  U_ClsGroup Sort,'0' AS Typ,T1.U_ClsGroup AS Class, T2.Description FROM [@COR_FIN_ACCTCLSGRP] T1 \r\n" +
                        "LEFT OUTER JOIN #ClsLang T2 ON T1.U_ClsGroup = T2.Code \r\n" +
                        "UNION SELECT  U_ClsGroup  AS Sort,'1' AS Typ,T1.U_ClsCode AS Class, T2.Description FROM [@COR_FIN_ACCTCLASS] T1 \r\n" +
                        "LEFT OUTER JOIN #ClsLang1 T2 ON T1.U_ClsCode = T2.Code \r\n" +
                        "Order By 1,2\r\n\r\n" +
                        "DROP TABLE #ClsLang\r\n" +
                        "DROP TABLE #ClsLang1";
                // As in the HANA branch, every [%LangCode] occurrence, including both temporary
                // table selects, receives the same numeric language value.
                query = query.Replace("[%LangCode]", ((int)B1Connector.GetB1Connector().Application.Language).ToString());
            }

            // Reused for every row. len holds how many characters the description is short of the
            // 35-character width.
            int len = 0;
            string desc = "";
            string val = "";

            // Rows come sorted by group and then Typ, so each group entry is added just before the
            // classes that belong to it.
            using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (oDR.Read())
                {
                    val = oDR["Class"].ToString();
                    desc = oDR["Description"].ToString();
                    //the following is a ugly workaround cause the values in combobox show differnt in .net in comparison to sapui
                    if (val.Length > 35)
                        val = val.Substring(0, 35);
                    // After this step both the code and the description are at most 35 characters
                    // long.
                    if (desc.Length > 35)
                        desc = desc.Substring(0, 35);

                    // Codes longer than three characters get a description centred in dashes.
                    // Example: "Assets" (6 chars) gives len 29, and PadLeft(35 - 14 = 21) adds 15
                    // dashes in front. PadRight(35) then adds 14 more, and the code "1000" becomes
                    // "1000------". Codes of three characters or fewer keep their text unpadded.
                    // CheckClassSelect refuses any value longer than three characters, so the
                    // padded entries work as dividers that cannot be chosen.
                    len = 35 - desc.Length;
                    if (val.Length > 3)
                    {
                        desc = desc.PadLeft(35 - (len / 2), '-');
                        desc = desc.PadRight(35, '-');
                        val = val.PadRight(10, '-');
                    }

                    // Sorts by the code's first character: digits 0 to 4 go to the balance-sheet
                    // pair and 5 to 9 to the profit-and-loss pair. A first character that is not a
                    // digit makes int.Parse throw out of the constructor, and so does an empty
                    // code, through Substring.
                    if (int.Parse(val.Substring(0, 1)) < 5)
                    {
                        valValsC.Add(val);
                        valValsV.Add(desc);
                    }
                    else
                    {
                        valValsPC.Add(val);
                        valValsPV.Add(desc);
                    }

                }

            }



        }
        /// <summary>
        /// Button route into the same toggle that GridClick uses.
        /// </summary>
        private void CollapseExpandClicked(Click e)
        {
            CollapseExpand();
        }

        /// <summary>
        /// Row -1 is the column header row. A click on the RowsHeader column's header toggles
        /// grouping, clicks on any other column header are cancelled through ExecuteSAPAction, and
        /// clicks on data rows pass through unchanged.
        /// </summary>
        private void GridClick(Click e)
        {
            if (e.Row == -1)
            {
                if (e.ColUID == "RowsHeader")
                {
                    CollapseExpand();
                }
                else
                {
                    e.ExecuteSAPAction = false;
                }
            }
        }

        /// <summary>
        /// Scans the rows until it finds the first expanded one. If any row is expanded, everything
        /// collapses; only when none is expanded does everything expand, so repeated clicks
        /// alternate.
        /// </summary>
        private void CollapseExpand()
        {
            StatusBar.WriteSucess("Expanding/Collapsing", StatusBar.MessageTime.Always);
            bool expand = false;
            for (int i = 0; i < grdCoA.Rows.Count; i++)
            {
                if (grdCoA.Rows.IsExpanded(i))
                {
                    expand = true;
                    break;
                }
            }

            if (expand)
                grdCoA.Rows.CollapseAll();
            else
                grdCoA.Rows.ExpandAll();
        }

        /// <summary>
        /// Opens a layout by its code, passing key/value pairs: the menu function and a translated
        /// layout name that matches the button caption.
        /// </summary>
        private void OverviewClicked(Click e)
        {
            StatusBar.WriteSucess("Open Report...", StatusBar.MessageTime.Always);
            LayoutHelper.LayoutOpener.OpenLayout("T0005401",
                                                        new string[] { "MenuFunction", "@@Class",
                                                                      "MenuLayoutName", "Mapping " + SwissAddonFramework.Language.LanguageManager.T("CSA", "Overview") });
        }

        /// <summary>
        /// In Update mode, saves the pending edits and cancels the default Ok action so the form
        /// stays open (SaveChanges switches it back to Find). In any other mode the default action
        /// runs unchanged.
        /// </summary>
        private void OkClicked(Click e)
        {
            if (frm.Mode == FormModes.Update)
            {
                SaveChanges(e);
                e.ExecuteSAPAction = false;

            }
        }

        /// <summary>
        /// Shared by NoClick, NoPress and NoSelect, which are the Update-mode handlers. The item's
        /// Find-mode handler is not called from here, so the user repeats the import, export,
        /// filter or group choice once the form is back in Find mode.
        /// </summary>
        private void NotInUpdateModeMsg(ItemEvent e)
        {
            // Ok is the default answer. Cancel drops the pending edits. Whatever the choice, the
            // form goes back to Find mode.
            if (MessageBox.Show(SwissAddonFramework.Language.LanguageManager.T("CSA", "Would you like to save changes?"), "Ok", "Cancel", MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                SaveChanges(e);
            else
                changeList.Clear();

            frm.Mode = FormModes.Find;
        }

        private void NoClick(Click e)
        {
            this.NotInUpdateModeMsg(e);
        }

        private void NoPress(ItemPressed e)
        {
            this.NotInUpdateModeMsg(e);
        }

        /// <summary>
        /// Reloads the grid so the checkbox's new state is applied to the account query.
        /// </summary>
        private void FilterAssigned(ItemPressed e)
        {
            this.RefreshGrid();
        }

        private void NoSelect(ComboSelected e)
        {
            this.NotInUpdateModeMsg(e);
        }

        /// <summary>
        /// Cancel (Button2) is the preselected answer, so only an explicit Ok goes on to the file
        /// dialog.
        /// </summary>
        private void ImportClicked(Click e)
        {
            if (MessageBox.Show(SwissAddonFramework.Language.LanguageManager.T("CSA", "Existing Mapping will be deleted!"), "Ok", "Cancel", MessageBox.Buttons.Button2) == MessageBox.Buttons.Button1)
            {
                string file = GetFile();
                // "@@NOTSET" comes back when the dialog was closed without a file, and then
                // nothing is changed.
                if (file != "@@NOTSET")
                {
                    // Removes the class from every account before the file is read. If
                    // MappingFromFile then throws, the message is shown and the accounts stay
                    // without a class.
                    string sql = Hana.ConvertSqlQuery2HanaQuery("UPDATE [OACT] SET [U_COR_FIN_Cls] = NULL");
                    // The update is sent through ExecuteReader, and the empty using block only
                    // disposes the reader it returns.
                    using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(sql))
                    {
                    }

                    try
                    {
                        Install.MappingFromFile(file);
                        // Resetting the group to "" makes RefreshGrid clear all grids rather than
                        // show mappings from before the import.
                        cboGroupMask.Select("");
                        RefreshGrid();
                        StatusBar.WriteSucess("zenterel accounting: " + SwissAddonFramework.Language.LanguageManager.T("CSA", "Import finished..."), StatusBar.MessageTime.Always);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Ok");
                    }
                }
            }
        }

        /// <summary>
        /// Writes every account with a non-empty class as &lt;map acct=".." class=".."/&gt; inside
        /// &lt;plan id=CompType&gt; inside &lt;mapping&gt;, indented and encoded as UTF-16
        /// (Encoding.Unicode).
        /// </summary>
        private void ExportClicked(Click e)
        {

            string file = SetFile();
            if (file != "@@NOTSET")
            {
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.Encoding = System.Text.Encoding.Unicode;
                // Opens selectedFile, which SetFile has just set to the same path it returned as
                // file.
                XmlWriter xmlTextWriter = XmlWriter.Create(selectedFile, xmlSettings);
                string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [AcctCode],[U_COR_FIN_Cls] FROM [OACT] WHERE ISNULL([U_COR_FIN_Cls],'') <> ''");

                xmlTextWriter.WriteStartElement("mapping");
                xmlTextWriter.WriteStartElement("plan");
                xmlTextWriter.WriteAttributeString("id", Global.CompType);
                using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(query))
                {
                    while (oDR.Read())
                    {
                        xmlTextWriter.WriteStartElement("map");
                        xmlTextWriter.WriteAttributeString("acct", oDR["AcctCode"].ToString());
                        xmlTextWriter.WriteAttributeString("class", oDR["U_COR_FIN_Cls"].ToString());
                        xmlTextWriter.WriteEndElement();
                    }
                }
                // Closes plan and then mapping, in the reverse of the order they were opened;
                // Close then flushes the file.
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.Close();
                StatusBar.WriteSucess("zenterel accounting: " + SwissAddonFramework.Language.LanguageManager.T("CSA", "Export finished..."), StatusBar.MessageTime.Always);
            }
        }

        private void SelectGroupMask(ComboSelected e)
        {
            this.RefreshGrid();
        }
        /// <summary>
        /// Reloads the grid for the selected group: it reads the group type, finds the deepest
        /// level, picks the matching grid, builds the level columns and runs the account query. It
        /// then restocks the Class combo and re-attaches the grid handlers. The form stays frozen
        /// throughout, and the finally block unfreezes it on the early return and after any
        /// exception, which is caught here.
        /// </summary>
        private void RefreshGrid()
        {
            try
            {
                frm.Freeze(true);

                string grpMask = "";
                grpMask = cboGroupMask.Selected.Value;

                // No group selected: every grid is emptied and the type combo is cleared before
                // returning.
                if (string.IsNullOrEmpty(grpMask))
                {
                    this.ClearGrids();
                    cboTyp.Select("");
                    return;
                }

                // "P" is the fallback when the group has no row in @COR_FIN_ACCTGRPMSK; the same
                // default appears in SaveChanges.
                string typ = "P";
                string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_Typ] FROM [@COR_FIN_ACCTGRPMSK] [T0] WHERE [U_GroupMask] = '" + grpMask.Replace("'", "''") + "'");

                using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(sql))
                {
                    if (oDR.Read())
                        typ = oDR["U_Typ"].ToString();
                }

                // Switching to Find mode after loading keeps the refresh itself from counting as
                // an edit.
                cboTyp.Select(typ);
                frm.Mode = FormModes.Find;

                bool openMappedAccounts = cNotAssigned.Checked;

                // The group mask is parsed as an integer and appended as a number to the following
                // queries. A non-numeric value throws and ends up in the catch below.
                int grpMaskNo = int.Parse(grpMask);
                // The deepest account level in the group decides which grid is shown and how many
                // Level columns are built.
                sql = Hana.ConvertSqlQuery2HanaQuery("SELECT MAX([T0].[Levels]) FROM [OACT] [T0] WHERE [GroupMask] = ") + grpMaskNo;
                int maxLevel = 0;
                using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(sql))
                {
                    if (oDR.Read())
                        maxLevel = oDR.GetInt16(0);

                }

                // Capped at 4 because only grdCoA1 to grdCoA4 exist. Deeper accounts are still
                // listed, but only Level 2 and Level 3 names are shown.
                if (maxLevel > 4)
                    maxLevel = 4;
                grdCoA = GetTheGrid(maxLevel);
                grdCoA.SelectionMode = Grid.SelectionModes.Rows;
                grdCoA.Visible = true;


                string desc = "";
                // Builds the visible level columns from Desc2 up to Desc(maxLevel-1), each cut to
                // 50 characters. For maxLevel 4 this gives "LEFT(Desc2,50) AS [Level 2],
                // LEFT(Desc3,50) AS [Level 3]" once the trailing ", " is removed. For maxLevel 2
                // or less the loop adds nothing, and a single blank "Level 1" column is used
                // instead.
                for (int j = 2; j < maxLevel; j++)
                {
                    desc += "LEFT(Desc" + j.ToString() + ",50) AS [Level " + j.ToString() + "], ";
                }
                if (desc != "")
                    desc = desc.Substring(0, desc.Length - 2);
                else
                    desc = "' ' AS [Level 1]";

                string mapped = "";
                // With the checkbox ticked, the query only returns accounts whose class is NULL or
                // empty.
                if (openMappedAccounts)
                    mapped = Hana.ConvertSqlQuery2HanaQuery("AND ISNULL([T0].[U_COR_FIN_Cls],'') = ''");

                // Lists only postable accounts below level 1 in the chosen group, and the optional
                // filter is appended at the end.
                string where = Hana.ConvertSqlQuery2HanaQuery("WHERE [T0].[Postable] = 'Y' AND [T0].[Levels] > 1 AND [T0].[GroupMask] = ") + grpMaskNo + " " + mapped;
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    // Fills a temporary table and then selects from it. DescN holds the name of
                    // the account's ancestor at level N, found by following FatherNum up to seven
                    // parents; for an account at level 4, Desc1 is three parents up and Desc4 is
                    // its own name. When account segmentation is on, AcctCodeDisp joins the ten
                    // segments with the separator from OADM, using 'x' for null segments. Every
                    // "separator + x" is then removed, so "100-20-x-x-…-x" becomes "100-20".
                    sql = "CREATE LOCAL TEMPORARY TABLE \"#TMP1\" AS (SELECT CASE WHEN \"T0\".\"Levels\" = 1 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 2 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 3 THEN \"T2\".\"AcctName\" WHEN \"T0\".\"Levels\" = 4 THEN \"T3\".\"AcctName\" WHEN \"T0\".\"Levels\" = 5 THEN \"T4\".\"AcctName\" WHEN \"T0\".\"Levels\" = 6 THEN \"T5\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T6\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T7\".\"AcctName\" ELSE '' END AS \"Desc1\",CASE WHEN \"T0\".\"Levels\" = 2 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 3 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 4 THEN \"T2\".\"AcctName\" WHEN \"T0\".\"Levels\" = 5 THEN \"T3\".\"AcctName\" WHEN \"T0\".\"Levels\" = 6 THEN \"T4\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T5\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T6\".\"AcctName\" ELSE '' END AS \"Desc2\", CASE WHEN \"T0\".\"Levels\" = 3 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 4 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 5 THEN \"T2\".\"AcctName\" WHEN \"T0\".\"Levels\" = 6 THEN \"T3\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T4\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T5\".\"AcctName\" ELSE  '' END AS \"Desc3\" ,CASE WHEN \"T0\".\"Levels\" = 4 THEN \"T0\".\"AcctName\"WHEN \"T0\".\"Levels\" = 5 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 6 THEN \"T2\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T3\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T4\".\"AcctName\" ELSE   ''  END AS \"Desc4\" ,CASE WHEN \"T0\".\"Levels\" = 5 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 6 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T2\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T3\".\"AcctName\" ELSE '' END AS \"Desc5\" ,CASE WHEN \"T0\".\"Levels\" = 6 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 7 THEN \"T1\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T2\".\"AcctName\" ELSE ''  END AS \"Desc6\", CASE WHEN \"T0\".\"Levels\" = 7 THEN \"T0\".\"AcctName\" WHEN \"T0\".\"Levels\" = 8 THEN \"T1\".\"AcctName\" ELSE ''  END AS \"Desc7\" ,CASE WHEN \"T0\".\"Levels\" = 8 THEN \"T0\".\"AcctName\" ELSE ''  END AS \"Desc8\", CASE WHEN (SELECT TOP 1 IFNULL(\"EnbSgmnAct\",'N') FROM CINF) = 'N' THEN LTRIM(RTRIM(\"T0\".\"AcctCode\")) ELSE REPLACE(IFNULL(\"T0\".\"Segment_0\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_1\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_2\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_3\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_4\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_5\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_6\", 'x')+ (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_7\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_8\", 'x') + (SELECT TOP 1 \"ActSep\" FROM \"OADM\") + IFNULL(\"T0\".\"Segment_9\", 'x'),(SELECT TOP 1 \"ActSep\" FROM \"OADM\")+'x', '') END AS \"AcctCodeDisp\", \"T0\".\"AcctCode\",\"T0\".\"AcctName\",\"T0\".\"U_COR_FIN_Cls\" AS \"Class\" FROM \"OACT\" \"T0\" LEFT OUTER JOIN \"OACT\" \"T1\" ON \"T0\".\"FatherNum\" = \"T1\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T2\" ON \"T1\".\"FatherNum\" = \"T2\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T3\" ON \"T2\".\"FatherNum\" = \"T3\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T4\" ON \"T3\".\"FatherNum\" = \"T4\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T5\" ON \"T4\".\"FatherNum\" = \"T5\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T6\" ON \"T5\".\"FatherNum\" = \"T6\".\"AcctCode\" LEFT OUTER JOIN \"OACT\" \"T7\" ON \"T6\".\"FatherNum\" = \"T7\".\"AcctCode\" @@WHERE  ORDER BY \"T0\".\"GroupMask\" * 10000 + \"T0\".\"GrpLine\" )  SELECT @@DESC, \"AcctCode\" AS \"Account\", \"AcctCodeDisp\" AS \"AccountCode\", \"AcctName\" AS \"Name\",\"Class\" FROM \"#TMP1\"  DROP TABLE \"#TMP1\"";
                }
                else
                {
                    // The SQL Server twin of the HANA statement above, using SELECT INTO #tmp1. It
                    // must produce the same columns, Account, AccountCode, Name, Class and the
                    // Level columns, because the grid code below reads them by name.
                    sql = "   SELECT \r\n" +
                           "                               CASE WHEN T0.Levels = 1 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 2 THEN T1.AcctName \r\n" +
                           "                               WHEN T0.Levels = 3 THEN T2.AcctName \r\n" +
                           "                               WHEN T0.Levels = 4 THEN T3.AcctName\r\n" +
                           "                               WHEN T0.Levels = 5 THEN T4.AcctName \r\n" +
                           "                               WHEN T0.Levels = 6 THEN T5.AcctName \r\n" +
                           "                               WHEN T0.Levels = 7 THEN T6.AcctName \r\n" +
                           "                               WHEN T0.Levels = 8 THEN T7.AcctName \r\n" +
                           "\r\n" +
                           "                               ELSE ''\r\n" +
                           "                               END AS Desc1\r\n" +
                           "                               ,CASE WHEN T0.Levels = 2 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 3 THEN T1.AcctName \r\n" +
                           "                               WHEN T0.Levels = 4 THEN T2.AcctName \r\n" +
                           "                               WHEN T0.Levels = 5 THEN T3.AcctName\r\n" +
                           "                               WHEN T0.Levels = 6 THEN T4.AcctName\r\n" +
                           "                               WHEN T0.Levels = 7 THEN T5.AcctName\r\n" +
                           "                               WHEN T0.Levels = 8 THEN T6.AcctName\r\n" +
                           "                               \r\n" +
                           "                               ELSE ''                   \r\n" +
                           "                               END AS Desc2\r\n" +
                           "                               ,CASE WHEN T0.Levels = 3 THEN T0.AcctName\r\n" +
                           "                               WHEN T0.Levels = 4 THEN T1.AcctName\r\n" +
                           "                               WHEN T0.Levels = 5 THEN T2.AcctName\r\n" +
                           "                               WHEN T0.Levels = 6 THEN T3.AcctName\r\n" +
                           "                               WHEN T0.Levels = 7 THEN T4.AcctName\r\n" +
                           "                               WHEN T0.Levels = 8 THEN T5.AcctName\r\n" +
                           "\r\n" +
                           "                               ELSE  ''  \r\n" +
                           "                               END AS Desc3\r\n" +
                           "                               ,CASE WHEN T0.Levels = 4 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 5 THEN T1.AcctName\r\n" +
                           "                               WHEN T0.Levels = 6 THEN T2.AcctName\r\n" +
                           "                               WHEN T0.Levels = 7 THEN T3.AcctName\r\n" +
                           "                               WHEN T0.Levels = 8 THEN T4.AcctName\r\n" +
                           "                                ELSE   ''  \r\n" +
                           "                               END AS Desc4\r\n" +
                           "                               ,CASE WHEN T0.Levels = 5 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 6 THEN T1.AcctName \r\n" +
                           "                               WHEN T0.Levels = 7 THEN T2.AcctName\r\n" +
                           "                               WHEN T0.Levels = 8 THEN T3.AcctName\r\n" +
                           "                               ELSE '' \r\n" +
                           "                               END AS Desc5\r\n" +
                           "                               ,CASE WHEN T0.Levels = 6 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 7 THEN T1.AcctName\r\n" +
                           "                               WHEN T0.Levels = 8 THEN T2.AcctName\r\n" +
                           "                               ELSE ''  \r\n" +
                           "                               END AS Desc6\r\n" +
                           "                               ,CASE WHEN T0.Levels = 7 THEN T0.AcctName \r\n" +
                           "                               WHEN T0.Levels = 8 THEN T1.AcctName\r\n" +
                           "                               ELSE ''  \r\n" +
                           "                               END AS Desc7\r\n" +
                           "                               ,CASE WHEN T0.Levels = 8 THEN T0.AcctName \r\n" +
                           "                               ELSE ''  \r\n" +
                           "                               END AS Desc8\r\n" +
                           "\t\t\t\t\t\t\t\t\r\n" +
                           "\t\t\t\t\t\t\t\t,CASE\r\n" +
                           "\t\t\t\t\t\t\t\tWHEN (SELECT TOP 1 ISNULL(EnbSgmnAct,'N') FROM CINF) = 'N' THEN LTRIM(RTRIM(T0.AcctCode))\r\n" +
                           "\t\t\t\t\t\t\t\tELSE REPLACE(\r\n" +
                           "\t\t\t\t\t\t\t\tISNULL(T0.Segment_0, 'x') + (SELECT TOP 1 ActSep FROM OADM) + ISNULL(T0.Segment_1, 'x') + (SELECT TOP 1 ActSep FROM OADM) + \r\n" +
                           "\t\t\t\t\t\t\t\tISNULL(T0.Segment_2, 'x') + (SELECT TOP 1 ActSep FROM OADM) + ISNULL(T0.Segment_3, 'x') + (SELECT TOP 1 ActSep FROM OADM) + \r\n" +
                           "\t\t\t\t\t\t\t\tISNULL(T0.Segment_4, 'x') + (SELECT TOP 1 ActSep FROM OADM) + ISNULL(T0.Segment_5, 'x') + (SELECT TOP 1 ActSep FROM OADM) + \r\n" +
                           "\t\t\t\t\t\t\t\tISNULL(T0.Segment_6, 'x')+ (SELECT TOP 1 ActSep FROM OADM) + ISNULL(T0.Segment_7, 'x') + (SELECT TOP 1 ActSep FROM OADM) + \r\n" +
                           "\t\t\t\t\t\t\t\tISNULL(T0.Segment_8, 'x') + (SELECT TOP 1 ActSep FROM OADM) + ISNULL(T0.Segment_9, 'x')\r\n" +
                           "\t\t\t\t\t\t\t\t    ,(SELECT TOP 1 ActSep FROM OADM)+'x', '') END AS 'AcctCodeDisp'\r\n" +
                           "                                ,T0.AcctCode\r\n" +
                           "\t\t\t\t\t\t        ,T0.AcctName\r\n" +
                           "\t\t\t\t\t\t\t\t,T0.U_COR_FIN_Cls AS Class\r\n\r\n\r\n" +

                           "INTO #tmp1\r\n" +
                           "FROM OACT T0\r\n\r\n" +

                           "LEFT OUTER JOIN OACT T1 ON T0.FatherNum = T1.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T2 ON T1.FatherNum = T2.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T3 ON T2.FatherNum = T3.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T4 ON T3.FatherNum = T4.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T5 ON T4.FatherNum = T5.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T6 ON T5.FatherNum = T6.AcctCode\r\n" +
                           "LEFT OUTER JOIN OACT T7 ON T6.FatherNum = T7.AcctCode\r\n" +
                           "\r\n" +
                           "@@WHERE" +
                           "  ORDER BY T0.GroupMask * 10000 + T0.GrpLine \r\n" +
                           "\r\n" +
                           "SELECT @@DESC, AcctCode AS Account, AcctCodeDisp As AccountCode, AcctName AS Name,Class FROM #tmp1\r\n";
                }

                // Fills in the placeholders: @@WHERE with the group filter and @@DESC with the
                // level column list built above.
                sql = sql.Replace("@@WHERE", where);
                sql = sql.Replace("@@DESC", desc);

                grdCoA.ExecuteQuery(sql);
                // Only Class can be edited. Account stays hidden but holds the key that
                // ClassSelected reads for every changed row.
                grdCoA.Columns["Name"].Editable = false;
                grdCoA.Columns["Account"].Editable = false;
                grdCoA.Columns["Account"].Visible = false;
                grdCoA.Columns["AccountCode"].Editable = false;
                grdCoA.Columns["Class"].Editable = true;
                grdCoA.Columns["Class"].Type = GridColumn.Types.ComboBox;

                // The same grid objects are reused across refreshes, so the old entries are
                // removed one at a time from index 0 until none are left.
                ValidValues colValues = ((ComboBoxGridColumn)grdCoA.Columns["Class"].SpecificGridColumn).ValidValues;
                while (colValues.Values.Count > 0)
                    colValues.Remove(0);

                string colVal = "";
                string colDesc = "";

                // Groups of type "B", and any type other than "P", get the classes starting with 0
                // to 4; "P" groups get those starting with 5 to 9.
                ArrayList vvals = this.valValsC;
                ArrayList vdesc = this.valValsV;
                if (typ == "P")
                {
                    vvals = this.valValsPC;
                    vdesc = this.valValsPV;
                }

                // Relies on both lists of a pair having the same length, because entry i of one is
                // paired with entry i of the other.
                for (int i = 0; i < vvals.Count; i++)
                {
                    colVal = (string)vvals[i];
                    colDesc = (string)vdesc[i];
                    colValues.Add(colVal, colDesc);
                }
                // Equals the number of Level columns built above, for example 2 for maxLevel 4, so
                // the grid groups rows under those leading columns.
                grdCoA.CollapseLevel = maxLevel - 2;
                grdCoA.AutoResizeColumns();

                // Handlers are removed before being added because each grid is refreshed many
                // times; without this, one click would run the same handler once for every earlier
                // refresh.
                grdCoA.RemoveAllHandlers();
                grdCoA.AddHandler_Click(FormModes.All, new ClickEventHandler(GridClick));
                cboColumn = (ComboBoxGridColumn)grdCoA.Columns["Class"].SpecificGridColumn;
                cboColumn.RemoveAllHandlers();
                // CheckClassSelect runs first and can veto the choice; ClassSelected runs second
                // and records it.
                cboColumn.AddHandler_Select(FormModes.All, new ComboSelectEventHandler(CheckClassSelect), new ComboSelectEventHandler(ClassSelected));
                headerColumn = (TextEditGridColumn)grdCoA.Columns["RowsHeader"].SpecificGridColumn;

                headerColumn.RemoveAllHandlers();
                headerColumn.AddHandler_Click(FormModes.All, new ClickEventHandler(RowsHeaderClicked), new ClickEventHandler(RowsHeaderCheck));

            }
            catch (Exception)
            {
            }
            finally
            {
                frm.Freeze(false);
            }
        }

        /// <summary>
        /// A row that has no row in the data table, such as a grouping row, cannot be selected
        /// through the row header.
        /// </summary>
        private void RowsHeaderClicked(Click e)
        {
            int dbindex = grdCoA.GetDataTableRowIndex(e.Row);
            if (dbindex == -1)
                e.ExecuteSAPAction = false;

        }

        /// <summary>
        /// After a row-header selection, removes from the selection any rows that have no
        /// data-table row. Indexes are collected first and removed afterwards, so the selection
        /// does not change while it is being walked.
        /// </summary>
        private void RowsHeaderCheck(Click e)
        {

            System.Collections.ArrayList removeIndexList = new System.Collections.ArrayList();
            for (int i = 0; i < grdCoA.SelectedRows.Count; i++)
            {
                int index = grdCoA.SelectedRows.RowIndex(i, Grid.SelectedGridRows.OrderTypes.RowOrder);
                int dbindex = grdCoA.GetDataTableRowIndex(index);
                if (dbindex == -1)
                    removeIndexList.Add(index);
            }

            foreach (object n in removeIndexList)
            {
                int index = (int)n;
                grdCoA.SelectedRows.Remove(index);
            }
        }
        private void AssignGroupState()
        { }
        /// <summary>
        /// PopUpIndicator is the position of the chosen entry in the column's combo. Values longer
        /// than three characters are the dash-padded divider entries built in the constructor, and
        /// choosing one is cancelled.
        /// </summary>
        private void CheckClassSelect(ComboSelected e)
        {
            int PopUpIndicator = e.PopUpIndicator;
            string newValue = cboColumn.ValidValues.Values[PopUpIndicator].Value;
            if (newValue.Length > 3)
            {
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Records the choice for the edited row. If several rows are selected and the edited row
        /// is one of them, the same class is written to every selected row and recorded for each. A
        /// row that is not part of the selection changes alone.
        /// </summary>
        private void ClassSelected(ComboSelected e)
        {
            int PopUpIndicator = e.PopUpIndicator;
            string newValue = cboColumn.ValidValues.Values[PopUpIndicator].Value;

            string acctCode = grdCoA.GetValue("Account", e.Row);
            // A later choice for the same account overwrites the earlier one, so only the last
            // class picked per account is saved.
            if (!changeList.Contains(acctCode))
                changeList.Add(acctCode, "");

            changeList[acctCode] = newValue;

            try
            {

                if (grdCoA.SelectedRows.Count > 1)
                {
                    bool doChange = false;
                    for (int i = 0; i < grdCoA.SelectedRows.Count; i++)
                    {
                        if (grdCoA.SelectedRows.RowIndex(i, Grid.SelectedGridRows.OrderTypes.RowOrder) == e.Row)
                        {
                            doChange = true;
                            break;
                        }

                    }

                    // The finally block runs on this return too; Freeze(false) is called even
                    // though Freeze(true) was not.
                    if (!doChange)
                        return;

                    e.Form.Freeze(true);
                    for (int i = 0; i < grdCoA.SelectedRows.Count; i++)
                    {
                        int selRow = grdCoA.SelectedRows.RowIndex(i, Grid.SelectedGridRows.OrderTypes.RowOrder);

                        grdCoA.SetValue("Class", selRow, newValue);

                        acctCode = grdCoA.GetValue("Account", selRow);
                        if (!changeList.Contains(acctCode))
                            changeList.Add(acctCode, "");

                        changeList[acctCode] = newValue;
                    }

                }
            }

            catch (Exception)
            {
            }
            finally
            {
                e.Form.Freeze(false);
            }
        }

        /// <summary>
        /// For each queued account it loads the account by code, sets U_COR_FIN_Cls and calls
        /// Update. A failure shows a message and moves on to the next account. Accounts that were
        /// saved leave changeList, while failed ones stay queued for the next save. The group type
        /// is then written when it differs from the stored one, and the form returns to Find mode.
        /// </summary>
        private void SaveChanges(ItemEvent e)
        {
            SAPbobsCOM.ChartOfAccounts acct = (SAPbobsCOM.ChartOfAccounts)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oChartOfAccounts);

            System.Collections.ArrayList pkList = new System.Collections.ArrayList();

            foreach (object n in changeList.Keys)
            {
                string pk = (string)n;
                try
                {
                    // GetByKey returning false and Update returning a non-zero code both become
                    // exceptions carrying the company's last error text, so both are handled by
                    // the same catch.
                    if (!acct.GetByKey(pk)) throw new Exception(B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                    acct.UserFields.Fields.Item("U_COR_FIN_Cls").Value = (string)changeList[pk];
                    int retVal = acct.Update();
                    if (retVal != 0) throw new Exception(B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                    pkList.Add(pk);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Ok");
                }
            }

            // Saved keys are removed after the loop, because removing entries from a Hashtable
            // while enumerating its Keys makes the enumeration throw.
            foreach (object n in pkList)
            {
                string pk = (string)n;
                changeList.Remove(pk);
            }

            bool groupTypChanged = false;

            // An empty type combo leaves the group record as it is.
            if (cboTyp.Value != "")
            {
                string typ = "P";
                // Doubles single quotes so the group value can sit inside the quoted SQL literal;
                // a null value is treated as "".
                string grpMask = (cboGroupMask.Value ?? "").Replace("'", "''");
                string sql = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_Typ] FROM [@COR_FIN_ACCTGRPMSK] [T0] WHERE [U_GroupMask] = '" + grpMask + "'");

                using (System.Data.Common.DbDataReader oDR = B1Connector.GetB1Connector().ExecuteReader(sql))
                {
                    if (oDR.Read())
                        typ = oDR["U_Typ"].ToString();
                }

                // The stored type defaults to "P" when no record exists. So with no record and the
                // combo on "P" nothing is written, while "B" creates a new record for the group.
                if (typ != cboTyp.Value)
                {
                    string where = Hana.ConvertSqlQuery2HanaQuery("WHERE [U_GroupMask] = '" + grpMask + "'");

                    DTOAccountGroupMask accountGroupMask = new DTOAccountGroupMask();
                    // Takes the first matching group record; a group with none gets a new record.
                    System.Collections.Generic.List<SwissAddonFramework.DI.IDTO> found = accountGroupMask.DAO.GetByWhereClause(where);
                    if (found.Count > 0) accountGroupMask = (DTOAccountGroupMask)found[0]; else accountGroupMask.GroupMask = cboGroupMask.Value;
                    accountGroupMask.Typ = cboTyp.Value;
                    accountGroupMask.Save();
                    groupTypChanged = true;
                }
            }

            // The message appears only when at least one account or the group type was actually
            // saved.
            if (pkList.Count > 0 || groupTypChanged)
            {
                StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("CSA", "Operation completed successfully"), StatusBar.MessageTime.Always);

            }
            frm.Mode = FormModes.Find;
        }

        /// <summary>
        /// Shows only the grid whose number equals lvl, hides the other three, and returns the one
        /// on show.
        /// </summary>
        private Grid GetTheGrid(int lvl)
        {
            for (int i = 1; i <= 4; i++)
            {
                frm.Items["grdCoA" + i.ToString()].Visible = (lvl == i);
            }
            return (Grid)frm.Items["grdCoA" + lvl.ToString()];
        }

        /// <summary>
        /// Empties the data of all four grids; which grid is visible stays unchanged.
        /// </summary>
        private void ClearGrids()
        {
            for (int i = 1; i <= 4; i++)
            {
                ((Grid)frm.Items["grdCoA" + i.ToString()]).DataTable.Clear();
            }
        }

        /// <summary>
        /// Displays a dialog in which the user can select a file.
        /// </summary>
        /// <returns>the selected Path</returns>
        private string GetFile()
        {
            // Resetting to "" before the dialog opens is what keeps the wait loop below running
            // until one of the dialog events sets a value.
            selectedFile = "";
            SwissAddonFramework.Utils.Windows.OpenFileDialog dialog = new SwissAddonFramework.Utils.Windows.OpenFileDialog();
            dialog.FileSetEvent += new SwissAddonFramework.Utils.Windows.OpenFileDialog.FileSetHandler(of_FileSetEvent);
            dialog.FileNotSetEvent += new SwissAddonFramework.Utils.Windows.OpenFileDialog.FileNotSetHandler(of_FileNotSetEvent);
            dialog.Filter = "(*.xml)|*.xml";
            dialog.ShowDialog();
            // Checks every 200 ms and lets Windows messages through with DoEvents, so the dialog
            // events can set selectedFile while this method blocks.
            while (selectedFile == "")
            {
                System.Threading.Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();
            }
            return selectedFile;
        }

        /// <summary>
        /// Displays a dialog in which the user can select a file.
        /// </summary>
        /// <returns>the selected Path</returns>
        private string SetFile()
        {
            // Works like GetFile, but with a save dialog.
            selectedFile = "";
            SwissAddonFramework.Utils.Windows.SaveFileDialog dialog = new SwissAddonFramework.Utils.Windows.SaveFileDialog();
            // Turned off so a new file name can be entered for the export.
            dialog.CheckFileExists = false;

            dialog.FileSetEvent += new SwissAddonFramework.Utils.Windows.SaveFileDialog.FileSetHandler(of_FileSetEvent);
            dialog.FileNotSetEvent += new SwissAddonFramework.Utils.Windows.SaveFileDialog.FileNotSetHandler(of_FileNotSetEvent);
            dialog.Filter = "(*.xml)|*.xml";
            dialog.ShowDialog();
            while (selectedFile == "")
            {
                System.Threading.Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();
            }
            return selectedFile;
        }
        /// <summary>
        /// if the dialog is closed without selecting a file the returning file will be empty
        /// </summary>
        void of_FileNotSetEvent()
        {
            // Setting "@@NOTSET" ends the wait loop in GetFile or SetFile, and callers compare
            // against this marker to do nothing.
            selectedFile = "@@NOTSET";
        }

        /// <summary>
        /// if the user selects a file the dialog returns the path to the file
        /// </summary>
        /// <param name="path">the path to the selected file</param>
        void of_FileSetEvent(string path)
        {
            // Any non-empty path ends the wait loop and becomes the value returned by GetFile or
            // SetFile.
            selectedFile = path;
        }
    }
}
