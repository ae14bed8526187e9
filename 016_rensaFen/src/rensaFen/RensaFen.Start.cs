using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using privoRa.Licencing;
using privoRa.Loader.Module;
using rensaFen.Install;
using rensaFen.View;

namespace rensaFen
{
    /// <summary>
    /// Module entry point of the layout designer. The loader calls PreInstall, Install, CreateMenu
    /// and Run in turn; a failed table check in PreInstall makes the later steps stop early.
    /// </summary>
    public partial class RensaFen : IModule, ILicence
    {
        public string ModuleGuid { get { return "Swiss Layout Designer"; } }
        public string ModuleVersion { get { return Globals.dataFileVersion; } }
        public string ModuleName { get { return "zenterel designer"; } }
        public string ModuleInfoLink { get { return ""; } }

        private static bool needsReinstall = false;
        private static bool tablesCreated = false;

        private SAPbouiCOM.Application application;
        private SAPbouiCOM.Matrix contextMtx = null;
        private int contextRow = 0;

        /// <summary>
        /// The client form that was activated last; the print jobs read their values from it.
        /// </summary>
        public static SAPbouiCOM.Form LastActivatedForm
        {
            get { return lastActivatedForm; }
        }

        /// <summary>
        /// Folders, then tables, fields and UDOs. Returns true while tables are missing after the
        /// install, and Install, CreateMenu and Run then skip their work.
        /// </summary>
        public bool PreInstall()
        {
            application = B1Connector.GetB1Connector().Application;
            // The packages' working folder: a reinstall empties it (all but ExtensionFolder), so it holds
            // neither the install folder nor the fixed folders beside it (TALLANIX\XML, HELP, Param).
            Globals.StartFolder = Global.BaseDirectory + @"\TALLANIX\Data";
            Globals.InstallFolder = Global.BaseDirectory + @"\TALLANIX\" + Globals.dataFileVersion.Replace(".", "");
            Globals.TempFolder = Path.Combine(Path.GetTempPath(), "TALLANIX");
            Directory.CreateDirectory(Globals.TempFolder + "queries");
            Directory.CreateDirectory(Globals.TempFolder + "backups");
            Directory.CreateDirectory(Globals.TempFolder + "exports");
            Globals.CheckStartFolders();

            application.MetadataAutoRefresh = false;
            try
            {
                needsReinstall = MainClass.AllInPlace() != 0;
                if (needsReinstall)
                {
                    // A new version or missing tables: tables, fields and UDOs are added (which
                    // writes the version once all UDOs are there), the settings row is created,
                    // and the check runs again. The package install in Install sees the version
                    // change of the first check.
                    bool versionChanged = Globals.versionChanged;
                    Debug.WriteMessage("zenterel designer : Create User Tables ...", Debug.DebugLevel.INFO);
                    MainClass.AddTablesAndUDOs();
                    tablesCreated = true;
                    MainClass.FixupSubscriptionUDO();
                    MainClass.InitMainTable();
                    needsReinstall = MainClass.AllInPlace() != 0;
                    Globals.versionChanged = versionChanged;
                }
            }
            finally
            {
                application.MetadataAutoRefresh = true;
            }
            return needsReinstall;
        }

        public void Install()
        {
            if (needsReinstall)
            {
                Debug.WriteMessage("zenterel designer : Reinstall required RensaFen.Install(). Exit Point 1.");
                return;
            }
            // The texts' main language: the configuration's (U_Lang).
            Globals.SetLang();
            // Layout packages (*ldpack.xml beside the add-on) are copied to StartFolder and their
            // form types, parameters and queries installed; that run ends with LDInit.
            PackageHandler packages = new PackageHandler(tablesCreated, false);
            if (!packages.PackageInstalled)
                Globals.LDInit();
            // The texts ([@T...]) of the menus and layouts.
            LayoutHelper.Settings.RefreshTextTable();
            // The data source categories (@TALLANIX_CATEGORIES) with their form types; the data
            // sources register under them.
            using (DbDataReader r = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_CATEGORIES]", true))
            {
                while (r.Read())
                    Globals.Categories.AddCategory(r["Code"].ToString());
            }
            Globals.RefreshCategories();
            EvnoDor.EvnoDor.Install();
        }

        public void CreateMenu(SwissAddonFramework.UI.Components.MenuItem menuItemConfiguration)
        {
            if (needsReinstall)
            {
                Debug.WriteMessage("zenterel designer : Reinstall required RensaFen.CreateMenu(). Exit Point 1.");
                return;
            }
            Menus.Add();
            Menus.AddUserQueriesMenus();
        }

