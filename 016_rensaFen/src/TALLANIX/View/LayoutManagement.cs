/*
 * Builds and drives a form for managing layouts and print definitions: listing them in a grid,
 * exporting chosen objects with their texts and parameters to a file, and reinstalling, activating
 * and importing objects from a file or a package. Three constructors serve different entry points:
 * the parameterless one opens the interactive form, the one taking an export list runs a silent
 * export, and the one taking a package runs a silent import. Shared state lives in fields: the
 * values of the selected row, per-code action tables, and replacement tables that map old codes to
 * new ones. The form constructor calls InitForm first and stops when no form was created, and only
 * after that does it register the handlers that read and write the grids and these tables.
 */
using rensaFen;
using rensaFen.Install;
using SwissAddonFramework;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using EventHandling = SwissAddonFramework.UI.EventHandling;
using System;
using System.Collections;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Xml;

namespace TALLANIX.View {
    public partial class LayoutManagement {
        /// <summary>
        /// Win32 GetKeyState through P/Invoke; the returned short is negative while the key is held
        /// down, which the form constructor tests once at open time.
        /// </summary>
        [DllImport("user32.dll")] static extern short GetKeyState(int nVirtKey);
        /// <summary>
        /// Form created from XML in InitForm; it stays null when loading fails before the form is
        /// built, which the form constructor checks before touching any item.
        /// </summary>
        private SwissAddonFramework.UI.Components.Form frm;
        /// <summary>
        /// Counter shared by all instances; each InitForm call appends its current value to the
        /// form UID and then increments it, so a first window gets suffix 0 and a second one 1.
        /// </summary>
        private static int instance = 0;

        #region MachineConfig
        /// <summary>
        /// Namespace shown in tNameSpc; the export constructor sets it to "BKP", expert mode to
        /// "XXX", and the package constructor replaces it with the Namespace attribute of the
        /// package's Export root.
        /// </summary>
        private string nameSpace = "USR";
        /// <summary>
        /// Empty unless the package constructor copies the package id into it.
        /// </summary>
        private string packageId = "";
        /// <summary>
        /// Marked volatile, so the compiler and runtime do not cache or reorder reads and writes of
        /// this field across threads.
        /// </summary>
        volatile string selectedFile = "";

        /// <summary>
        /// Captured once in the form constructor from GetKeyState; when true the namespace becomes
        /// "XXX" and the form title gets an "(Expert Mode)" suffix.
        /// </summary>
        private bool controlWasPressed;
        #endregion

        #region Grid
        #region Grid Objects
        private SwissAddonFramework.UI.Components.Grid grdManagement;
        private SwissAddonFramework.UI.Components.Grid grdActions;
        private SwissAddonFramework.UI.Components.Grid grdExport;
        private SwissAddonFramework.UI.Components.Grid LastActivatedGrid;

        /// <summary>
        /// Import preview grid for layouts; the form constructor gives it Code, Description,
        /// Querycategories, Existing Layout name, an Exists check box and an Action combo.
        /// </summary>
        private SwissAddonFramework.UI.Components.Grid grdImpL;
        /// <summary>
        /// Import preview grid for print definitions with Code, Description, Existing Printdef
        /// name, an Exists check box and an Action combo.
        /// </summary>
        private SwissAddonFramework.UI.Components.Grid grdImpP;
        #endregion

        #region Buttons
        private SwissAddonFramework.UI.Components.Button bReinstall;
        private SwissAddonFramework.UI.Components.Button bReinstF;
        private SwissAddonFramework.UI.Components.Button bExport;
        private SwissAddonFramework.UI.Components.Button bExportF;
        private SwissAddonFramework.UI.Components.Button bActivate;
        private SwissAddonFramework.UI.Components.Button bOpen;
        private SwissAddonFramework.UI.Components.Button bExecute;
        private SwissAddonFramework.UI.Components.Button bCancel;
        private SwissAddonFramework.UI.Components.Button bFilter;
        private SwissAddonFramework.UI.Components.Button bImport;
        #endregion

        #region Labels
        private SwissAddonFramework.UI.Components.Label lblSelectedObject;
        #endregion

        #region Import Controls
        private SwissAddonFramework.UI.Components.ComboBox cImpQ;
        private SwissAddonFramework.UI.Components.ComboBox cImpT;
        private SwissAddonFramework.UI.Components.ComboBox cSetAllA;
        private SwissAddonFramework.UI.Components.ComboBox cLayStat;
        private SwissAddonFramework.UI.Components.ComboBox cLayCat;
        private SwissAddonFramework.UI.Components.TextEdit tFName;
        private SwissAddonFramework.UI.Components.TextEdit tNameSpc;
        private SwissAddonFramework.UI.Components.ExtendedTextEdit tMsg;
        #endregion

