/*
 * Drives the editor form for RowFunction rules. It builds the form from a translated XML layout,
 * wires UI and menu handlers, and checks, saves and deletes rules through the framework's form
 * data events. The form has three panes, switched by folders F1 to F3: a query pane, a condition
 * matrix and an end result matrix. The row add and delete menus act on whichever matrix pane is
 * showing. Callers construct the form and then call a Show overload, which runs PostFormLoad.
 * Matrix links open code, SQL or EasyFunction editors, and their save callbacks write back into
 * the matrix and move the form from OK to Update mode.
 */
namespace JalteTix.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml;


    using JalteTix.Logic;
    using JalteTix.Logic.EasyFunction;
    using JalteTix.Logic.RowFunction;

    using SwissAddonFramework.Language;
    using SwissAddonFramework.Messaging;
    using SwissAddonFramework.UI.Components;
    using SwissAddonFramework.UI.ContextHelp;
    using SwissAddonFramework.UI.Dialogs;
    using SwissAddonFramework.UI.EventHandling.ItemEvents;
    using SwissAddonFramework.UI.EventHandling.MenuEvents;
    using SwissAddonFramework.Utils;

    using ComboBox = SwissAddonFramework.UI.Components.ComboBox;
    using Exception = System.Exception;
    using FormModes = SwissAddonFramework.UI.Components.ModeComponent.FormModes;
    using Timer = System.Timers.Timer;
    
    class RowFunctionsForm
    {
        #region [Private Properties]
        /// <summary>
        /// Pane levels of the three folders. The folder click handlers set them and the row menu
        /// handlers switch on them, so the query pane (1) has no row actions.
        /// </summary>
        private const int PaneLevelQuery = 1;
        private const int PaneLevelConditions = 2;
        private const int PaneLevelEndResult = 3;

        /// <summary>
        /// Holds form UIDs. PostFormLoad adds one each time it runs and FormClosed removes one. The
        /// list is static, so all instances share it.
        /// </summary>
        private static List<string> openForms = new List<string>();
        /// <summary>
        /// Button captions are translated once per instance for the message boxes below.
        /// </summary>
        private readonly string OK = LanguageManager.TranslateKey("EVVILIX", "OK");
        private readonly string CANCEL = LanguageManager.TranslateKey("EVVILIX", "Cancel");
        private readonly string YES = LanguageManager.TranslateKey("EVVILIX", "Yes");
        private readonly string NO = LanguageManager.TranslateKey("EVVILIX", "No");

        /// <summary>
        /// Directory part of the picture path constant; CreateForm combines the info icon file name
        /// onto it.
        /// </summary>
        private readonly string PicturePath = Path.GetDirectoryName(Constants.PICTUREPATH);
        private readonly string FormXmlPath = Constants.XMLPATH + "RowFunctionsForm.xml";

        private Dictionary<int, UserDatasource> queryDisplayDatasourceList = new Dictionary<int, UserDatasource>(); 

        private Form form;
        private Matrix rowMatrix;
        private Matrix actionMatrix;
        private TextEdit txtObjectKey;
        private TextEdit txtRuleName;
        private TextEdit txtRuleDesc;
        private ComboBox cmbQueryTemplate;
        private ExtendedTextEdit txtQuery;
        private CheckBox chkExcludeLastRow;
        private CheckBox chkIgnoreSubTotals;
        private TextEdit txtMatrixId;
        private ComboBox cmbScanningDirection;
        private PictureBox pbInfo;
        /// <summary>
        /// Set by the Cancel button and by a failed Show(rule). While it is false, FormClosed
        /// refuses to close a form in Add or Update mode.
        /// </summary>
        private bool allowClose;
        #endregion

        #region [Public Properties/Events/Delegates]
        /// <summary>
        /// Raised with the rule name after a successful add or update. Having any subscriber also
        /// makes FormDataLoaded switch the form straight to Update mode.
        /// </summary>
        public delegate void EasyFunctionsEditorSaveEvent(String ruleName);
        /// <summary>
        /// Static notification raised from FormDataUpdated for rules saved by any instance;
        /// FormDataUpdated only maps to Add, Update and Other.
        /// </summary>
        private delegate void RuleModifiedEvent(string objectKey, string ruleName, RuleModifiedType modifyType);
        private enum RuleModifiedType
        {
            Add = 0,
            Update = 1,
            Delete = 2,
            Other = 3,
        }
        public event EasyFunctionsEditorSaveEvent Save;
        private static event RuleModifiedEvent RuleModified;
        /// <summary>
        /// When false, PostFormLoad disables six menus (1281, 1282 and 1288 to 1291) on this
        /// instance's form.
        /// </summary>
        public bool AllowBrowsing { get; set; }
        #endregion

        /// <summary>
        /// Defaults to browsing enabled and builds the form at once, but does not make it visible;
        /// PostFormLoad does that.
        /// </summary>
        public RowFunctionsForm()
        {
            this.AllowBrowsing = true;
            this.CreateForm();
        }

        /// <summary>
        /// Opens the form in the given mode. Freezing first keeps the mode change and the
        /// PostFormLoad defaults from repainting step by step. Exceptions are logged, not rethrown.
        /// </summary>
        public void Show(FormModes formMode)
        {
            try
            {
                this.form.Freeze(true);
                this.form.Mode = formMode;

                this.PostFormLoad();
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                // One release for the freeze above and one for the freeze at the end of PostFormLoad.
                this.form.Freeze(false);
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// The rule name is written after Show returns, so it overrides the defaults PostFormLoad
        /// set. Writing it does not trigger a search.
        /// </summary>
        public void Show(FormModes formMode, string ruleName)
        {
            this.Show(formMode);

            this.txtRuleName.Value = ruleName;
        }
        /// <summary>
        /// Set at the end of PostFormLoad and never reset in this class.
        /// </summary>
        private bool isLoaded;
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
        }
        /// <summary>
        /// Loads an existing rule by searching on its object key. The form goes to Find mode, the
        /// key is written into the now visible key field, and button 1 is clicked. A form still in
        /// Find mode after the click is treated as a failed load: closing is allowed, the form is
        /// closed and an error goes to the status bar. Otherwise the mode becomes OK. The finally
        /// releases the freeze that PostFormLoad left in place.
        /// </summary>
        public void Show(RowFunctionRule rule)
        {
            try
            {
                this.PostFormLoad();

                this.form.Mode = FormModes.Find;

                this.txtObjectKey.Visible = true;
                this.txtObjectKey.Value = rule.ObjectKey;

                // Button 1 is the one UpdatePressed listens to; the code relies on clicking it
                // while in Find mode to load the rule.
                Button okButton = Button.GetFromUID(this.form, "1");
                okButton.Click(Item.ClickType.Regular);
                if (this.form.Mode == FormModes.Find)
                {
                    this.allowClose = true;
                    this.form.Close();

                    string msg = string.Format( "{0}: {1}",
                                                LanguageManager.TranslateKey("EVVILIX", "Failed to load rule"),
                                                rule.RuleName);
                    StatusBar.WriteError(msg);
                    return;
                }

                // OK marks the loaded record as unmodified; the editor save callbacks check for OK
                // to move the form into Update mode.
                this.form.Mode = FormModes.OK;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Loads and translates the layout, creates the form under a UID with a unique suffix so
        /// several instances can coexist, and caches its items. The info picture is created in code
        /// at a fixed position rather than in the XML. Handlers and valid value lists are set up
        /// only after the items are cached, because RegisterHandlers and SetRuleValidValues both
        /// read those fields.
        /// </summary>
        private void CreateForm()
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(this.FormXmlPath);

            LanguageManager.TranslateXml("EVVILIX", xmlDocument);

            this.form = Form.GetFormFromXML(xmlDocument.OuterXml, "RENROLOR_CUSTOM_RFRULE" + UniqueStringGenerator.Next());
            form.Freeze(true);

            this.rowMatrix = Matrix.GetFromUID(this.form, "M_ROW");
            this.actionMatrix = Matrix.GetFromUID(this.form, "M_ACTION");
            this.txtObjectKey = TextEdit.GetFromUID(this.form, "T_OBJKEY");
            this.txtRuleName = TextEdit.GetFromUID(this.form, "T_RULENAME");
            this.txtRuleDesc = TextEdit.GetFromUID(this.form, "T_RULEDESC");
            this.cmbQueryTemplate = ComboBox.GetFromUID(this.form, "C_QRYTMPL");
            this.txtQuery = ExtendedTextEdit.GetFromUID(this.form, "T_QUERY");
            this.chkExcludeLastRow = CheckBox.GetFromUID(this.form, "C_EXCLAST");
            this.chkIgnoreSubTotals = CheckBox.GetFromUID(this.form, "C_IGNSUB");
            this.txtMatrixId = TextEdit.GetFromUID(this.form, "T_MXID");
            this.cmbScanningDirection = ComboBox.GetFromUID(this.form, "C_SCANDIR");
            this.pbInfo = PictureBox.CreateNew("PB_INFO");
            this.pbInfo.Value = Path.Combine(this.PicturePath, "info16x16.png");
            this.pbInfo.SetPosition(15, 98);
            this.pbInfo.SetSize(16, 16);
            this.form.AddItem(pbInfo);

            // New forms start in Add mode on the query pane.
            this.form.Mode = ModeComponent.FormModes.Add;
            this.form.PaneLevel = RowFunctionsForm.PaneLevelQuery;

            this.RegisterHandlers();
            this.SetRuleValidValues();
            this.SetScanDirectionValidValues();
            this.SetQueryTemplateValidValues();

            // The row add and delete menus start disabled because the query pane has no matrix;
            // the F2 and F3 folder handlers enable them.
            this.form.EnableMenu("1292", false);
            this.form.EnableMenu("1293", false);

            this.form.Update();
            // Releases the freeze above, so that each Show releases only its own freezes.
            this.form.Freeze(false);
        }
        /// <summary>
        /// Shared tail of every Show overload. Clicking folder F1 runs its handler, which selects
        /// the query pane and disables the row menus. The form is then frozen and left frozen; each
        /// caller's finally block releases it. Defaults for a new rule follow: top-down scanning
        /// and both check boxes ticked. Focus goes to the rule name if it is editable, otherwise to
        /// the description.
        /// </summary>
        private void PostFormLoad()
        {
            // Each call adds the UID again, and FormClosed removes one occurrence.
            openForms.Add(this.form.UniqueID);
            if (!this.AllowBrowsing)
            {
                form.EnableMenu("1281", false);
                form.EnableMenu("1282", false);
                form.EnableMenu("1290", false);
                form.EnableMenu("1288", false);
                form.EnableMenu("1289", false);
                form.EnableMenu("1291", false);
            }
            this.form.Visible = true;
            Folder f1 = Folder.GetFromUID(this.form, "F1");
            f1.Click(Item.ClickType.Regular);

            this.form.Freeze(true);
            
            // The combo value is the enum's integer as a string, matching the keys
            // SetScanDirectionValidValues registered.
            this.cmbScanningDirection.Value = ((int)JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.TopDown).ToString();
            
            this.chkExcludeLastRow.Checked = true;
            this.chkIgnoreSubTotals.Checked = true;

            if(this.txtRuleName.Enabled)
            {
                this.txtRuleName.Active = true;
            }
            else
            {
                this.txtRuleDesc.Active = true;
            }
            this.isLoaded = true;
        }
        #region [Handlers]
        /// <summary>
        /// Attaches every handler once per instance. Add and Update share FormDataValidate as the
        /// first handler and FormDataUpdated as the second. Delete pairs a confirmation with a
        /// cache refresh. Menu items are looked up without the form, so each menu handler checks
        /// form.Selected, and FormClosed removes these handlers again one by one.
        /// </summary>
        private void RegisterHandlers()
        {
            this.form.AddHandler_Close(FormModes.All, FormClosed);
            this.form.AddHandler_FormData(Form.FormDataType.Load, null, FormDataLoaded);
            this.form.AddHandler_FormData(Form.FormDataType.Add, FormDataValidate, FormDataUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Update, FormDataValidate, FormDataUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Delete, FormDataDelete, FormDataDeleted);

            MenuItem menuItem1292 = MenuItem.GetFromUID("1292");
            menuItem1292.AddHandler_Click(RowAddClicked);

            MenuItem menuItem1293 = MenuItem.GetFromUID("1293");
            menuItem1293.AddHandler_Click(RowDelClicked);

            MenuItem menuItem1281 = MenuItem.GetFromUID("1281");
            menuItem1281.AddHandler_Click(null, FormModeChanged);
            MenuItem menuItem1282 = MenuItem.GetFromUID("1282");
            menuItem1282.AddHandler_Click(null, FormModeChanged);

            Button buttonOk = Button.GetFromUID(this.form, "1");
            buttonOk.AddHandler_ItemPressed(FormModes.All, UpdatePressed);

            Button buttonInsertTemplate = Button.GetFromUID(this.form, "B_INSTEMP");
            buttonInsertTemplate.AddHandler_ItemPressed(FormModes.All, InsertQueryTemplate);

            Button buttonGetParameters = Button.GetFromUID(this.form, "B_PARM");
            buttonGetParameters.AddHandler_ItemPressed(FormModes.All, GetParametersFromQueryClicked);
            
            Button buttonAdvEdit = Button.GetFromUID(form, "B_ADVEDIT");
            buttonAdvEdit.AddHandler_ItemPressed(FormModes.All, AdvancedEditorClicked);

            Button buttonCancel = Button.GetFromUID(this.form, "2");
            // Cancel only sets allowClose, so the close that follows passes the unsaved-changes
            // guard in FormClosed.
            buttonCancel.AddHandler_ItemPressed(FormModes.All,
                e =>
                    {
                        this.allowClose = true;
                    });

            // Folder handlers keep PaneLevel in step with the folder shown and enable the row
            // menus only on the two matrix panes.
            Folder f1t = Folder.GetFromUID(this.form, "F1");
            f1t.AddHandler_Click(FormModes.All, null,
                e =>
                    {
                        this.form.PaneLevel = PaneLevelQuery;

                        this.form.EnableMenu("1292", false);
                        this.form.EnableMenu("1293", false);
                    });
            Folder f2t = Folder.GetFromUID(this.form, "F2");
            f2t.AddHandler_Click(FormModes.All, null,
                e =>
                    {
                        this.form.PaneLevel = PaneLevelConditions;

                        this.form.EnableMenu("1292", true);
                        this.form.EnableMenu("1293", true);

                        // Database bug, workaround
                        if (this.rowMatrix.Rows.Count == 1)
                        {
                            // When the condition matrix shows a single row whose five fields are
                            // all empty, that blank row is removed.
                            string name = this.rowMatrix.GetValue("Name", 0);
                            string command = this.rowMatrix.GetValue("Commands", 0);
                            string ruleLink = this.rowMatrix.GetValue("Rule", 0);
                            string parmName = this.rowMatrix.GetValue("ParamName", 0);
                            string parmVal = this.rowMatrix.GetValue("ParamVal", 0);
                            if (    String.IsNullOrEmpty(name) &&
                                    String.IsNullOrEmpty(command) &&
                                    String.IsNullOrEmpty(ruleLink) &&
                                    String.IsNullOrEmpty(parmName) &&
                                    String.IsNullOrEmpty(parmVal)
                                )
                            {
                                try
                                {
                                    this.form.Freeze(true);
                                    // Rows.Delete takes a 1-based row number, while GetValue above
                                    // read the same row as index 0.
                                    this.rowMatrix.Rows.Delete(1);
                                }
                                finally
                                {
                                    this.form.Freeze(false);
                                }
                            }
                        }
                    });
            Folder f3t = Folder.GetFromUID(this.form, "F3");
            f3t.AddHandler_Click(FormModes.All, null,
                e =>
                    {
                        this.form.PaneLevel = PaneLevelEndResult;

                        this.form.EnableMenu("1292", true);
                        this.form.EnableMenu("1293", true);
                    });

            // Link buttons in the matrices open editors for the clicked row instead of the default
            // link action.
            this.rowMatrix.Columns["RuleLink"].AddHandler_LinkPressed(FormModes.All, CondRuleLinkPressed);
            this.actionMatrix.Columns["QueryLink"].AddHandler_LinkPressed(FormModes.All, EndResQueryLinkPressed);
            this.actionMatrix.Columns["RuleLink"].AddHandler_LinkPressed(FormModes.All, EndResRuleLinkPressed);

            this.pbInfo.AddHandler_Click(FormModes.All, InfoPictureClicked);
        }
        /// <summary>
        /// Rebuilds the Rule drop-downs of both matrices. Existing entries are removed at index 0
        /// until none remain, so repeat calls from FormDataLoaded and FormModeChanged do not
        /// duplicate them. Fixed entries use enum integers as keys. EasyFunction rules use their
        /// name as both key and caption, and that name is what GetConditionType later receives.
        /// Rules whose object key equals the key field's value are left out.
        /// </summary>
        private void SetRuleValidValues()
        {
            ValidValues condValidValues = this.rowMatrix.Columns["Rule"].ValidValues;
            while (condValidValues.Values.Count > 0)
            {
                condValidValues.Remove(0);
            }
            ValidValues actionValidValues = this.actionMatrix.Columns["Rule"].ValidValues;
            while (actionValidValues.Values.Count > 0)
            {
                actionValidValues.Remove(0);
            }

            this.rowMatrix.Columns["Rule"].ValidValues.Add(((int)JalteTix.Logic.EasyFunction.EasyFunctionCondition.ConditionType.Command).ToString(), "<command>");
            this.rowMatrix.Columns["Rule"].ValidValues.Add(((int)JalteTix.Logic.EasyFunction.EasyFunctionCondition.ConditionType.CSharp).ToString(), "<C#>");
            this.rowMatrix.Columns["Rule"].ValidValues.Add(((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.DoNothing).ToString(), string.Format("<{0}>", LanguageManager.TranslateKey("EVVILIX", "do nothing")));
            
            // The end result matrix gets command and C# entries but no do-nothing entry.
            this.actionMatrix.Columns["Rule"].ValidValues.Add(((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.Command).ToString(), "<command>");
            this.actionMatrix.Columns["Rule"].ValidValues.Add(((int)JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType.CSharp).ToString(), "<C#>");

            List<EasyFunctionRule> rules = EasyFunctionRule.GetAll();
            foreach (EasyFunctionRule rule in rules)
            {
                if (rule.ObjectKey != this.txtObjectKey.Value)
                {
                    this.rowMatrix.Columns["Rule"].ValidValues.Add(rule.RuleName, rule.RuleName);
                    this.actionMatrix.Columns["Rule"].ValidValues.Add(rule.RuleName, rule.RuleName);
                }
            }
        }
        /// <summary>
        /// Keys are ScanDirection values as integer strings; PostFormLoad and FormModeChanged
        /// select TopDown through the same encoding.
        /// </summary>
        private void SetScanDirectionValidValues()
        {
            this.cmbScanningDirection.ValidValues.Add(((int)JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.TopDown).ToString(), LanguageManager.TranslateKey("EVVILIX", "Top Down"));
            this.cmbScanningDirection.ValidValues.Add(((int)JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.BottomUp).ToString(), LanguageManager.TranslateKey("EVVILIX", "Bottom Up"));
        }
        /// <summary>
        /// Keys 0 and 1 select the text that InsertQueryTemplate appends.
        /// </summary>
        private void SetQueryTemplateValidValues()
        {
            this.cmbQueryTemplate.ValidValues.Add("0", "SELECT ... CASE");
            this.cmbQueryTemplate.ValidValues.Add("1", "IF ... ELSE");
        }
        /// <summary>
        /// Appends a condition row by editing the bound data source rather than the matrix. The
        /// matrix is flushed first so typed edits survive the reload. A record is inserted at the
        /// end, its LineId and both stop flags are set to defaults, and the matrix reloads. Example
        /// with 3 rows and 3 records: the insert goes at 3, the size becomes 4, idx is 3 and LineId
        /// is "4".
        /// </summary>
        private void AddConditionRow()
        {
            string dataSourceTableName = this.rowMatrix.Columns[0].DataBind.TableName;
            this.rowMatrix.FlushToDataSource();
            // An empty matrix over one record means that record is a blank placeholder. The insert
            // at 0 makes the size 2, the new values go to record 0, and the trailing blank row is
            // removed after the reload.
            bool emptyDS = (this.form.SystemDataSources[dataSourceTableName].Size == 1 &&
                            this.rowMatrix.Rows.Count == 0);
            this.form.SystemDataSources[dataSourceTableName].InsertRecord(
                this.rowMatrix.Rows.Count);
            int idx = emptyDS ? 0 : (this.form.SystemDataSources[dataSourceTableName].Size - 1);
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "LineId", idx, (idx + 1).ToString());
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "U_StopB1Action", idx, "N");
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "U_StopScanning", idx, "N");
            this.rowMatrix.LoadFromDataSource();
            if (emptyDS)
            {
                // Rows.Delete is 1-based, so Rows.Count removes the last row.
                this.rowMatrix.Rows.Delete(this.rowMatrix.Rows.Count);
            }

            this.form.Update();
        }
        /// <summary>
        /// Uses the same append procedure as AddConditionRow for the end result matrix, but gives
        /// the new row a default query and no scanning flag.
        /// </summary>
        private void AddEndResultRow()
        {
            string dataSourceTableName = this.actionMatrix.Columns[0].DataBind.TableName;
            this.actionMatrix.FlushToDataSource();
            bool emptyDS = (this.form.SystemDataSources[dataSourceTableName].Size == 1 &&
                            this.actionMatrix.Rows.Count == 0);
            this.form.SystemDataSources[dataSourceTableName].InsertRecord(
                this.actionMatrix.Rows.Count);
            int idx = emptyDS ? 0 : (this.form.SystemDataSources[dataSourceTableName].Size - 1);
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "LineId", idx, (idx + 1).ToString());
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "U_StopB1Action", idx, "N");
            // HANA requires a FROM clause, hence its DUMMY table. The display copy starts
            // identical to the query because the text is far below the 254-character display
            // limit.
            string newQuery = "SELECT 'TRUE'";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                newQuery = "SELECT 'TRUE' FROM DUMMY";
            }
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "U_Query", idx, newQuery);
            this.form.SystemDataSources[dataSourceTableName].SetValue(
                "U_QueryDisp", idx, newQuery);

            this.actionMatrix.LoadFromDataSource();
            if (emptyDS)
            {
                this.actionMatrix.Rows.Delete(this.actionMatrix.Rows.Count);
            }

            this.form.Update();
        }
        /// <summary>
        /// Removes the selected condition row; a selection result of zero or less counts as none
        /// and only shows an error. In Add mode the matrix row is simply deleted. Otherwise the
        /// data source is cleared and refilled from the matrix so it matches what is shown. The
        /// record is then removed by its 0-based index (selected row minus one), the matrix
        /// reloads, and the form goes to Update so the deletion has to be saved.
        /// </summary>
        private void DeleteConditionRow()
        {
            int selectedRow = this.rowMatrix.SelectedRows.GetNextSelected();
            if (selectedRow > 0)
            {
                string dataSourceTableName = this.rowMatrix.Columns[0].DataBind.TableName;
                if (this.form.Mode == FormModes.Add)
                {
                    this.rowMatrix.Rows.Delete(selectedRow);
                }
                else
                {
                    if (!String.IsNullOrEmpty(dataSourceTableName))
                    {
                        this.form.SystemDataSources[dataSourceTableName].Clear();
                        this.rowMatrix.FlushToDataSource();
                        this.form.SystemDataSources[dataSourceTableName].RemoveRecord(selectedRow - 1);
                        this.rowMatrix.Rows.Clear();
                        this.rowMatrix.LoadFromDataSource();
                        this.form.Mode = FormModes.Update;
                    }
                }
                // renumerate rows
                for (int i = 0; i < this.rowMatrix.Rows.Count; i++)
                {
                    // SetValue is 0-based, so row i gets LineId i + 1; after a delete, rows
                    // numbered 1, 3, 4 become 1, 2, 3.
                    this.rowMatrix.SetValue("LineId", i, (i + 1).ToString());
                }
            }
            else
            {
                StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please select a row!"));
            }
        }
        /// <summary>
        /// Mirror of DeleteConditionRow for the end result matrix, with the same 1-based selection
        /// and 0-based record index.
        /// </summary>
        private void DeleteEndResultRow()
        {
            int selectedRow = this.actionMatrix.SelectedRows.GetNextSelected();
            if (selectedRow > 0)
            {
                string dataSourceTableName = this.actionMatrix.Columns[0].DataBind.TableName;
                if (this.form.Mode == FormModes.Add)
                {
                    this.actionMatrix.Rows.Delete(selectedRow);
                }
                else
                {
                    if (!String.IsNullOrEmpty(dataSourceTableName))
                    {
                        this.form.SystemDataSources[dataSourceTableName].Clear();
                        this.actionMatrix.FlushToDataSource();
                        this.form.SystemDataSources[dataSourceTableName].RemoveRecord(selectedRow - 1);
                        this.actionMatrix.Rows.Clear();
                        this.actionMatrix.LoadFromDataSource();
                        this.form.Mode = FormModes.Update;
                    }
                }
                // renumerate rows
                for (int i = 0; i < this.actionMatrix.Rows.Count; i++)
                {
                    this.actionMatrix.SetValue("LineId", i, (i + 1).ToString());
                }
            }
            else
            {
                StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please select a row!"));
            }
        }
        /// <summary>
        /// Opens the code editor on one cell, the given field of the given 0-based row. The editor
        /// is keyed by the rule name, with the condition name appended for condition rows. The
        /// condition type chooses the editor language. Saving writes the text back into that same
        /// cell.
        /// </summary>
        private void ShowCodeEditor(int row, EasyFunctionCondition.ConditionType type, Matrix writeBackMatrix, string writeBackField)
        {
            string source = writeBackMatrix.GetValue(writeBackField, row);

            string conditionName = string.Empty;
            // Only condition rows supply a Name, so only they extend the key and title; for
            // example, rule R with condition C is keyed R_C.
            if(writeBackMatrix == this.rowMatrix)
            {
                conditionName = rowMatrix.GetValue("Name", row);
            }
            string ruleName = this.txtRuleName.Value;
            if(!string.IsNullOrEmpty(conditionName))
            {
                ruleName += "_" + conditionName;
            }

            // EASYFUNCTION is the fallback for any other type; Command maps to the ROWFUNCTION
            // language and CSharp to CS.
            CodeEditor.Language lang = CodeEditor.Language.EASYFUNCTION;
            switch(type)
            {
                case EasyFunctionCondition.ConditionType.Command:
                    lang = CodeEditor.Language.ROWFUNCTION;
                    break;
                case EasyFunctionCondition.ConditionType.CSharp:
                    lang = CodeEditor.Language.CS;
                    break;
            }

            CodeEditor.ShowCodeEditor(
                lang,
                CodeEditor.ParseType.ALL,
                ruleName,
                source,
                editor =>
                {
                    // The callback writes into the row and field captured when the editor opened,
                    // and moves an unmodified form from OK to Update so the change can be saved.
                    editor.Save +=
                        sourcecode =>
                            {
                                writeBackMatrix.SetValue(writeBackField, row, sourcecode);
                                if (this.form.Mode == FormModes.OK)
                                {
                                    this.form.Mode = FormModes.Update;
                                }

                            };
                    string title = string.Format(   "{0} * {1}",
                                                    LanguageManager.TranslateKey("EVVILIX", "Edit Commands"),
                                                    this.txtRuleName.Value);
                    if(!string.IsNullOrEmpty(conditionName))
                    {
                        title += " (" + conditionName + ")";
                    }
                    editor.SetFormTitle(title);
                });
        }
        /// <summary>
        /// Edits an end result row's query. Query keeps the full text, while QueryDisp gets at most
        /// 254 characters. Example: a 300-character query is stored whole in Query and as its first
        /// 254 characters in QueryDisp.
        /// </summary>
        private void ShowSQLEditorAction(int row)
        {
            string source = this.actionMatrix.GetValue("Query", row);
            
            CodeEditor.ShowCodeEditor(
                CodeEditor.Language.SQL, 
                CodeEditor.ParseType.ALL,
                this.txtRuleName.Value,
                source,
                editor =>
                {
                    editor.Save +=
                        sourcecode =>
                        {
                            this.actionMatrix.SetValue("Query", row, sourcecode);
                            string sourcecodeDisp = sourcecode;
                            if(sourcecodeDisp.Length > 254)
                            {
                                sourcecodeDisp = sourcecodeDisp.Substring(0, 254);
                            }
                            this.actionMatrix.SetValue("QueryDisp", row, sourcecodeDisp);
                            if(this.form.Mode == FormModes.OK)
                            {
                                this.form.Mode = FormModes.Update;
                            }

                        };
                    string title = string.Format(   "{0} * {1}",
                                                    LanguageManager.TranslateKey("EVVILIX", "Edit SQL"),
                                                    this.txtRuleName.Value);
                    editor.SetFormTitle(title);
                });
        }
        /// <summary>
        /// Edits the header query field in the SQL editor; saving replaces the whole field and
        /// moves a form in OK mode to Update.
        /// </summary>
        private void ShowAdvancedSQLEditor()
        {
            CodeEditor.ShowCodeEditor(
                CodeEditor.Language.SQL,
                CodeEditor.ParseType.ALL,
                this.txtRuleName.Value,
                this.txtQuery.Value,
                editor =>
                    {
                        editor.Save +=
                            sourcecode =>
                            {
                                this.txtQuery.Value = sourcecode;
                                if (this.form.Mode == FormModes.OK)
                                {
                                    this.form.Mode = FormModes.Update;
                                }
                            };

                        string title = string.Format("{0} * {1}",
                                                        LanguageManager.TranslateKey("EVVILIX", "Edit SQL"),
                                                        this.txtRuleName.Value);
                        editor.SetFormTitle(title);
                    });
        }
        /// <summary>
        /// Every catch block in this class ends here, so failures are logged and never rethrown to
        /// the framework.
        /// </summary>
        private void HandleException(Exception ex)
        {
            ModuleUtils.Log(ex);
        }
        #endregion

        #region[Events]

        /// <summary>
        /// Like the other UI handlers, this breaks into an attached debugger before logging, then
        /// returns normally.
        /// </summary>
        private void AdvancedEditorClicked(ItemPressed e)
        {
            try
            {
                this.ShowAdvancedSQLEditor();
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Adds a condition row for each parameter that ParameterParser finds in the trimmed query
        /// and that no existing row already names. Existing names are trimmed and compared
        /// case-sensitively. Example: parameters A and B, with a row named A already present, add
        /// one row named B. Existing rows are never removed.
        /// </summary>
        private void GetParametersFromQueryClicked(ItemPressed e)
        {
            try
            {
                this.form.Freeze(true);

                List<string> foundParameters = ParameterParser.GetParametersFromQuery(this.txtQuery.Value.Trim());
                if (foundParameters.Count > 0)
                {
                    List<string> existingParameters = new List<string>();
                    for (int i = 0; i < this.rowMatrix.Rows.Count; i++)
                    {
                        string value = this.rowMatrix.GetValue("Name", i).Trim();
                        if(!existingParameters.Contains(value))
                        {
                            existingParameters.Add(value);
                        }
                    }

                    // intersect
                    foreach (string foundParameter in foundParameters)
                    {
                        if (!existingParameters.Contains(foundParameter))
                        {
                            this.AddConditionRow();
                            // AddConditionRow appends, so the new row sits at the 0-based index
                            // Rows.Count - 1.
                            this.rowMatrix.SetValue("Name", this.rowMatrix.Rows.Count - 1, foundParameter);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Suppresses the default link action and opens the editor that fits the row's Rule value;
        /// the event row is 1-based, hence the minus one. A linked EasyFunction rule opens in its
        /// own form with browsing disabled. Command and C# rows open the code editor on the
        /// Commands column. An empty value returns early, and any other type does nothing.
        /// </summary>
        private void CondRuleLinkPressed(LinkPressed e)
        {
            try
            {
                e.ExecuteSAPAction = false;

                string sRule = this.rowMatrix.GetValue("Rule", e.Row - 1);
                if(string.IsNullOrEmpty(sRule))
                {
                    return;
                }

                RowFunctionRow.ConditionType condType = RowFunctionRow.GetConditionType(sRule);
                switch(condType)
                {
                    case RowFunctionRow.ConditionType.Rule:
                        EasyFunctionsForm editor = new EasyFunctionsForm();
                        editor.AllowBrowsing = false;
                        EasyFunctionRule rule = EasyFunctionRule.GetByName(sRule);
                        editor.Show(rule);
                        break;
                    case RowFunctionRow.ConditionType.Command:
                        this.ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.Command, rowMatrix, "Commands");
                        break;
                    case RowFunctionRow.ConditionType.CSharp:
                        this.ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.CSharp, rowMatrix, "Commands");
                        break;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Opens the SQL editor for the clicked end result row, converting the 1-based event row to
        /// the 0-based matrix index.
        /// </summary>
        private void EndResQueryLinkPressed(LinkPressed e)
        {
            try
            {
                e.ExecuteSAPAction = false;

                this.ShowSQLEditorAction(e.Row - 1);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Same dispatch as CondRuleLinkPressed, applied to the end result matrix; the code editor
        /// writes back to that matrix's Commands column.
        /// </summary>
        private void EndResRuleLinkPressed(LinkPressed e)
        {
            try
            {
                e.ExecuteSAPAction = false;

                string sRule = this.actionMatrix.GetValue("Rule", e.Row - 1);
                if (string.IsNullOrEmpty(sRule))
                {
                    return;
                }

                RowFunctionRow.ConditionType condType = RowFunctionRow.GetConditionType(sRule);
                switch (condType)
                {
                    case RowFunctionRow.ConditionType.Rule:
                        EasyFunctionsForm editor = new EasyFunctionsForm();
                        editor.AllowBrowsing = false;
                        EasyFunctionRule rule = EasyFunctionRule.GetByName(sRule);
                        editor.Show(rule);
                        break;
                    case RowFunctionRow.ConditionType.Command:
                        this.ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.Command, actionMatrix, "Commands");
                        break;
                    case RowFunctionRow.ConditionType.CSharp:
                        this.ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.CSharp, actionMatrix, "Commands");
                        break;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Shows help for this form type and the pane currently showing.
        /// </summary>
        private void InfoPictureClicked(Click e)
        {
            HelpManager.DisplayHelp(this.form.Type, form.PaneLevel);
        }
        /// <summary>
        /// Appends the chosen template to the query text rather than replacing it; with no template
        /// chosen, nothing changes.
        /// </summary>
        private void InsertQueryTemplate(ItemPressed e)
        {
            switch (this.cmbQueryTemplate.Value)
            {
                case "0":
                    this.txtQuery.Value += "SELECT CASE WHEN '{0}' = '' THEN '@@Condition1' ELSE '@@Condition2' END";
                    break;
                case "1":
                    this.txtQuery.Value += "IF '{0}' = '' SELECT '@@Condition1' ELSE SELECT '@@Condition2'";
                    break;
            }
        }
        /// <summary>
        /// Button 1 handler, which acts only in Add or Update mode. Rows whose Rule resolves to do
        /// nothing have their Commands cleared, so no code is kept for them. In Add mode an empty
        /// matrix receives one default row, which gives each new rule at least one condition row
        /// and one end result row.
        /// </summary>
        private void UpdatePressed(ItemPressed e)
        {
            if (e.Form.Mode != FormModes.Add && e.Form.Mode != FormModes.Update)
            {
                return;
            }
            try
            {
                this.form.Freeze(true);

                if(e.Form.Mode == FormModes.Add ||
                    e.Form.Mode == FormModes.Update)
                {
                    for(int i = 0; i < this.rowMatrix.Rows.Count; i++)
                    {
                        string sRule = this.rowMatrix.GetValue("Rule", i);
                        JalteTix.Logic.RowFunction.RowFunctionRow.ConditionType condType = RowFunctionRow.GetConditionType(sRule);
                        if (condType == RowFunctionRow.ConditionType.DoNothing)
                        {
                            this.rowMatrix.SetValue("Commands", i, null);
                        }
                    }

                    for (int i = 0; i < this.actionMatrix.Rows.Count; i++)
                    {
                        string sRule = this.actionMatrix.GetValue("Rule", i);
                        RowFunctionRow.ConditionType condType = RowFunctionRow.GetConditionType(sRule);
                        if (condType == RowFunctionRow.ConditionType.DoNothing)
                        {
                            this.actionMatrix.SetValue("Commands", i, null);
                        }
                    }
                }
                
                

                if (e.Form.Mode == FormModes.Add &&
                    this.rowMatrix.Rows.Count == 0)
                {
                    this.AddConditionRow();
                }
                if (e.Form.Mode == FormModes.Add &&
                    this.actionMatrix.Rows.Count == 0)
                {
                    this.AddEndResultRow();
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// After a record loads, the rule name is locked, and FormModeChanged unlocks it again in
        /// Add and Find modes. The rule lists are rebuilt so the filter in SetRuleValidValues uses
        /// the newly loaded object key. With a Save subscriber attached, the form goes straight to
        /// Update mode instead of OK.
        /// </summary>
        private void FormDataLoaded(FormData e)
        {
            try
            {
                this.form.Freeze(true);
                
                this.txtRuleName.Enabled = false;

                this.SetRuleValidValues();

                if(this.Save != null)
                {
                    this.form.Mode = FormModes.Update;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Checks an add or update before it is written; setting ExecuteSAPAction to false and
        /// returning cancels the save after a message box. Fields are trimmed in place first, so
        /// the stored values match what is checked. Checks stop at the first failure, in this
        /// order: name pattern and length (Add only), description over 254, query over 2000, empty
        /// matrix id, empty scanning direction, then each non-empty parameter name. A rule with the
        /// same name but a different object key also blocks the save.
        /// </summary>
        private void FormDataValidate(FormData e)
        {
            try
            {
                if (this.form.Mode == FormModes.Add ||
                    this.form.Mode == FormModes.Update)
                {
                    this.form.Freeze(true);
                    this.txtRuleName.Value = this.txtRuleName.Value.Trim();
                    this.txtRuleDesc.Value = this.txtRuleDesc.Value.Trim();
                    this.txtQuery.Value = this.txtQuery.Value.Trim();
                    this.txtMatrixId.Value = this.txtMatrixId.Value.Trim();

                    string ruleName = this.txtRuleName.Value;
                    string ruleDesc = this.txtRuleDesc.Value;
                    string query = this.txtQuery.Value;
                    string matrixId = this.txtMatrixId.Value;
                    if (this.form.Mode == FormModes.Add)
                    {
                        // The pattern requires a letter followed by word characters, so Rule_1
                        // passes and 1Rule fails.
                        Regex regex = new Regex(@"^[a-zA-Z][\d\w]*$", RegexOptions.IgnoreCase);
                        if (!regex.IsMatch(ruleName))
                        {
                            e.ExecuteSAPAction = false;
                            string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must start with a letter and must contain only letters, numbers and underscores.");
                            MessageBox.Show(message, this.OK);
                            return;
                        }
                        if (ruleName.Length > 50)
                        {
                            e.ExecuteSAPAction = false;
                            string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must be < 50 characters.");
                            MessageBox.Show(message, this.OK);
                            return;
                        }
                    }
                    if (ruleDesc.Length > 254)
                    {
                        e.ExecuteSAPAction = false;
                        string message = LanguageManager.TranslateKey("EVVILIX", "Description must be < 254 characters.");
                        MessageBox.Show(message, this.OK);
                        return;
                    }
                    if (query.Length > 2000)
                    {
                        e.ExecuteSAPAction = false;
                        string message = LanguageManager.TranslateKey("EVVILIX", "Query must be < 2000 characters.");
                        MessageBox.Show(message, this.OK);
                        return;
                    }
                    if (String.IsNullOrEmpty(matrixId))
                    {
                        e.ExecuteSAPAction = false;
                        string message = LanguageManager.TranslateKey("EVVILIX", "Please specify Matrix Id.");
                        MessageBox.Show(message, this.OK);
                        return;
                    }
                    if (String.IsNullOrEmpty(this.cmbScanningDirection.Value))
                    {
                        e.ExecuteSAPAction = false;
                        string message = LanguageManager.TranslateKey("EVVILIX", "Please specify Scanning Direction.");
                        MessageBox.Show(message, this.OK);
                        return;
                    }
                    Regex paramRegex = new Regex(@"^[a-zA-Z][\d\w]*$", RegexOptions.IgnoreCase);
                    for (int i = 0; i < this.rowMatrix.Rows.Count; i++)
                    {
                        string value = this.rowMatrix.GetValue("ParamName", i);
                        if (!String.IsNullOrEmpty(value))
                        {
                            if (!paramRegex.IsMatch(value))
                            {
                                e.ExecuteSAPAction = false;
                                string message = LanguageManager.TranslateKey("EVVILIX", "Parameter Name must start with a letter and must contain only letters, numbers and underscores.");
                                MessageBox.Show(message, this.OK);
                                return;
                            }
                        }
                    }
                }

                // This lookup runs whatever the mode. Because an update of a rule carries its own
                // object key, it can keep its own name.
                if (RowFunctionRule.RuleExists(this.txtRuleName.Value))
                {
                    RowFunctionRule rule = RowFunctionRule.GetByName(this.txtRuleName.Value);
                    if (rule.ObjectKey != this.txtObjectKey.Value)
                    {
                        e.ExecuteSAPAction = false;
                        string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must be unique.");
                        MessageBox.Show(message, "OK");
                        return;
                    }
                }

                if (e.Form.Mode == FormModes.Add)
                {
                    // The key is fetched only after every check passed; a rejected add returns
                    // earlier and never reaches this line.
                    this.txtObjectKey.Value = RowFunctionRule.GetNextAvailableObjectKey();
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Runs after a successful add or update. The rule cache is refreshed before the static
        /// RuleModified event and the instance Save event are raised. After an Add, a background
        /// thread polls every 100 ms until the rule name field reads empty. It then writes a
        /// success message and reopens the saved rule on this instance through Show(rule).
        /// </summary>
        private void FormDataUpdated(FormData e)
        {
            try
            {
                RowFunctionRule.RefreshRules();

                string objectKey = this.txtObjectKey.Value;
                string ruleName = this.txtRuleName.Value;
                if (RowFunctionsForm.RuleModified != null)
                {
                    RuleModifiedType realRuleModifiedType;
                    switch (e.FormDataEventType)
                    {
                        case Form.FormDataType.Add:
                            realRuleModifiedType = RuleModifiedType.Add;
                            break;
                        case Form.FormDataType.Update:
                            realRuleModifiedType = RuleModifiedType.Update;
                            break;
                        default:
                            realRuleModifiedType = RuleModifiedType.Other;
                            break;
                    }
                    if(RowFunctionsForm.RuleModified != null)
                    {
                        RowFunctionsForm.RuleModified(objectKey, ruleName, realRuleModifiedType);
                    }
                }
                if (this.Save != null)
                {
                    // Raise Event
                    this.Save(ruleName);
                }
                if (e.FormDataEventType == Form.FormDataType.Add)
                {
                    const string message = "RowFunction rule successfully created.";

                    // The rule is looked up now, while the key field still holds the key that
                    // FormDataValidate assigned.
                    RowFunctionRule rule = RowFunctionRule.GetByKey(this.txtObjectKey.Value);

                    ThreadStart del = 
                        () =>
                            {
                                try
                                {
                                    // Exceptions on this thread are logged by its own catch,
                                    // because the outer catch does not cover code running on the
                                    // thread.
                                    while(this.txtRuleName.Value != String.Empty)
                                    {
                                        Thread.Sleep(100);
                                    }
                                    StatusBar.WriteSucess(LanguageManager.TranslateKey("EVVILIX", message));
                                    this.Show(rule);
                                }
                                catch (Exception threadEx)
                                {
                                    this.HandleException(threadEx);
                                }
                            };
                    
                    Thread thread = new Thread(del);
                    // A background thread does not keep the process alive if the application exits
                    // while it waits.
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Asks before a delete; the question also mentions linked rules when LinkedRulesExist
        /// reports any for this key. Only the first button, captioned Yes, lets the delete go
        /// ahead; any other answer cancels it.
        /// </summary>
        private void FormDataDelete(FormData e)
        {
            try
            {
                string rowFunctionObjectKey = this.txtObjectKey.Value;
                if (RowFunctionRule.LinkedRulesExist(rowFunctionObjectKey))
                {
                    string question = string.Format("{0}\n{1}", LanguageManager.TranslateKey("EVVILIX", "There are Optimizer and/or RowFunction rules linked to this rule."),
                                                                LanguageManager.TranslateKey("EVVILIX", "Are you sure you want to delete this rule?"));
                    MessageBox.Buttons button = MessageBox.Show(question, this.YES, this.NO, MessageBox.Buttons.Button2);
                    if (button != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }
                else
                {
                    string question = LanguageManager.TranslateKey("EVVILIX", "Are you sure you want to delete this rule?");
                    MessageBox.Buttons button = MessageBox.Show(question, this.YES, this.NO, MessageBox.Buttons.Button2);
                    if (button != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Refreshes the cached rules once the delete has gone through.
        /// </summary>
        private void FormDataDeleted(FormData e)
        {
            try
            {
                RowFunctionRule.RefreshRules();
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Decides whether the form may close and, if so, detaches its handlers and drops its UID
        /// from openForms.
        /// </summary>
        private void FormClosed(FormClose e)
        {
            try
            {
                // Unless Cancel was pressed, a form in Add or Update mode refuses to close and
                // asks the user to save or cancel; other modes close freely.
                if (!this.allowClose)
                {
                    if (e.Form.Mode == FormModes.Add ||
                        e.Form.Mode == FormModes.Update)
                    {
                        e.ExecuteSAPAction = false;
                        const string message = "Please save the configuration first or press Cancel";
                        StatusBar.WriteError(LanguageManager.T("EVVILIX", message));
                        return;
                    }
                }

                // Asks for confirmation while a code editor keyed by the rule name is still open;
                // declining keeps the form open.
                if (CodeEditor.IsCodeEditorOpen(this.txtRuleName.Value))
                {
                    string question = LanguageManager.TranslateKey("EVVILIX", "There are still code editor windows open...");
                    MessageBox.Buttons button = MessageBox.Show(question, this.YES, this.NO, MessageBox.Buttons.Button2);
                    if (button != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }

                #region Uninstall Handlers
                // Menu handlers were attached to menu items looked up without the form, so they
                // are removed one by one before the form's own handlers go.
                MenuItem menuItem1292 = MenuItem.GetFromUID("1292");
                menuItem1292.RemoveHandler(RowAddClicked);

                MenuItem menuItem1293 = MenuItem.GetFromUID("1293");
                menuItem1293.RemoveHandler(RowDelClicked);

                MenuItem menuItem1281 = MenuItem.GetFromUID("1281");
                menuItem1281.RemoveHandler(FormModeChanged);
                MenuItem menuItem1282 = MenuItem.GetFromUID("1282");
                menuItem1282.RemoveHandler(FormModeChanged);
                #endregion

                this.form.RemoveAllHandlers();

                // List.Remove drops only the first occurrence of this UID.
                openForms.Remove(this.form.UniqueID);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Only the selected instance reacts, and not in Find mode. The pane level picks which
        /// matrix gets a row, and the query pane gets none.
        /// </summary>
        private void RowAddClicked(MenuClick e)
        {
            if (!this.form.Selected || this.form.Mode == FormModes.Find)
            {
                return;
            }
            try
            {
                this.form.Freeze(true);

                switch (this.form.PaneLevel)
                {
                    case RowFunctionsForm.PaneLevelConditions:
                        this.AddConditionRow();
                        break;
                    case RowFunctionsForm.PaneLevelEndResult:
                        this.AddEndResultRow();
                        break;
                }

            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Cancels the default row deletion and removes the selected row from the current pane's
        /// matrix through the Delete helpers.
        /// </summary>
        private void RowDelClicked(MenuClick e)
        {
            if (!this.form.Selected || this.form.Mode == FormModes.Find)
            {
                return;
            }
            try
            {
                e.ExecuteSAPAction = false;
                this.form.Freeze(true);

                switch (form.PaneLevel)
                {
                    case RowFunctionsForm.PaneLevelConditions:
                        this.DeleteConditionRow();
                        break;
                    case RowFunctionsForm.PaneLevelEndResult:
                        this.DeleteEndResultRow();
                        break;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        /// <summary>
        /// Registered for menus 1281 and 1282 with no first handler. Add and Find modes unlock the
        /// rule name that FormDataLoaded locked. Add mode also restores the defaults PostFormLoad
        /// applies and puts focus on the name.
        /// </summary>
        private void FormModeChanged(MenuClick e)
        {
            if (!this.form.Selected)
            {
                return;
            }
            try
            {
                this.form.Freeze(true);
                if (this.form.Mode == FormModes.Add ||
                    this.form.Mode == FormModes.Find)
                {
                    this.txtRuleName.Enabled = true;
                }
                if (this.form.Mode == FormModes.Add)
                {
                    // def values
                    this.SetRuleValidValues();
                    this.cmbScanningDirection.Value = ((int)JalteTix.Logic.RowFunction.RowFunctionRule.ScanDirection.TopDown).ToString();
                    this.chkExcludeLastRow.Checked = true;
                    this.chkIgnoreSubTotals.Checked = true;

                    this.txtRuleName.Active = true;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }
        #endregion
    }
}