        public void Run()
        {
            if (needsReinstall)
            {
                Debug.WriteMessage("zenterel designer : Reinstall required RensaFen.Run(). Exit Point 1.");
                return;
            }
            GarteTo.Reporting.Export.Pdf.PdfExportFilter.RegisterAdapter(typeof(rensaFen.Reporting.AdvancedPicture), typeof(rensaFen.Reporting.AdvancedPicturePdfAdapter));
            Globals.tplData = new TemplateData();
            new GlobalEvent();
            new TALLANIX.View.FormControl();
            new Dunning();
            new SWA_ZenterelEditor.EditorFormControl();
            EvnoDor.EvnoDor.Run();
            // The user's active subscriptions are watched from the start (the subscription form stops them while open).
            PrintHandlers.SubscriptionHandler.RegisterSubscriptions();

            Global.ItemEvent += new Global.ItemEventHandler(Global_ItemEvent);
            Global.MenuEvent += new Global.MenuEventHandler(Global_MenuEvent);
            Global.RightClickEvent += new Global.RightClickHandler(Global_RightClickEvent);
            LayoutHelper.LayoutOpener.DoLayout += new LayoutHelper.LayoutOpener.DoLayoutEvent_Handler(LayoutOpener_DoLayout);
        }

        public void Terminate()
        {
            LayoutHelper.LayoutOpener.DoLayout -= new LayoutHelper.LayoutOpener.DoLayoutEvent_Handler(LayoutOpener_DoLayout);
        }

        public void LanguageChanged()
        {
        }

        public void CompanyChanged()
        {
            EvnoDor.EvnoDor.CompanyChanged();
        }

        /// <summary>
        /// The assigned licence is ignored.
        /// </summary>
        public Licence Licence
        {
            set { }
        }

        public IModule ModuleObject
        {
            get { return this; }
        }

        /// <summary>
        /// Opens the layout definition form (form TALLANIX_LAYOUT of UDO TALLANIX_LAYOUT, as
        /// Globals.OpenPrnDefForm opens the print definition) on the given code, or empty for an
        /// empty code.
        /// </summary>
        public static void OpenLayoutForm(string code)
        {
            SAPbouiCOM.Form oForm = Globals.GetForm("TALLANIX_LAYOUT");
            if (oForm == null)
                return;
            new TALLANIX.View.LayoutForm(SwissAddonFramework.UI.Components.Form.GetFormFromUID(oForm.UniqueID));
            // its activation fills the query, form type and parameter lists
            Globals.LayoutFormNeedsRefresh = true;
            Globals.FillCombo(oForm.UniqueID, "", "cLTypId", "SELECT [Code],[Name] FROM [@TALLANIX_LAYOUTTYPE]");
            Globals.CenterForm(oForm);
            if (!string.IsNullOrEmpty(code))
            {
                oForm.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
                ((SAPbouiCOM.EditText)oForm.Items.Item("txtCode").Specific).Value = code;
                oForm.Items.Item("1").Click();
            }
        }