        #region SelectedLine
        /// <summary>
        /// Values of the chosen management row; each stays null until assigned.
        /// </summary>
        private string selObjectType = null;
        private string selObjectCode = null;
        private string selObjectName = null;
        private string selPrintdefId = null;
        private string selLObjectStatus = null;
        private string selObjectStatus = null;
        private string selVersion = null;
        #endregion

        #region Filter
        private SwissAddonFramework.UI.Components.CheckBox cFMenu;
        private SwissAddonFramework.UI.Components.ComboBox cFTyp;
        /// <summary>
        /// Extra condition text; its initial " AND 1=1" is true for every row, so it filters
        /// nothing until replaced.
        /// </summary>
        private string filterWhere = " AND 1=1";
        #endregion

        #region ActionsForReinstall
        private string actionKey;
        /// <summary>
        /// Maps an old text code to its new code; created empty by every constructor.
        /// </summary>
        private System.Collections.Hashtable textReplacements;
        /// <summary>
        /// Maps an old layout code to its new code; the silent constructor leaves this null.
        /// </summary>
        private System.Collections.Hashtable layoutReplacements;
        /// <summary>
        /// Maps an old print definition code to its new code; the package constructor fills it for
        /// existing codes whose action is Add new.
        /// </summary>
        private System.Collections.Hashtable printDefReplacements;
        /// <summary>
        /// SortedList keeps its entries ordered by key, so iteration follows key order rather than
        /// insertion order; the export constructor replaces this one with the caller's list.
        /// </summary>
        private SortedList completedExportActions = new SortedList();
        private SortedList exportActions = new SortedList();
        /// <summary>
        /// Hashtables keyed by object code for the reinstall, activate and deactivate buttons;
        /// lookups and enumeration are in no particular order.
        /// </summary>
        private Hashtable reinstallActions = new Hashtable();
        private Hashtable activateActions = new Hashtable();
        private Hashtable deactivateActions = new Hashtable();
        private Hashtable preservedExportValues = new Hashtable();
        private string rstTextReplace = "&quot;LD.Txt.@@Code&quot;";
        private string rstTextReplaceWith = "&quot;LD.Txt.@@NewCode&quot;";
        private string textParamReplace = "[@@@Code]";
        private string textParamReplaceWith = "[@@@NewCode]";
        private string openLayoutReplace = "OpenLayout(&quot;@@Code&quot;";
        private string openLayoutReplaceWith = "OpenLayout(&quot;@@NewCode&quot;";
        private string executePrintdef = "ExecutePrintDef(&quot;@@Code&quot;";
        private string executePrintdefWith = "ExecutePrintDef(&quot;@@NewCode&quot;";
        #endregion

        #region ActionsForExport
        /// <summary>
        /// Parameters and texts written with an export; the export constructor keeps these empty
        /// lists when it is passed null and otherwise uses the caller's lists.
        /// </summary>
        private SortedList sortedParams = new SortedList();
        private SortedList sortedTexts = new SortedList();
        #endregion

        #region ActionsForImport
        private string importFile;
        private bool silent;
        private bool manualImport;
        /// <summary>
        /// Import action per object code, one of Overwrite, Add new or Ignore; Hashtable.Add throws
        /// ArgumentException when a code is added twice.
        /// </summary>
        private Hashtable impLayoutsActions = new Hashtable();
        private Hashtable impPrintdefsActions = new Hashtable();
        /// <summary>
        /// Old-to-new code maps used while importing, one each for texts, layouts and print
        /// definitions.
        /// </summary>
        private Hashtable impTextCodeReplacements = new Hashtable();
        private Hashtable impLayoutCodeReplacements = new Hashtable();
        private Hashtable impPrintdefCodeReplacements = new Hashtable();
        /// <summary>
        /// The package constructor sets this to "Auto assign"; otherwise it stays empty.
        /// </summary>
        private string impIntoCategory = "";
        /// <summary>
        /// Default handling of imported texts; the form constructor also preselects Ignore in
        /// cImpT.
        /// </summary>
        private string impOverwriteTexts = "Ignore";
        private SortedList importLayouts = new SortedList();
        private SortedList importPrintdefs = new SortedList();
        private SortedList importTexts = new SortedList();
        /// <summary>
        /// Codes allowed for reinstall, used as sets whose values are empty strings; InitList fills
        /// them.
        /// </summary>
        private Hashtable validReinstallLayouts = new Hashtable();
        private Hashtable validReinstallPrintdefs = new Hashtable();
        public static int packageImportXWindowStep;
        public static int packageImportYWindowStep = 0;
        /// <summary>
        /// Package XML loaded by the package constructor; its node queries assume an /Export root.
        /// </summary>
        private System.Xml.XmlDocument impDoc;
        #endregion
        private string paramOrTextSQL = "";
        private bool selIsSys;
        #endregion

        #region Functions

        #region Constructor
        /// <summary>
        /// Silent constructor: sets the silent flag and creates textReplacements only, so
        /// layoutReplacements and printDefReplacements stay null and no form is opened.
        /// </summary>
        public LayoutManagement(bool silent) {
            this.silent = silent;
            textReplacements = new Hashtable();
        }
        /// <summary>
        /// Runs a complete export without a form: stores the optional texts and parameters, fixes
        /// the namespace, creates empty replacement tables, optionally looks up dependencies, then
        /// exports to fileName and calls EndMsg.
        /// </summary>
        public LayoutManagement(SortedList exportActionList, SortedList texts, SortedList pars, string fileName, bool lookupDependencies) {
            silent = true;
            // A null argument keeps the empty SortedList created by the field initializer.
            if (texts != null) {
                sortedTexts = texts;
            }
            if (pars != null) {
                sortedParams = pars;
            }
            nameSpace = "BKP";
            textReplacements = new Hashtable();
            layoutReplacements = new Hashtable();
            printDefReplacements = new Hashtable();
            // The dependency lookup runs on the caller's list before completedExportActions is set
            // and before Export, so anything it adds to the shared lists is in place when the file
            // is written.
            if (lookupDependencies) {
                AutoLookupTextAndParams(exportActionList);
            }
            completedExportActions = exportActionList;
            Export(fileName, lookupDependencies);
            EndMsg();
        }

        /// <summary>
        /// Imports a package silently: loads its XML, takes the namespace from the root, sets every
        /// contained layout and print definition to Ignore, applies the package's own actions,
        /// assigns new codes to print definitions that must be added under a taken code, then calls
        /// Import.
        /// </summary>
        public LayoutManagement(PackageInfo package) {
            silent = true;
            packageId = package.PackageId;
            impIntoCategory = "Auto assign";
            impDoc = new System.Xml.XmlDocument();
            impDoc.LoadXml(package.XmlContent);
            // A package without an Export root or without a Namespace attribute makes this line
            // throw a NullReferenceException; malformed XML already throws in LoadXml.
            nameSpace = impDoc.SelectSingleNode("/Export").Attributes["Namespace"].Value;

            // Every Layout code found in the XML starts as Ignore, so only codes the package names
            // later are imported.
            XmlNodeList layoutList = impDoc.SelectNodes("/Export/Layouts/Layout");
            foreach (XmlNode layout in layoutList) {
                impLayoutsActions.Add(layout.Attributes["Code"].Value, "Ignore");
            }
            // Same default of Ignore for every Printdef code in the XML.
            XmlNodeList printdefList = impDoc.SelectNodes("/Export/Printdefs/Printdef");
            foreach (XmlNode printdef in printdefList) {
                impPrintdefsActions.Add(printdef.Attributes["Code"].Value, "Ignore");
            }

            // The package's choices override the defaults, and a code the package names but the
            // XML lacks is added with the package's action.
            foreach (string layoutCode in package.Layouts.Keys) {
                impLayoutsActions[layoutCode] = (string)package.Layouts[layoutCode];
            }
            printDefReplacements = new Hashtable();
            // Tracks print definition codes handled in this loop; the table is also passed to
            // ObjectNewCode.
            Hashtable processedPrintdefs = new Hashtable();
            foreach (string printDefCode in package.Printdefs.Keys) {
                impPrintdefsActions[printDefCode] = (string)package.Printdefs[printDefCode];

                // Example: code P1 exists in the database and the package action is Add new, so P1
                // is mapped to the code ObjectNewCode returns; with Overwrite or Ignore no mapping
                // is made; a code not yet in the database is marked as processed.
                if (ObjectExist("Code", printDefCode, "", "", "", "", "", "", "PRNDEF") || processedPrintdefs.Contains(printDefCode)) {
                    if ((string)package.Printdefs[printDefCode] == "Add new") {
                        string newCode = ObjectNewCode("PRNDEF", processedPrintdefs);
                        printDefReplacements.Add(printDefCode, newCode);
                    }
                } else if (!processedPrintdefs.Contains(printDefCode)) {
                    processedPrintdefs.Add(printDefCode, "");
                }
            }
            // Text and layout replacement tables are created empty just before Import runs.
            textReplacements = new Hashtable();
            layoutReplacements = new Hashtable();
            Import();
        }
        #endregion