        /// <summary>
        /// Remembers the client form activated last, the matrix row right-clicked last and the
        /// print definition the user picks in the chooser TALLANIX_PRNDEFPOP.
        /// </summary>
        private void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_ACTIVATE && !pVal.BeforeAction)
            {
                if (pVal.FormTypeEx != "TALLANIX_PRNDEFPOP")
                {
                    lastActivatedForm = application.Forms.Item(formUID);
                    currentFormUID = formUID;
                    formHistory.Add(formUID);
                }
            }
            // A draft form opened for an add-mode preview (Globals.OpenPreviewDraft) closes: the drafts made only for
            // the preview are removed (a draft the user saved again is no longer listed in PreviewDraftsToDelete).
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && !pVal.BeforeAction && Globals.DraftsToDelete.Contains(formUID))
            {
                foreach (string entry in ((Hashtable)Globals.DraftsToDelete[formUID]).Keys)
                    if (Globals.PreviewDraftsToDelete.Contains(entry))
                    {
                        Globals.DeleteDraft(entry);
                        Globals.PreviewDraftsToDelete.Remove(entry);
                    }
                Globals.DraftsToDelete.Remove(formUID);
            }
            // Adding a document whose form type has a print-after-save definition: its values are
            // taken now; GlobalEvent.FormDataEvent queues the job with the new key once it is saved.
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && pVal.BeforeAction && pVal.ItemUID == "1"
                && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
            {
                try
                {
                    if (Globals.IsAfterSaveFormType(pVal.FormTypeEx) != "N")
                        Globals.prnSavePr = new PrintdefResolver(application.Forms.Item(formUID), "PrnAfterSave");
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("zenterel designer : print after save " + ex.Message, Debug.DebugLevel.ERROR);
                }
            }
            // A tab of the designer's forms shows the pane its ValOn names.
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction && pVal.FormTypeEx.StartsWith("TALLANIX_") && pVal.ItemUID != "")
            {
                SAPbouiCOM.Form form = application.Forms.Item(formUID);
                SAPbouiCOM.Item item = form.Items.Item(pVal.ItemUID);
                int pane;
                if (item.Type == SAPbouiCOM.BoFormItemTypes.it_FOLDER && int.TryParse(((SAPbouiCOM.Folder)item.Specific).ValOn, out pane))
                    form.PaneLevel = pane;
            }
            // The configuration form: saved settings take effect at once; texts are exported to / imported from a file.
            if (pVal.FormTypeEx == "TALLANIX_MAIN" && pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction)
            {
                if (pVal.ItemUID == "1" && pVal.ActionSuccess)
                    Globals.GetConfigValues();
                else if (pVal.ItemUID == "bTxtExp" || pVal.ItemUID == "bTxtImp")
                {
                    System.Threading.Thread thread = new System.Threading.Thread(new FileDialogStarter(pVal.ItemUID == "bTxtExp" ? "TextExport" : "TextImport", LayoutHelper.Settings.DefaultLangCode).FileDialogStart);
                    thread.SetApartmentState(System.Threading.ApartmentState.STA);
                    thread.Start();
                }
            }
            if (pVal.FormTypeEx == "TALLANIX_PRNDEFPOP" && !pVal.BeforeAction)
            {
                if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && pVal.ItemUID == "1"
                    || pVal.EventType == SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK && pVal.ItemUID == "mtx" && pVal.Row > 0)
                {
                    SAPbouiCOM.Form form = application.Forms.Item(formUID);
                    SAPbouiCOM.Matrix mtx = (SAPbouiCOM.Matrix)form.Items.Item("mtx").Specific;
                    int row = pVal.ItemUID == "mtx" ? pVal.Row : mtx.GetNextSelectedRow(0, SAPbouiCOM.BoOrderType.ot_RowOrder);
                    if (row > 0 && row <= Globals.printDefs.Count)
                    {
                        Globals.selectedPrintDef = (PrintDef)Globals.printDefs[row - 1];
                        form.Close();
                        // Design does not wait for the choice: the chosen definition opens here.
                        if (Globals.prnMode == "Design")
                            Globals.OpenPrnDefForm(Globals.selectedPrintDef.code);
                    }
                }
                else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && pVal.ItemUID == "bNew")
                {
                    application.Forms.Item(formUID).Close();
                    Globals.OpenPrnDefForm("");
                }
                else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && Globals.selectedPrintDef == null)
                {
                    Globals.abortPopup = true;
                }
            }
        }

        private void Global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            if (!eventInfo.BeforeAction)
                return;
            contextMtx = null;
            contextRow = eventInfo.Row;
            try
            {
                SAPbouiCOM.Item item = application.Forms.Item(eventInfo.FormUID).Items.Item(eventInfo.ItemUID);
                if (item.Type == SAPbouiCOM.BoFormItemTypes.it_MATRIX)
                    contextMtx = (SAPbouiCOM.Matrix)item.Specific;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The designer's menu entries and the client's output menus of a form that is not ignored
        /// (@TALLANIX_FORMTYPE.U_Ignore) go to the print handler; the client's own action is then
        /// stopped.
        /// </summary>
        private void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            if (!pVal.BeforeAction)
                return;
            string uid = pVal.MenuUID;
            try
            {
                string outputMenu = GetOutputMenu(uid);
                // No print definition found: the client's own menu action runs once (PrintDef.GetPrintDef).
                if (outputMenu != null && Globals.skipLD)
                {
                    Globals.skipLD = false;
                    return;
                }
                if (outputMenu != null)
                {
                    // The output menus act on the client's active form.
                    SAPbouiCOM.Form form = application.Forms.ActiveForm;
                    if (form == null || Globals.ignoredFormTypes.Contains(form.TypeEx))
                        return;
                    lastActivatedForm = form;
                    bubbleEvent = false;
                    LayoutHelper.LD.FormUID = form.UniqueID;
                    PrintdefResolver pr = new PrintdefResolver(form, outputMenu);
                    PrintHandling.PrintHandler(pr);
                    return;
                }
                switch (uid)
                {
                    // Add Row / Delete Row on the right-clicked matrix of a designer's form.
                    case "1292":
                    case "1293":
                        if (contextMtx == null || application.Forms.ActiveForm == null || !application.Forms.ActiveForm.TypeEx.StartsWith("TALLANIX_"))
                            break;
                        bubbleEvent = false;
                        if (uid == "1293")
                            DelLine();
                        else
                        {
                            contextMtx.AddRow(1, contextRow);
                            ClickFirstColumn();
                        }
                        break;
                    case "TALLANIX_CPR":
                        WorkerQueue.GetQueue().Clear();
                        WorkerQueue.GetQueue().Abort();
                        break;
                    case "TALLANIX_CFG":
                        Globals.OpenConfigForm();
                        break;
                    case "TALLANIX_LAY":
                        OpenLayoutForm("");
                        break;
                    case "TALLANIX_LAM":
                        new TALLANIX.View.LayoutManagement();
                        break;
                    case "TALLANIX_DEF":
                        Globals.OpenPrnDefForm("");
                        break;
                    case "TALLANIX_WIZ":
                        new TALLANIX.View.ReportWizard("", "");
                        break;
                    case "TALLANIX_SUB":
                        Globals.OpenSubscriptionForm("", "");
                        break;
                    default:
                        // Per-layout entries (Menus.AddUserQueriesMenus): "SWALD" + S|U + two-digit id + layout code.
                        if (uid.Length > 8 && uid.StartsWith("SWALD") && (uid[5] == 'S' || uid[5] == 'U')
                            && char.IsDigit(uid[6]) && char.IsDigit(uid[7]))
                        {
                            bubbleEvent = false;
                            LayoutHelper.LayoutOpener.OpenLayout(uid.Substring(8), false);
                        }
                        break;
                }
            }
            catch (LayoutException ex)
            {
                StatusBar.WriteError(ex.Message);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("zenterel designer : menu " + uid + " " + ex, Debug.DebugLevel.ERROR);
                StatusBar.WriteError("zenterel designer : " + ex.Message);
            }
        }

        /// <summary>
        /// The client's output menu (519 Preview, 520 Print, 6657 Email, 6659 Fax, 7169 Excel,
        /// 7170 Word, 7176 PDF, 5895 Design) for the designer's own entry or the client's menu id;
        /// null for any other menu.
        /// </summary>
        internal static string GetOutputMenu(string uid)
        {
            switch (uid)
            {
                case "TALLANIX_PRW": return "519";
                case "TALLANIX_PRN": return "520";
                case "TALLANIX_EMA": return "6657";
                case "TALLANIX_FAX": return "6659";
                case "TALLANIX_EXC": return "7169";
                case "TALLANIX_WOR": return "7170";
                case "TALLANIX_PDF": return "7176";
                case "TALLANIX_DES": return "5895";
                case "519": case "520": case "6657": case "6659": case "7169": case "7170": case "7176": case "5895":
                    return uid;
            }
            return null;
        }

        /// <summary>
        /// Subscriber of LayoutOpener.DoLayout: the job XML (type mode/layoutid/formtype, one
        /// paramset per output) becomes a print job, as a subscription builds one.
        /// </summary>
        internal static void LayoutOpener_DoLayout(string xml, bool batchPrint, bool onlyData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement type = (XmlElement)doc.SelectSingleNode("/job/type");
            // A job handed in this way comes from no client form.
            LayoutHelper.LD.FormUID = "";
            PrintdefResolver pr = new PrintdefResolver(type.GetAttribute("mode"));
            pr.LayoutId = type.GetAttribute("layoutid");
            pr.OnlyData = onlyData;
            string formType = type.GetAttribute("formtype");
            pr.OrigFormType = formType;

            XmlNodeList sets = doc.SelectNodes("/job/paramsets/paramset");
            if (sets.Count > 0)
                pr.paramList.Clear();
            int s = 0;
            foreach (XmlNode set in sets)
            {
                Hashtable ht = new Hashtable();
                foreach (XmlElement p in set.SelectNodes("params/param"))
                {
                    string key = p.GetAttribute("key");
                    string paramType = (string)Globals.ParamTypes[key];
                    ht[key] = new FormParam(s, key, string.IsNullOrEmpty(paramType) ? "A" : paramType, p.GetAttribute("value"));
                }
                LDParams.AddDefaultParams(ht);
                pr.paramList.Add(ht);
                s++;
            }
            foreach (Hashtable ht in pr.paramList)
            {
                if (formType != "")
                    ((FormParam)ht["FormType"]).paramVal = formType;
                if (batchPrint)
                    ((FormParam)ht["BatchPrint"]).paramVal = "Y";
                ((FormParam)ht["PrintMode"]).paramVal = pr.type.Replace("%", "");
            }
            PrintHandling.PrintHandler(pr);
        }
    }
}