        #region Init Form 
        /// <summary>
        /// Checks the user right, loads the form XML from the install folder, translates it, gives
        /// the form a unique UID, sizes it and fills the reinstall sets through InitList. Any
        /// exception is shown on the status bar and the method returns before the close and button
        /// handlers are attached, leaving frm null if the failure came before the form was created.
        /// </summary>
        private void InitForm() {

            // Load Form
            try {
                // A missing TALLANIX_LAYMAN right throws here, so the form is never built and the
                // catch reports the message.
                if (Globals.CheckUserRight("TALLANIX_LAYMAN") == false )
                    throw new Exception("No access rights!");
                XmlDocument doc = new XmlDocument();
                // The path is built by plain concatenation, so InstallFolder must end with a
                // directory separator.
                doc.Load(Globals.InstallFolder + @"XML\TALLANIX_LAYOUTMANAGEMENT.XML");
                // Translation is applied to the XML before the form is created from it, so the
                // form shows translated captions from the start.
                SwissAddonFramework.Language.LanguageManager.TranslateXml("TALLANIX", doc);
                // The form UID in the XML is replaced with a counter-based one so several open
                // windows do not share a UID.
                string newUID = "COR_DMS_PODef" + (instance++);
                ((XmlAttribute)doc.SelectSingleNode("/Application/forms/action/form/@uid")).Value = newUID;
                this.frm = SwissAddonFramework.UI.Components.Form.GetFormFromXML(doc.OuterXml);
                // Buttons relocation
                SwissAddonFramework.UI.Components.Item bScale = SwissAddonFramework.UI.Components.Item.GetFromUID(frm, "bScale");
                // Height reaches the bottom of the bScale item plus 5; for example Top 400 and
                // Height 20 give 425.
                frm.Height = bScale.Top + bScale.Height + 5;
                frm.ClientHeight = frm.Height;
                frm.AutoManaged = false;
                frm.Visible = true;
                // Reinstall sets are filled while the form is being built, inside the same try
                // block.
                InitList();

            } catch (Exception ex) {
                B1Connector.GetB1Connector().Application.SetStatusBarMessage("Error opening Layoutmanagement! " + ex.Message, SAPbouiCOM.BoMessageTime.bmt_Short, true);
                return;
            }
            // These handlers are attached only after a successful load, since the catch block
            // returns first.
            this.frm.AddHandler_Close(ModeComponent.FormModes.All, new EventHandling.ItemEvents.FormCloseEventHandler(this.CloseForm));
            bExecute = Button.GetFromUID(frm, "bOk");
            bExecute.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.OkPressed));
            bCancel = (Button)Button.GetFromUID(frm, "bCancel");
            tMsg = (SwissAddonFramework.UI.Components.ExtendedTextEdit)SwissAddonFramework.UI.Components.ExtendedTextEdit.GetFromUID(frm, "tMsg");
        }
        #endregion

        #region Init List
        /// <summary>
        /// Fills the reinstall sets from files first, then adds each U_LayoutId and U_NameId from
        /// the package tables, skipping ids already present. Any exception replaces both sets with
        /// empty tables, so no code counts as valid for reinstall instead of the error reaching the
        /// caller.
        /// </summary>
        public void InitList() {
            try {
                MainClass.GetReinstallLayoutsFromFile(validReinstallLayouts);
                MainClass.GetReinstallPrintdefsFromFile(validReinstallPrintdefs);

                string sql = LayoutHelper.QueryUtils.FormatQuery("SELECT [U_LayoutId] FROM [@TALLANIX_PKGLAYOUT]");
                using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(sql)) {
                    while (reader.Read()) {
                        string layoutId = reader["U_LayoutId"].ToString();
                        if (!validReinstallLayouts.ContainsKey(layoutId)) {
                            validReinstallLayouts.Add(layoutId, "");
                        }
                    }
                }

                sql = LayoutHelper.QueryUtils.FormatQuery("SELECT [U_NameId] FROM [@TALLANIX_PKGPRNDEF]");
                using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(sql)) {
                    while (reader.Read()) {
                        string printdefId = reader["U_NameId"].ToString();
                        if (!validReinstallPrintdefs.ContainsKey(printdefId)) {
                            validReinstallPrintdefs.Add(printdefId, "");
                        }
                    }
                }
            } catch (Exception) {
                validReinstallPrintdefs = new Hashtable();
                validReinstallLayouts = new Hashtable();
            }
        }
        #endregion

        #region Constructor Form
        public LayoutManagement() {
            // 17 is the Win32 virtual-key code for Control; a negative result means the key is
            // down while the form opens.
            controlWasPressed = (GetKeyState(17) < 0);
            InitForm();
            // Nothing else can be set up without a form, so the constructor stops here.
            if (frm == null) {
                return;
            }
            if (controlWasPressed) {
                nameSpace = "XXX";
                frm.Value = frm.Value + " (Expert Mode)";
            }

            ////// Find Items
            bImport = (Button)Button.GetFromUID(frm, "bImport");
            grdManagement = (SwissAddonFramework.UI.Components.Grid)frm.Items["grdDef"];
            grdActions = (SwissAddonFramework.UI.Components.Grid)frm.Items["grdActions"];
            grdExport = (SwissAddonFramework.UI.Components.Grid)frm.Items["grdExport"];
            grdImpL = (SwissAddonFramework.UI.Components.Grid)frm.Items["grdImpL"];
            grdImpP = (SwissAddonFramework.UI.Components.Grid)frm.Items["grdImpP"];
            bActivate = Button.GetFromUID(frm, "bActivate");
            // The activate button starts with the translated "Deactivate" caption followed by "
            // v".
            bActivate.Value = SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Deactivate") + " v";
            bReinstall = (Button)Button.GetFromUID(frm, "bReinstall");
            bReinstF = (Button)Button.GetFromUID(frm, "bReinstF");
            bExport = (Button)Button.GetFromUID(frm, "bExport");
            bExportF = (Button)Button.GetFromUID(frm, "bExportF");
            bOpen = (Button)Button.GetFromUID(frm, "bOpen");
            bFilter = (Button)Button.GetFromUID(frm, "bFilter");
            lblSelectedObject = (SwissAddonFramework.UI.Components.Label)Label.GetFromUID(frm, "lSelObj");
            cFMenu = (CheckBox)CheckBox.GetFromUID(frm, "cFMenu");
            cFTyp = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cFTyp");
            cImpQ = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cImpQ");
            cImpT = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cImpT");
            cSetAllA = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cSetAllA");
            cLayCat = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cLayCat");
            cLayStat = (SwissAddonFramework.UI.Components.ComboBox)ComboBox.GetFromUID(frm, "cLayStat");
            cImpT.Select("Ignore");
            tFName = (SwissAddonFramework.UI.Components.TextEdit)TextEdit.GetFromUID(frm, "tFName");
            tNameSpc = (SwissAddonFramework.UI.Components.TextEdit)TextEdit.GetFromUID(frm, "tNameSpc");
            // Shows the current namespace, so expert mode displays "XXX" and the default is "USR".
            tNameSpc.Value = nameSpace;
            // Pressing Enter in the form triggers the filter button.
            frm.DefButton = "bFilter";
            // The form stays frozen through all grid and combo setup and is unfrozen at the end of
            // the constructor.
            frm.Freeze(true);
            // Layout types are sorted by the numeric value of the last seven characters of Code,
            // and names are cut to 25 characters.
            Globals.FillCombo(frm.UniqueID, "", cFTyp.UniqueID, LayoutHelper.QueryUtils.FormatQuery("SELECT [Code],LEFT([Name],25) FROM [@TALLANIX_LAYOUTTYPE] ORDER BY CAST(RIGHT([Code],7) AS Numeric)"));
            cImpQ.DisplayDesc = false;
            InitCatCombo();

            // Kategorien der Category-Combobox hinzufügen
            cLayCat.ValidValues.Add("", "");
            string sqlCategories = LayoutHelper.QueryUtils.FormatQuery("SELECT [Code],[Name] FROM [@TALLANIX_CATEGORIES]");
            using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(sqlCategories)) {
                while (reader.Read()) {
                    cLayCat.ValidValues.Add(reader["Code"].ToString(), reader["Name"].ToString());
                }
            }
            bCancel.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.CancelPressed));
            bImport.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ImportPressed));
            // The management grid is filled before its click and double-click handlers are
            // attached.
            RefreshGrid();
            grdManagement.AddHandler_Click(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ClickEventHandler(this.ManagementClick));
            grdManagement.AddHandler_DoubleClick(ModeComponent.FormModes.All, new EventHandling.ItemEvents.DoubleClickEventHandler(this.ManagementDoubleClick));
            grdActions.AddHandler_Click(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ClickEventHandler(this.ActionsClick));
            grdExport.AddHandler_Click(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ClickEventHandler(this.ExportGridClick));
            bExport.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ExportPressed));
            bExportF.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ExportFPressed));
            bReinstF.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ReinstFPressed));
            bReinstall.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ReinstallPressed));
            bActivate.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.ActivatePressed));
            bOpen.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.OpenPressed));
            Button.GetFromUID(frm, "bCollExp").AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.CollapseExpand));
            bFilter.AddHandler_ItemPressed(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ItemPressedEventHandler(this.FilterPressed));
            // Removing an equal handler before adding keeps this instance's handler for menu item
            // "1293" from being attached twice.
            frm.Menu.MenuItems["1293"].RemoveHandler(new EventHandling.MenuEvents.MenuEventHandler(this.DeleteRowClicked));
            frm.Menu.MenuItems["1293"].AddHandler_Click(new EventHandling.MenuEvents.MenuEventHandler(this.DeleteRowClicked));
            // Actions grid columns are created here and all made read-only, so the grid only
            // displays queued actions.
            grdActions.DataTable.Columns.Add("Action", DataColumn.DataColumnTypes.db_Alpha);
            grdActions.DataTable.Columns.Add("Type", DataColumn.DataColumnTypes.db_Alpha);
            grdActions.DataTable.Columns.Add("Code", DataColumn.DataColumnTypes.db_Alpha);
            grdActions.DataTable.Columns.Add("Description", DataColumn.DataColumnTypes.db_Alpha);
            grdActions.Columns["Action"].Editable = false;
            grdActions.Columns["Type"].Editable = false;
            grdActions.Columns["Code"].Editable = false;
            grdActions.Columns["Description"].Editable = false;
            grdActions.Columns["RowsHeader"].Width = 20;
            grdActions.Columns["Action"].Width = 80;
            grdActions.Columns["Type"].Width = 100;
            grdActions.Columns["Code"].Width = 60;
            grdActions.Columns["Description"].Width = 502;

            // Only Optional new Code stays editable in the export grid; Code and Optional new Code
            // are limited to 8 characters.
            grdExport.SelectionMode = Grid.SelectionModes.Disabled;
            grdExport.DataTable.Columns.Add("Type", DataColumn.DataColumnTypes.db_Alpha);
            grdExport.DataTable.Columns.Add("Code", DataColumn.DataColumnTypes.db_Alpha, 8);
            grdExport.DataTable.Columns.Add("Description", DataColumn.DataColumnTypes.db_Alpha);
            grdExport.DataTable.Columns.Add("Optional new Code", DataColumn.DataColumnTypes.db_Alpha, 8);
            grdExport.Columns["RowsHeader"].Width = 20;
            grdExport.Columns["Type"].Width = 100;
            grdExport.Columns["Type"].Editable = false;
            grdExport.Columns["Code"].Width = 100;
            grdExport.Columns["Code"].Editable = false;
            grdExport.Columns["Description"].Width = 442;
            grdExport.Columns["Description"].Editable = false;
            grdExport.Columns["Optional new Code"].Width = 100;

            // Rows in the import grids cannot be selected; only the Action combo can be changed.
            grdImpL.SelectionMode = Grid.SelectionModes.Disabled;
            grdImpL.DataTable.Columns.Add("Code", DataColumn.DataColumnTypes.db_Alpha, 8);
            grdImpL.DataTable.Columns.Add("Description", DataColumn.DataColumnTypes.db_Alpha);
            grdImpL.DataTable.Columns.Add("Querycategories", DataColumn.DataColumnTypes.db_Alpha);
            grdImpL.DataTable.Columns.Add("Existing Layout name", DataColumn.DataColumnTypes.db_Alpha);
            grdImpL.DataTable.Columns.Add("Exists", DataColumn.DataColumnTypes.db_Alpha);
            grdImpL.DataTable.Columns.Add("Action", DataColumn.DataColumnTypes.db_Alpha);
            grdImpL.Columns["RowsHeader"].Width = 20;
            grdImpL.Columns["Code"].Width = 60;
            grdImpL.Columns["Code"].Editable = false;
            grdImpL.Columns["Description"].Width = 200;
            grdImpL.Columns["Description"].Editable = false;
            grdImpL.Columns["Querycategories"].Width = 212;
            grdImpL.Columns["Querycategories"].Editable = false;
            grdImpL.Columns["Existing Layout name"].Width = 150;
            grdImpL.Columns["Existing Layout name"].Editable = false;
            grdImpL.Columns["Exists"].Width = 60;
            grdImpL.Columns["Exists"].Type = GridColumn.Types.CheckBox;
            grdImpL.Columns["Exists"].Editable = false;
            grdImpL.Columns["Action"].Width = 60;
            // The Action combo offers Overwrite, Add new and Ignore, and
            // ImportLayoutActionSelected corrects a choice after each selection.
            grdImpL.Columns["Action"].Type = GridColumn.Types.ComboBox;
            ((ComboBoxGridColumn)grdImpL.Columns["Action"].SpecificGridColumn).ValidValues.Add("Overwrite", "");
            ((ComboBoxGridColumn)grdImpL.Columns["Action"].SpecificGridColumn).ValidValues.Add("Add new", "");
            ((ComboBoxGridColumn)grdImpL.Columns["Action"].SpecificGridColumn).ValidValues.Add("Ignore", "");
            ((ComboBoxGridColumn)grdImpL.Columns["Action"].SpecificGridColumn).AddHandler_Select(ModeComponent.FormModes.All, null, new EventHandling.ItemEvents.ComboSelectEventHandler(ImportLayoutActionSelected));

            grdImpP.SelectionMode = Grid.SelectionModes.Disabled;
            grdImpP.DataTable.Columns.Add("Code", DataColumn.DataColumnTypes.db_Alpha, 8);
            grdImpP.DataTable.Columns.Add("Description", DataColumn.DataColumnTypes.db_Alpha);
            grdImpP.DataTable.Columns.Add("Existing Printdef name", DataColumn.DataColumnTypes.db_Alpha);
            grdImpP.DataTable.Columns.Add("Exists", DataColumn.DataColumnTypes.db_Alpha);
            grdImpP.DataTable.Columns.Add("Action", DataColumn.DataColumnTypes.db_Alpha);
            grdImpP.Columns["RowsHeader"].Width = 20;
            grdImpP.Columns["Code"].Width = 60;
            grdImpP.Columns["Code"].Editable = false;
            grdImpP.Columns["Description"].Width = 412;
            grdImpP.Columns["Description"].Editable = false;
            grdImpP.Columns["Existing Printdef name"].Width = 150;
            grdImpP.Columns["Existing Printdef name"].Editable = false;
            grdImpP.Columns["Exists"].Width = 60;
            grdImpP.Columns["Exists"].Type = GridColumn.Types.CheckBox;
            grdImpP.Columns["Exists"].Editable = false;
            grdImpP.Columns["Action"].Width = 60;
            grdImpP.Columns["Action"].Type = GridColumn.Types.ComboBox;
            ((ComboBoxGridColumn)grdImpP.Columns["Action"].SpecificGridColumn).ValidValues.Add("Overwrite", "");
            ((ComboBoxGridColumn)grdImpP.Columns["Action"].SpecificGridColumn).ValidValues.Add("Add new", "");
            ((ComboBoxGridColumn)grdImpP.Columns["Action"].SpecificGridColumn).ValidValues.Add("Ignore", "");
            ((ComboBoxGridColumn)grdImpP.Columns["Action"].SpecificGridColumn).AddHandler_Select(ModeComponent.FormModes.All, null, new EventHandling.ItemEvents.ComboSelectEventHandler(ImportPrintdefActionSelected));

            grdExport.Columns["RowsHeader"].Width = 20;
            grdExport.Columns["Type"].Width = 100;
            grdExport.Columns["Type"].Editable = false;
            grdExport.Columns["Code"].Width = 100;
            grdExport.Columns["Code"].Editable = false;
            grdExport.Columns["Description"].Width = 442;
            grdExport.Columns["Description"].Editable = false;
            // The validate handler attached next runs NewCodeValidate on codes typed into Optional
            // new Code.
            grdExport.Columns["Optional new Code"].Width = 100;
            ((TextEditGridColumn)(grdExport.Columns["Optional new Code"].SpecificGridColumn)).AddHandler_Validate(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ValidateEventHandler(NewCodeValidate));

            // Namespace edits are checked by NameSpaceValidate when the field is validated.
            tNameSpc.AddHandler_Validate(ModeComponent.FormModes.All, null, new EventHandling.ItemEvents.ValidateEventHandler(this.NameSpaceValidate));
            cImpQ.DisplayDesc = false;
            // Clicking cImpQ rebuilds its values through InitCatCombo, so categories added since
            // opening appear.
            cImpQ.AddHandler_Click(ModeComponent.FormModes.All, new EventHandling.ItemEvents.ClickEventHandler(this.ImpQGotFocus), null);
            cSetAllA.AddHandler_Select(ModeComponent.FormModes.All, null, new EventHandling.ItemEvents.ComboSelectEventHandler(this.SetAllActionsSelected));

            frm.Freeze(false);
            // The form opens on pane 1 once setup is finished.
            frm.PaneLevel = 1;
        }
        #endregion

        #region Event Handler Full Form
        /// <summary>
        /// Toggles all groups of the management grid: if at least one row is expanded all collapse,
        /// and only when none is expanded do all expand; with three groups of which one is open,
        /// the click collapses all three.
        /// </summary>
        private void CollapseExpand(EventHandling.ItemEvents.ItemPressed e) {
            SwissAddonFramework.Messaging.StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Collapse/Expand"), SwissAddonFramework.Messaging.StatusBar.MessageTime.Short);
            bool oneOrMoreExpanded = false;
            for (int i = 0; i < grdManagement.Rows.Count; i++) {
                if (grdManagement.Rows.IsExpanded(i)) {
                    oneOrMoreExpanded = true;
                    break;
                }
            }
            if (oneOrMoreExpanded) {
                grdManagement.Rows.CollapseAll();
            } else {
                grdManagement.Rows.ExpandAll();
            }
        }

        /// <summary>
        /// Applies the chosen action to each row of both import grids, except that Overwrite is not
        /// set on rows whose Exists value is "N", which keep their current action. Exceptions are
        /// swallowed, and the form is always unfrozen in finally.
        /// </summary>
        private void SetAllActionsSelected(EventHandling.ItemEvents.ComboSelected e) {
            try {
                frm.Freeze(true);
                string selectedAction = cSetAllA.Selected.Value;
                for (int i = 0; i < grdImpL.Rows.Count; i++) {
                    string existState = grdImpL.GetValue("Exists", i);
                    if (!(existState == "N" && selectedAction == "Overwrite")) {
                        grdImpL.SetValue("Action", i, selectedAction);
                    }
                }
                for (int i = 0; i < grdImpP.Rows.Count; i++) {
                    string existState = grdImpP.GetValue("Exists", i);
                    if (!(existState == "N" && selectedAction == "Overwrite")) {
                        grdImpP.SetValue("Action", i, selectedAction);
                    }
                }
            } catch (Exception) {
            } finally {
                frm.Freeze(false);
            }
        }

        /// <summary>
        /// A layout that does not exist cannot be overwritten, so choosing Overwrite on a row with
        /// Exists "N" is switched to Add new.
        /// </summary>
        private void ImportLayoutActionSelected(EventHandling.ItemEvents.ComboSelected e) {
            int row = e.Row;
            string existsState = grdImpL.GetValue("Exists", e.Row);
            string actionState = grdImpL.GetValue("Action", e.Row);
            if (existsState == "N" && actionState == "Overwrite") {
                grdImpL.SetValue("Action", e.Row, "Add new");
            }
        }
        /// <summary>
        /// Same rule for print definitions: Overwrite on a row with Exists "N" becomes Add new.
        /// </summary>
        private void ImportPrintdefActionSelected(EventHandling.ItemEvents.ComboSelected e) {
            int row = e.Row;
            string existsState = grdImpP.GetValue("Exists", e.Row);
            string actionState = grdImpP.GetValue("Action", e.Row);
            if (existsState == "N" && actionState == "Overwrite") {
                grdImpP.SetValue("Action", e.Row, "Add new");
            }
        }

        /// <summary>
        /// All handlers of the form are removed on close, so a closed window sends no further
        /// events to this instance.
        /// </summary>
        private void CloseForm(EventHandling.ItemEvents.FormClose e) {
            this.frm.RemoveAllHandlers();
        }

        /// <summary>
        /// Rebuilds the category combo each time it is clicked, so its values reflect the current
        /// categories.
        /// </summary>
        private void ImpQGotFocus(EventHandling.ItemEvents.Click e) {
            InitCatCombo();
        }
        #endregion
        #endregion
    }
}
