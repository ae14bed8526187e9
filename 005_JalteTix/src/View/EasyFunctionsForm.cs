/*
 * Drives an editor form, built from an XML definition, for EasyFunction rules: a query on one pane
 * and a matrix of named conditions on another. Each Show overload sets a show mode: a new rule, a
 * new validation rule tied to an item on another form, or an existing rule loaded through Find.
 * Each then runs PostFormLoad, which records the form in a static list and fills the validation
 * controls. Handlers added in RegisterHandlers check input before Add or Update. After a save they
 * refresh the rule cache, tell other open editors through the static RuleModified event, raise
 * Save, and in validation mode also store an optimizer rule. Closing is refused while changes are
 * unsaved unless button "2" was pressed, and a close that goes ahead detaches every handler.
 */
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using JalteTix.Logic;
using JalteTix.Logic.EasyFunction;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using SwissAddonFramework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using FormModes = SwissAddonFramework.UI.Components.ModeComponent.FormModes;

namespace JalteTix.View
{
    /// <summary>
    /// Each instance owns one form, created in the constructor. The static openForms list and the
    /// static RuleModified event are shared, so adding or deleting a rule in one editor updates the
    /// Rule choices of the others.
    /// </summary>
    internal class EasyFunctionsForm
    {
        /// <summary>
        /// Set by the click handler of folder F1. The F2 handler sets PaneLevelConditions instead
        /// and also enables the row add and delete menus.
        /// </summary>
        private const int PaneLevelQuery = 1;
        private const int PaneLevelConditions = 2;
        /// <summary>
        /// Button captions for MessageBox, translated once when the instance is built.
        /// </summary>
        private readonly string OK = LanguageManager.TranslateKey("EVVILIX", "OK");
        private readonly string CANCEL = LanguageManager.TranslateKey("EVVILIX", "Cancel");
        private readonly string YES = LanguageManager.TranslateKey("EVVILIX", "Yes");
        private readonly string NO = LanguageManager.TranslateKey("EVVILIX", "No");
        /// <summary>
        /// Read by CreateForm, which translates the XML before creating the form from it.
        /// </summary>
        private readonly string FormXmlPath = Logic.Constants.XMLPATH + "EasyFunctionsForm.xml";
        /// <summary>
        /// Holds the unique IDs of forms that have passed PostFormLoad and whose close went ahead
        /// in FormClosed. It is static, so OpenFormsExist counts every instance.
        /// </summary>
        private static List<string> openForms = new List<string>();

        /// <summary>
        /// Raised by FormDataUpdated with the rule name after an Add or Update. If anything is
        /// subscribed, FormDataLoaded also switches a loaded record to Update mode.
        /// </summary>
        public delegate void EasyFunctionsEditorSaveEvent(string ruleName);
        public event EasyFunctionsEditorSaveEvent Save;

        /// <summary>
        /// Set by the Show overload used. CreateNewValidation shows the validation field and event
        /// combo, requires an event on save, creates an optimizer rule after the first Add, and
        /// makes the instance ignore RuleModified.
        /// </summary>
        private enum ShowModes
        {
            CreateNew,
            CreateNewValidation,
            ShowExisting,
        }

        /// <summary>
        /// FormDataUpdated maps the Add and Update form-data events to Add and Update, and any
        /// other event to Other. FormDataDeleted sends Delete.
        /// </summary>
        private enum RuleModifiedType
        {
            Add,
            Update,
            Delete,
            Other
        }

        /// <summary>
        /// Every instance subscribes in RegisterHandlers and unsubscribes in FormClosed, so one
        /// raise reaches all open editors, including the one raising it.
        /// </summary>
        private delegate void RuleModifiedEvent(string objectKey, string ruleName, RuleModifiedType modifyType);
        private static event RuleModifiedEvent RuleModified;

        private Form form;
        private Matrix matrix;
        private TextEdit txtObjectKey;
        private TextEdit txtRuleName;
        private TextEdit txtRuleDesc;
        private TextEdit txtValidationField;
        private ComboBox cmbValidationEvent;
        private ComboBox cmbQueryTemplate;
        private ExtendedTextEdit txtQuery;
        /// <summary>
        /// The three trigger fields are set only by the validation Show overload. They stay empty
        /// otherwise, and then InsertQueryTemplate inserts an empty trigger reference.
        /// </summary>
        private string triggerFormType = string.Empty;
        private string triggerItemUID = string.Empty;
        private string triggerColUID = string.Empty;
        private EasyFunctionsForm.ShowModes showMode;
        /// <summary>
        /// The form the validation rule was started from. PostFormLoad uses it only to look up the
        /// trigger item and its type.
        /// </summary>
        private Form baseForm;
        /// <summary>
        /// Set at the end of PostFormLoad and never reset here.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// While false, FormClosed refuses to close in Add or Update mode. It is set by button "2",
        /// by the failed-load path of Show(rule), and by the background thread after an Add.
        /// </summary>
        private bool allowClose = false;
        /// <summary>
        /// Read in PostFormLoad, so it must be set before Show is called. EditLinkPressed sets it
        /// to false for nested rule editors.
        /// </summary>
        public bool AllowBrowsing { get; set; }
        public bool IsLoaded { get { return isLoaded; } }

        /// <summary>
        /// The form is created frozen and is not made visible until a Show overload reaches
        /// PostFormLoad.
        /// </summary>
        public EasyFunctionsForm()
        {
            AllowBrowsing = true;
            CreateForm();
        }

        /// <summary>
        /// Opens an empty rule. form.Load runs before the mode is set. The finally block releases
        /// the freeze left by CreateForm even when loading fails.
        /// </summary>
        public void Show(FormModes formMode)
        {
            try
            {
                showMode = ShowModes.CreateNew;
                form.Load();
                form.Mode = formMode;
                PostFormLoad();
            }
            catch (Exception ex)
            {
                // Breaks into an attached debugger, then only logs. The exception never reaches
                // the caller, a pattern every handler below repeats.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// The name is written after Show has finished, so it lands in the field after PostFormLoad
        /// has set focus.
        /// </summary>
        public void Show(FormModes formMode, string ruleName)
        {
            Show(formMode);
            txtRuleName.Value = ruleName;
        }

        /// <summary>
        /// Starts a validation rule for an item (and optionally a column) on baseForm. Only the
        /// trigger data is stored here. PostFormLoad builds the validation field text and the event
        /// choices from it. Unlike Show(formMode), this overload does not call form.Load or set a
        /// mode.
        /// </summary>
        public void Show(Form baseForm, string itemUID, string colUID)
        {
            try
            {
                this.baseForm = baseForm;
                triggerFormType = baseForm.Type;
                triggerItemUID = itemUID;
                triggerColUID = colUID;
                showMode = EasyFunctionsForm.ShowModes.CreateNewValidation;
                PostFormLoad();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Loads an existing rule by switching to Find, putting its ObjectKey into the key field
        /// and pressing button "1" in code. That press runs FormDataLoaded. If the form is still in
        /// Find afterwards, no record was found.
        /// </summary>
        public void Show(EasyFunctionRule rule)
        {
            try
            {
                showMode = EasyFunctionsForm.ShowModes.ShowExisting;
                form.Mode = FormModes.Find;
                txtObjectKey.Visible = true;
                txtObjectKey.Value = rule.ObjectKey;

                Button button = Button.GetFromUID(form, "1");
                button.Click(Item.ClickType.Regular);

                // A failed search leaves the form in Find mode. The form then closes itself before
                // PostFormLoad, so it is never added to openForms, and the failure shows on the
                // status bar.
                if (form.Mode == FormModes.Find)
                {
                    // Set before Close so that FormClosed skips its unsaved-changes check.
                    allowClose = true;
                    form.Close();
                    string message = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Failed to load rule"), rule.RuleName);
                    StatusBar.WriteError(message);
                    return;
                }

                // OK mode is set after PostFormLoad. This replaces the Update mode that
                // FormDataLoaded sets when Save has subscribers.
                PostFormLoad();
                form.Mode = FormModes.OK;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// True while any instance is between PostFormLoad and a close that went ahead.
        /// </summary>
        public static bool OpenFormsExist
        {
            get
            {
                bool openFormsExist = (openForms.Count > 0);
                return openFormsExist;
            }
        }

        // **********************************************************************************
        // Private Functions
        // **********************************************************************************

        private void CreateForm()
        {
            // The XML is translated before the form is created, so captions come out in the user's
            // language. The form ID passed is a fixed prefix followed by
            // UniqueStringGenerator.Next().
            XmlDocument doc = new XmlDocument();
            doc.Load(FormXmlPath);
            LanguageManager.TranslateXml("EVVILIX", doc);
            form = Form.GetFormFromXML(doc.OuterXml, "RENROLOR_CUSTOM_EFRULE" + UniqueStringGenerator.Next());
            // Stays frozen until a Show overload unfreezes it in its finally block.
            form.Freeze(true);

            matrix = Matrix.GetFromUID(form, "M_COND");
            txtObjectKey = TextEdit.GetFromUID(form, "T_OBJKEY");
            txtRuleName = TextEdit.GetFromUID(form, "T_RULENAME");
            txtRuleDesc = TextEdit.GetFromUID(form, "T_RULEDESC");
            txtValidationField = TextEdit.GetFromUID(form, "T_VFIELD");
            cmbValidationEvent = ComboBox.GetFromUID(form, "C_VALEVENT");
            cmbQueryTemplate = ComboBox.GetFromUID(form, "C_QRYTMPL");
            txtQuery = ExtendedTextEdit.GetFromUID(form, "T_QUERY");

            // Starts in Add mode on the query pane. SetRuleValidValues runs here while
            // txtObjectKey is still empty, so every rule whose key differs from the empty string
            // is offered.
            form.Mode = FormModes.Add;
            form.PaneLevel = PaneLevelQuery;
            RegisterHandlers();
            SetRuleValidValues();
            SetQueryTemplateValidValues();

            // The row add and delete menus start disabled because the query pane is shown. The F2
            // click handler enables them and the F1 handler disables them again.
            form.EnableMenu("1292", false);
            form.EnableMenu("1293", false);

            form.Update();
        }

        /// <summary>
        /// Shared tail of the Show overloads, run after the show mode and trigger data are set. It
        /// registers the form as open, prepares the validation controls, shows the form and chooses
        /// the focus.
        /// </summary>
        private void PostFormLoad()
        {
            openForms.Add(form.UniqueID);

            // Disables the six listed menus for this form only. Two of them are the menus that
            // FormModeChanged listens to.
            if (!AllowBrowsing)
            {
                form.EnableMenu("1281", false);
                form.EnableMenu("1282", false);
                form.EnableMenu("1290", false);
                form.EnableMenu("1288", false);
                form.EnableMenu("1289", false);
                form.EnableMenu("1291", false);
            }

            // Only validation mode reveals the validation label, the field and the event combo.
            if (showMode == EasyFunctionsForm.ShowModes.CreateNewValidation)
            {
                Label label;
                label = Label.GetFromUID(form, "L_VFIELD");
                label.Visible = true;

                Item item = null;
                txtValidationField.Visible = true;

                // Builds the trigger as pipe-separated text. Form type "F", item "I1" and column
                // "C2" give "F|I1|C2". Without a column this is "F|I1", and without an item just
                // "F".
                if (!string.IsNullOrEmpty(triggerItemUID))
                {
                    item = Item.GetFromUID(baseForm, triggerItemUID);
                    txtValidationField.Value = string.IsNullOrEmpty(triggerColUID) ?
                        string.Format("{0}|{1}", triggerFormType, triggerItemUID) :
                        string.Format("{0}|{1}|{2}", triggerFormType, triggerItemUID, triggerColUID);
                }
                else
                {
                    txtValidationField.Value = triggerFormType;
                }

                label = Label.GetFromUID(form, "L_VALEVENT");
                label.Visible = true;
                cmbValidationEvent.Visible = true;

                // The keys are numeric strings that CreateOptimizerRule parses into
                // SAPbouiCOM.BoEventTypes. A combo-box trigger gets ComboSelect, and any other
                // trigger gets Validate instead.
                cmbValidationEvent.ValidValues.Add("6", "Click");
                cmbValidationEvent.ValidValues.Add("7", "DoubleClick");
                if (item != null && item.Type == Item.ItemType.ComboBox)
                    cmbValidationEvent.ValidValues.Add("5", "ComboSelect");
                else
                    cmbValidationEvent.ValidValues.Add("10", "Validate");
                cmbValidationEvent.ValidValues.Add("28", "RightClick");
                cmbValidationEvent.ValidValues.Add("-7", "FormDataModify");

                // Preselects an event from the trigger. A button gets Click, a combo box gets
                // ComboSelect, any other item gets Validate, and no item gets "-7"
                // (FormDataModify). For "-7", CreateOptimizerRule leaves item and column blank.
                if (item != null)
                {
                    if (item.Type == Item.ItemType.BUTTON)
                        cmbValidationEvent.Value = "6";
                    else if (item.Type == Item.ItemType.ComboBox)
                        cmbValidationEvent.Value = "5";
                    else
                        cmbValidationEvent.Value = "10";
                }
                else
                    cmbValidationEvent.Value = "-7";
            }

            // Clicking F1 in code runs its handler, which sets the query pane and disables the row
            // menus.
            form.Visible = true;

            Folder folder = Folder.GetFromUID(form, "F1");
            folder.Click(Item.ClickType.Regular);

            // FormDataLoaded disables the name field for a loaded rule, so in that case focus goes
            // to the description instead.
            if (txtRuleName.Enabled)
                txtRuleName.Active = true;
            else
                txtRuleDesc.Active = true;

            isLoaded = true;
        }

        /// <summary>
        /// Add and Update share FormDataValidate as the before-handler and FormDataUpdated as the
        /// after-handler. Delete has its own confirm and refresh pair, and Load only has an
        /// after-handler.
        /// </summary>
        private void RegisterHandlers()
        {
            form.AddHandler_Close(FormModes.All, FormClosed);
            form.AddHandler_FormData(Form.FormDataType.Load, null, FormDataLoaded);
            form.AddHandler_FormData(Form.FormDataType.Add, FormDataValidate, FormDataUpdated);
            form.AddHandler_FormData(Form.FormDataType.Update, FormDataValidate, FormDataUpdated);
            form.AddHandler_FormData(Form.FormDataType.Delete, FormDataDelete, FormDataDeleted);

            // These menu handlers are attached to menu items fetched without this form. That is
            // why each handler first checks form.Selected and why FormClosed detaches them.
            MenuItem mnuI7;
            mnuI7 = MenuItem.GetFromUID("1292");
            mnuI7.AddHandler_Click(RowAddClicked);
            mnuI7 = MenuItem.GetFromUID("1293");
            mnuI7.AddHandler_Click(RowDelClicked);

            mnuI7 = MenuItem.GetFromUID("1281");
            mnuI7.AddHandler_Click(null, FormModeChanged);
            mnuI7 = MenuItem.GetFromUID("1282");
            mnuI7.AddHandler_Click(null, FormModeChanged);

            Button btn1;
            btn1 = Button.GetFromUID(form, "1");
            // Prepares the matrix whenever button "1" is pressed. The handler itself does nothing
            // outside Add and Update mode.
            btn1.AddHandler_ItemPressed(FormModes.All, UpdatePressed);
            btn1 = Button.GetFromUID(form, "B_INSTEMP");
            btn1.AddHandler_ItemPressed(FormModes.All, InsertQueryTemplate);
            btn1 = Button.GetFromUID(form, "B_PARM");
            btn1.AddHandler_ItemPressed(FormModes.All, GetParametersFromQueryClicked);
            btn1 = Button.GetFromUID(form, "B_ADVEDIT");
            btn1.AddHandler_ItemPressed(FormModes.All, AdvancedEditorClicked);
            // Pressing button "2" allows the following close even while the form has unsaved
            // changes.
            btn1 = Button.GetFromUID(form, "2");
            btn1.AddHandler_ItemPressed(FormModes.All,
                new ItemPressedEventHandler(delegate(ItemPressed e)
                {
                    allowClose = true;
                })
            );

            Folder fld1;
            fld1 = Folder.GetFromUID(form, "F1");
            fld1.AddHandler_Click(FormModes.All, null,
                delegate(Click e)
                {
                    form.PaneLevel = PaneLevelQuery;
                    form.EnableMenu("1292", false);
                    form.EnableMenu("1293", false);
                }
            );
            // Shows the conditions pane and enables the row menus. A single row whose Name, Expr
            // and Rule are all empty is removed. GetValue takes index 0 while Rows.Delete takes
            // row 1, for the same row.
            fld1 = Folder.GetFromUID(form, "F2");
            fld1.AddHandler_Click(FormModes.All, null,
                new ClickEventHandler(delegate(Click e)
                {
                    form.PaneLevel = PaneLevelConditions;
                    form.EnableMenu("1292", true);
                    form.EnableMenu("1293", true);

                    if (matrix.Rows.Count == 1)
                    {
                        string name = matrix.GetValue("Name", 0);
                        string expr = matrix.GetValue("Expr", 0);
                        string rule = matrix.GetValue("Rule", 0);
                        if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(expr) && string.IsNullOrEmpty(rule))
                        {
                            try
                            {
                                form.Freeze(true);
                                matrix.Rows.Delete(1);
                            }
                            finally
                            {
                                form.Freeze(false);
                            }
                        }
                    }
                })
            );

            // Pressing the link arrow in the Expr column opens the matching editor through
            // EditLinkPressed. FormClosed removes the RuleModified subscription with an equal
            // delegate, made from the same target and method.
            matrix.Columns["Expr"].AddHandler_LinkPressed(FormModes.All, EditLinkPressed);
            RuleModified += new RuleModifiedEvent(EasyFunctionsForm_RuleModified);
        }

        /// <summary>
        /// Rebuilds the Rule column choices. First the two fixed entries, keyed by the Int16 value
        /// of their ConditionType as a string. Then every rule name except the rule whose ObjectKey
        /// equals the current key, so the rule being edited is not offered.
        /// </summary>
        private void SetRuleValidValues()
        {
            ValidValues validValues = matrix.Columns["Rule"].ValidValues;
            // Removing index 0 until the list is empty clears every existing choice before the
            // rebuild.
            while (validValues.Values.Count > 0)
                validValues.Remove(0);

            matrix.Columns["Rule"].ValidValues.Add((Convert.ToInt16(EasyFunctionCondition.ConditionType.Command)).ToString(), "<command>");
            matrix.Columns["Rule"].ValidValues.Add((Convert.ToInt16(EasyFunctionCondition.ConditionType.CSharp)).ToString(), "<C#>");

            List<EasyFunctionRule> rules = EasyFunctionRule.GetAll();
            foreach (EasyFunctionRule rule in rules)
            {
                if (rule.ObjectKey != txtObjectKey.Value)
                    matrix.Columns["Rule"].ValidValues.Add(rule.RuleName, rule.RuleName);
            }
        }

        /// <summary>
        /// The keys "0" and "1" are the cases matched in InsertQueryTemplate.
        /// </summary>
        private void SetQueryTemplateValidValues()
        {
            cmbQueryTemplate.ValidValues.Add("0", "SELECT ... CASE");
            cmbQueryTemplate.ValidValues.Add("1", "IF ... ELSE");
        }

        /// <summary>
        /// Opens a code editor for the Commands text of matrix row "row", which is 0-based. The
        /// parent name joins rule and condition: "R1" and "C1" give "R1_C1". Command maps to
        /// EASYFUNCTION and CSharp to CS. Any other type keeps EASYFUNCTION.
        /// </summary>
        private void ShowCodeEditor(int row, EasyFunctionCondition.ConditionType type)
        {
            string sourceCode = matrix.GetValue("Commands", row);
            string conditionName = matrix.GetValue("Name", row);
            string parentName = txtRuleName.Value + "_" + conditionName;

            CodeEditor.Language language = CodeEditor.Language.EASYFUNCTION;
            switch (type)
            {
                case EasyFunctionCondition.ConditionType.Command:
                    language = CodeEditor.Language.EASYFUNCTION;
                    break;
                case EasyFunctionCondition.ConditionType.CSharp:
                    language = CodeEditor.Language.CS;
                    break;
            }

            CodeEditor.ShowCodeEditor(language, CodeEditor.ParseType.ALL, parentName, sourceCode,
                (editor) =>
                    {
                        // The save callback writes back to the same row index captured here. The
                        // matrix must therefore keep its row order while the editor is open.
                        editor.Save += (sourcecode) =>
                            {
                                matrix.SetValue("Commands", row, sourcecode);

                                // Moving from OK to Update marks the record as changed. Button "1"
                                // then saves it, and FormClosed refuses to close until it is saved
                                // or cancelled.
                                if (form.Mode == FormModes.OK)
                                    form.Mode = FormModes.Update;
                            };

                        // With rule "R1" and condition "C1" the title is the translated "Edit
                        // Commands" followed by " * R1 (C1)". With no condition name the part in
                        // brackets is left out.
                        string windowText = string.Format("{0} * {1}",
                            LanguageManager.TranslateKey("EVVILIX", "Edit Commands"),
                            txtRuleName.Value
                        );

                        if (!string.IsNullOrEmpty(conditionName))
                            windowText += " (" + conditionName + ")";

                        editor.SetFormTitle(windowText);
                    }
            );
        }

        /// <summary>
        /// Same pattern as ShowCodeEditor, for the query text as SQL. The parent name is the bare
        /// rule name, which is what FormClosed passes to IsCodeEditorOpen.
        /// </summary>
        private void ShowAdvancedEditor()
        {
            CodeEditor.ShowCodeEditor(CodeEditor.Language.SQL, CodeEditor.ParseType.ALL, txtRuleName.Value, txtQuery.Value,
                (editor) =>
                {
                    editor.Save += (sourcecode) =>
                    {
                        txtQuery.Value = sourcecode;

                        if (form.Mode == FormModes.OK)
                            form.Mode = FormModes.Update;
                    };

                    string windowText = string.Format("{0} * {1}",
                            LanguageManager.TranslateKey("EVVILIX", "Edit SQL"),
                            txtRuleName.Value
                    );

                    editor.SetFormTitle(windowText);
                }
            );
        }

        private void AddRow()
        {
            // The table bound to the first column is taken to be the data source behind the whole
            // matrix.
            string tableName = matrix.Columns[0].DataBind.TableName;

            // Edits made in the matrix are flushed first, so reloading from the data source does
            // not lose them.
            matrix.FlushToDataSource();

            // A data source of size 1 behind an empty matrix holds an empty record. The insert at
            // 0 puts the new record first, it is filled as index 0, and after the reload the
            // trailing empty row is deleted. Otherwise, with 3 rows, index 3 is filled and LineId
            // becomes "4".
            bool deleteRow = (form.SystemDataSources[tableName].Size == 1 && matrix.Rows.Count == 0);
            form.SystemDataSources[tableName].InsertRecord(matrix.Rows.Count);
            int newRowIndex = (deleteRow) ? 0 : form.SystemDataSources[tableName].Size - 1;
            form.SystemDataSources[tableName].SetValue("LineId", newRowIndex, (newRowIndex + 1).ToString());

            // set defaults
            form.SystemDataSources[tableName].SetValue("U_StopB1Action", newRowIndex, "N");
            form.SystemDataSources[tableName].SetValue("U_ActiveForm", newRowIndex, "Y");

            matrix.LoadFromDataSource();
            if (deleteRow)
                matrix.Rows.Delete(matrix.Rows.Count);

            form.Update();
        }

        /// <summary>
        /// GetNextSelected gives a 1-based row, and anything not above 0 counts as no selection. In
        /// Add mode the matrix row is deleted directly. Otherwise the matrix is flushed into a
        /// cleared data source, record row-1 is removed, the matrix is reloaded and the form is set
        /// to Update.
        /// </summary>
        private void DeleteRow()
        {
            int row = matrix.SelectedRows.GetNextSelected();
            if (row > 0)
            {
                string tableName = matrix.Columns[0].DataBind.TableName;
                if (form.Mode == FormModes.Add)
                    matrix.Rows.Delete(row);
                else if (!string.IsNullOrEmpty(tableName))
                {
                    form.SystemDataSources[tableName].Clear();
                    matrix.FlushToDataSource();
                    form.SystemDataSources[tableName].RemoveRecord(row - 1);
                    matrix.Rows.Clear();
                    matrix.LoadFromDataSource();
                    form.Mode = FormModes.Update;
                }

                // Renumbers LineId as 1..n using 0-based indexes. Deleting the middle row of three
                // leaves LineIds "1" and "2".
                for (int currentRow = 0; currentRow < matrix.Rows.Count; currentRow++)
                    matrix.SetValue("LineId", currentRow, (currentRow + 1).ToString());
            }
            else
            {
                StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please select a row!"));
            }
        }

        /// <summary>
        /// Saves a utility record that fires this rule on the trigger before the event, in all form
        /// modes, marked active and created by the current user. The event type is parsed from the
        /// combo key, which FormDataValidate requires to be non-empty in validation mode.
        /// OptimizerForm is then reloaded with every stored utility.
        /// </summary>
        private void CreateOptimizerRule()
        {
            new UtilityDTO
            {
                BeforeEvent = true,
                Column = (cmbValidationEvent.Value != "-7") ? triggerColUID : string.Empty,
                Creator = B1Connector.GetB1Connector().UserId.ToString(),
                EasyFunctionRule = txtRuleName.Value,
                EventType = (SAPbouiCOM.BoEventTypes)Int32.Parse(cmbValidationEvent.Value),
                Expression = CustomizeCodeGenerator.CreateOptimizerCode(CustomizeCodeGenerator.RuleType.EasyFunction, txtRuleName.Value),
                ExpressionType = Logic.FieldOptimizer.ExpressionType.EASYFUNCTION,
                FormMode = FormModes.All,
                FormType = triggerFormType,
                IsActive = true,
                ItemUID = (cmbValidationEvent.Value != "-7") ? triggerItemUID : string.Empty,
                RuleName = txtRuleName.Value
            }.Save();

            OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
        }

        /// <summary>
        /// Only logs. The user gets no message from this path.
        /// </summary>
        private void HandleException(Exception ex)
        {
            ModuleUtils.Log(ex);
        }

        /// <summary>
        /// Three steps run in order. Unsaved Add or Update state blocks the close unless allowClose
        /// is set. An open code editor for the rule name asks for confirmation, defaulting to "No".
        /// Only a close that passes both steps detaches the menu and form handlers and leaves
        /// openForms. A refused close keeps every handler working.
        /// </summary>
        private void FormClosed(FormClose e)
        {
            try
            {
                if (!allowClose)
                {
                    if (e.Form.Mode == FormModes.Add || e.Form.Mode == FormModes.Update)
                    {
                        e.ExecuteSAPAction = false;
                        StatusBar.WriteError(LanguageManager.T("EVVILIX", "Please save the configuration first or press Cancel"));
                        return;
                    }
                }

                if (CodeEditor.IsCodeEditorOpen(txtRuleName.Value))
                {
                    string message = LanguageManager.TranslateKey("EVVILIX", "There are still code editor windows open...");

                    MessageBox.Buttons answer = MessageBox.Show(message,
                        YES,
                        NO,
                        MessageBox.Buttons.Button2
                    );

                    // Any answer but Button1 ("Yes") keeps the form open.
                    if (answer != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }

                MenuItem mnuI7;
                mnuI7 = MenuItem.GetFromUID("1292");
                mnuI7.RemoveHandler(RowAddClicked);
                mnuI7 = MenuItem.GetFromUID("1293");
                mnuI7.RemoveHandler(RowDelClicked);
                mnuI7 = MenuItem.GetFromUID("1281");
                mnuI7.RemoveHandler(FormModeChanged);
                mnuI7 = MenuItem.GetFromUID("1282");
                mnuI7.RemoveHandler(FormModeChanged);

                form.RemoveAllHandlers();
                RuleModified -= new RuleModifiedEvent(EasyFunctionsForm_RuleModified);
                openForms.Remove(form.UniqueID);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Before saving in Add or Update mode, every row whose Rule points to another rule has its
        /// Commands cleared. Command text is kept only for the command and C# types.
        /// </summary>
        private void UpdatePressed(ItemPressed e)
        {
            if (e.Form.Mode != FormModes.Add && e.Form.Mode != FormModes.Update)
                return;

            try
            {
                form.Freeze(true);

                if (e.Form.Mode == FormModes.Add || e.Form.Mode == FormModes.Update)
                {
                    for (int row = 0; row < matrix.Rows.Count; row++)
                    {
                        string rule = matrix.GetValue("Rule", row);
                        EasyFunctionCondition.ConditionType type = EasyFunctionCondition.GetConditionType(rule);
                        if (type == EasyFunctionCondition.ConditionType.Rule)
                        {
                            // blank out old code if we have deleted a rule row
                            matrix.SetValue("Commands", row, null);
                        }
                    }
                }

                // if add mode has been invoked and there are no rows, add an empty row to assist the saving process
                if (e.Form.Mode == FormModes.Add && matrix.Rows.Count == 0)
                    AddRow();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Adds one condition row for each parameter that ParameterParser finds in the trimmed
        /// query and that no existing row already uses. Names are compared exactly after trimming.
        /// With parameters A and B and an existing row A, one row named B is added.
        /// </summary>
        private void GetParametersFromQueryClicked(ItemPressed e)
        {
            try
            {
                form.Freeze(true);
                List<string> parameters = ParameterParser.GetParametersFromQuery(txtQuery.Value.Trim());

                if (parameters.Count > 0)
                {
                    List<string> conditionNames = new List<string>();
                    for (int row = 0; row < matrix.Rows.Count; row++)
                    {
                        string name = matrix.GetValue("Name", row).Trim();
                        if (!conditionNames.Contains(name))
                            conditionNames.Add(name);
                    }

                    foreach (string param in parameters)
                    {
                        if (!conditionNames.Contains(param))
                        {
                            AddRow();
                            // AddRow always appends, so the new row is the last one, at 0-based
                            // index Rows.Count - 1.
                            matrix.SetValue("Name", matrix.Rows.Count - 1, param);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void AdvancedEditorClicked(ItemPressed e)
        {
            try
            {
                ShowAdvancedEditor();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Runs after a record is loaded. The name field is locked, and the Rule choices are
        /// rebuilt now that txtObjectKey holds the loaded key, so the loaded rule is left out.
        /// </summary>
        private void FormDataLoaded(FormData e)
        {
            try
            {
                form.Freeze(true);
                txtRuleName.Enabled = false;
                SetRuleValidValues();

                if (Save != null)
                    form.Mode = FormModes.Update;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Asks before deleting, with "No" as the default button. When other rules link to this one
        /// the message warns about them. Any answer but "Yes" cancels the delete.
        /// </summary>
        private void FormDataDelete(FormData e)
        {
            try
            {
                string objectKey = txtObjectKey.Value;
                if (EasyFunctionRule.LinkedRulesExist(objectKey))
                {
                    string message = string.Format("{0}\n{1}",
                        LanguageManager.TranslateKey("EVVILIX", "There are Optimizer and/or EasyFunction rules linked to this rule."),
                        LanguageManager.TranslateKey("EVVILIX", "Are you sure you want to delete this rule?"));

                    MessageBox.Buttons answer = MessageBox.Show(message,
                        YES,
                        NO,
                        MessageBox.Buttons.Button2
                    );

                    if (answer != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }
                else
                {
                    string message = LanguageManager.TranslateKey("EVVILIX", "Are you sure you want to delete this rule?");

                    MessageBox.Buttons answer = MessageBox.Show(message,
                        YES,
                        NO,
                        MessageBox.Buttons.Button2
                    );

                    if (answer != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Runs after a delete. It refreshes the rule cache and raises Delete for every open
        /// editor. Editors with a different key clear the deleted name from their Rule column and
        /// choices. The name field is enabled again for a new entry.
        /// </summary>
        private void FormDataDeleted(FormData e)
        {
            try
            {
                EasyFunctionRule.RefreshRules();
                string objectKey = txtObjectKey.Value;
                string ruleName = txtRuleName.Value;

                if (RuleModified != null)
                    RuleModified(objectKey, ruleName, RuleModifiedType.Delete);

                txtRuleName.Enabled = true;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Before Add or Update, the name, description and query are trimmed and checked in order.
        /// The first failure cancels the action, shows a message and returns. After these checks,
        /// in Add mode, a name that already exists is rejected and a new object key is assigned.
        /// </summary>
        private void FormDataValidate(FormData e)
        {
            try
            {
                if (form.Mode == FormModes.Add || form.Mode == FormModes.Update)
                {
                    form.Freeze(true);
                    txtRuleName.Value = txtRuleName.Value.Trim();
                    txtRuleDesc.Value = txtRuleDesc.Value.Trim();
                    txtQuery.Value = txtQuery.Value.Trim();

                    string ruleName = txtRuleName.Value;
                    string ruleDesc = txtRuleDesc.Value;
                    string query = txtQuery.Value;

                    if (form.Mode == FormModes.Add)
                    {
                        // The name must start with a letter, followed only by word characters.
                        // "Rule_1" passes, while "1Rule" and "my rule" fail.
                        Regex regex = new Regex(@"^[a-zA-Z][\d\w]*$", RegexOptions.IgnoreCase);
                        if (!regex.IsMatch(ruleName))
                        {
                            e.ExecuteSAPAction = false;

                            string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must start with a letter and must contain only letters, numbers and underscores.");
                            MessageBox.Show(message, OK);
                            return;
                        }

                        // The length is checked after the pattern, so 51 characters are rejected
                        // and 50 are accepted.
                        if (ruleName.Length > 50)
                        {
                            e.ExecuteSAPAction = false;

                            string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must be < 50 characters.");
                            MessageBox.Show(message, OK);
                            return;
                        }
                    }

                    if (ruleDesc.Length > 254)
                    {
                        e.ExecuteSAPAction = false;

                        string message = LanguageManager.TranslateKey("EVVILIX", "Description must be < 254 characters.");
                        MessageBox.Show(message, OK);
                        return;
                    }

                    if (query.Length > 2000)
                    {
                        e.ExecuteSAPAction = false;

                        string message = LanguageManager.TranslateKey("EVVILIX", "Query must be < 2000 characters.");
                        MessageBox.Show(message, OK);
                        return;
                    }

                    if (showMode == EasyFunctionsForm.ShowModes.CreateNewValidation && string.IsNullOrEmpty(cmbValidationEvent.Value))
                    {
                        e.ExecuteSAPAction = false;

                        string message = LanguageManager.TranslateKey("EVVILIX", "Please select an event.");
                        MessageBox.Show(message, OK);
                        return;
                    }

                    // Condition names are unique regardless of case, so "Cond1" and "cond1" clash.
                    // Two rows with blank names also clash because both trim to "". Each trimmed
                    // name is written back to its row.
                    List<string> conditionNames = new List<string>();
                    for (int row = 0; row < matrix.Rows.Count; row++)
                    {
                        string name = matrix.GetValue("Name", row).Trim();
                        if (name.Length > 50)
                        {
                            e.ExecuteSAPAction = false;

                            string message = LanguageManager.TranslateKey("EVVILIX", "Condition Name must be < 50 characters.");
                            MessageBox.Show(message, OK);
                            return;
                        }

                        if (!conditionNames.Contains(name.ToLower()))
                            conditionNames.Add(name.ToLower());
                        else
                        {
                            e.ExecuteSAPAction = false;

                            string message = LanguageManager.TranslateKey("EVVILIX", "Condition Name must be unique.");
                            MessageBox.Show(message, OK);
                            return;
                        }

                        matrix.SetValue("Name", row, name.ToString());
                    }
                }

                if (form.Mode == FormModes.Add)
                {
                    string ruleName = txtRuleName.Value;
                    if (EasyFunctionRule.RuleExists(ruleName))
                    {
                        e.ExecuteSAPAction = false;

                        string message = LanguageManager.TranslateKey("EVVILIX", "Rule Name must be unique.");
                        MessageBox.Show(message, "OK");
                        return;
                    }
                }

                // Reached only after every check has passed, so a new object key is assigned only
                // to an Add that goes ahead.
                if (e.Form.Mode == FormModes.Add)
                {
                    txtObjectKey.Value = EasyFunctionRule.GetNextAvailableObjectKey();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// After a successful Add or Update it refreshes the rule cache, notifies every editor,
        /// raises Save, and in validation mode stores the optimizer rule after an Add. Every Add,
        /// whatever the show mode, also starts the closing thread.
        /// </summary>
        private void FormDataUpdated(FormData e)
        {
            ThreadStart addOKThread = null;
            try
            {
                EasyFunctionRule.RefreshRules();
                string objectKey = txtObjectKey.Value;
                string ruleName = txtRuleName.Value;

                if (RuleModified != null)
                {
                    RuleModifiedType modifyType = RuleModifiedType.Other;
                    switch (e.FormDataEventType)
                    {
                        case Form.FormDataType.Add:
                            modifyType = RuleModifiedType.Add;
                            break;
                        case Form.FormDataType.Update:
                            modifyType = RuleModifiedType.Update;
                            break;
                    }
                    if (RuleModified != null)
                        RuleModified(objectKey, ruleName, modifyType);
                }

                if (Save != null)
                    Save(ruleName);

                if (e.FormDataEventType == Form.FormDataType.Add && showMode == EasyFunctionsForm.ShowModes.CreateNewValidation)
                {
                    CreateOptimizerRule();
                }

                if (e.FormDataEventType == Form.FormDataType.Add)
                {
                    if (addOKThread == null)
                    {
                        // The background thread polls every 100 ms until the rule name field reads
                        // empty. It then writes the success message, allows the close and closes
                        // the form. Because it is a background thread, it does not keep the
                        // process alive.
                        addOKThread = new ThreadStart(() =>
                        {
                            try
                            {
                                while (txtRuleName.Value != string.Empty)
                                {
                                    Thread.Sleep(100);
                                }
                                StatusBar.WriteSucess(LanguageManager.TranslateKey("EVVILIX", "Validation rule successfully created"));
                                allowClose = true;
                                form.Close();
                            }
                            catch (Exception threadEx)
                            {
                                HandleException(threadEx);
                            }
                        });
                    }

                    ThreadStart addOKThreadStart = addOKThread;
                    var addOKThreadR = new Thread(addOKThreadStart);
                    addOKThreadR.IsBackground = true;
                    addOKThreadR.Start();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Works only when this form is the selected one and not in Find mode, because the menu
        /// handler is shared by every editor.
        /// </summary>
        private void RowAddClicked(MenuClick e)
        {
            if (!form.Selected || form.Mode == FormModes.Find)
                return;

            try
            {
                form.Freeze(true);
                AddRow();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void RowDelClicked(MenuClick e)
        {
            if (!form.Selected || form.Mode == FormModes.Find)
                return;

            try
            {
                // The default action of the delete menu is cancelled and replaced by DeleteRow,
                // which also renumbers LineId.
                e.ExecuteSAPAction = false;
                form.Freeze(true);
                DeleteRow();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// An after-handler on the two mode menus. In Add or Find mode the name field is enabled,
        /// so a name can be typed or searched. Add mode also rebuilds the Rule choices.
        /// </summary>
        private void FormModeChanged(MenuClick e)
        {
            if (!form.Selected)
                return;

            try
            {
                if (form.Mode == FormModes.Add || form.Mode == FormModes.Find)
                {
                    form.Freeze(true);
                    txtRuleName.Enabled = true;
                }

                if (form.Mode == FormModes.Add)
                    SetRuleValidValues();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// e.Row is 1-based and matrix values are read at e.Row - 1. A Rule entry opens another
        /// editor on that rule with browsing disabled. Command and C# entries open the code editor.
        /// Any other type does nothing.
        /// </summary>
        private void EditLinkPressed(LinkPressed e)
        {
            try
            {
                e.ExecuteSAPAction = false;

                string rule = matrix.GetValue("Rule", e.Row - 1);
                EasyFunctionCondition.ConditionType type = EasyFunctionCondition.GetConditionType(rule);

                switch (type)
                {
                    case EasyFunctionCondition.ConditionType.Rule:
                        EasyFunctionsForm ruleForm = new EasyFunctionsForm();
                        ruleForm.AllowBrowsing = false;
                        EasyFunctionRule efRule = EasyFunctionRule.GetByName(rule);
                        ruleForm.Show(efRule);
                        break;
                    case EasyFunctionCondition.ConditionType.Command:
                        ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.Command);
                        break;
                    case EasyFunctionCondition.ConditionType.CSharp:
                        ShowCodeEditor(e.Row - 1, EasyFunctionCondition.ConditionType.CSharp);
                        break;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        private void InsertQueryTemplate(ItemPressed e)
        {
            string template = string.Empty;
            string trigger = string.Empty;

            if (!string.IsNullOrEmpty(triggerItemUID))
            {
                trigger = string.Format("$[${0}.{1}.0]", triggerItemUID, string.IsNullOrEmpty(triggerColUID) ? "0" : triggerColUID);
            }

            switch (cmbQueryTemplate.Value)
            {
                case "0":
                    template = string.Format("SELECT CASE WHEN '{0}' = '' THEN '@@Condition1' ELSE '@@Condition2' END", trigger);
                    break;
                case "1":
                    template = string.Format("IF '{0}' = '' SELECT '@@Condition1' ELSE SELECT '@@Condition2'", trigger);
                    break;
            }

            if (!string.IsNullOrEmpty(template))
            {
                txtQuery.Value += template;
            }
        }

        /// <summary>
        /// Validation editors ignore this event, and so do editors whose key matches the changed
        /// rule. Add appends the new name to the Rule choices. Delete blanks rows that use the name
        /// and removes it from the choices. Update and Other change nothing.
        /// </summary>
        private void EasyFunctionsForm_RuleModified(string modifiedObjectKey, string ruleName, RuleModifiedType ruleModifiedType)
        {
            if (showMode == EasyFunctionsForm.ShowModes.CreateNewValidation)
                return;

            try
            {
                string objectKey = txtObjectKey.Value;
                if (modifiedObjectKey != objectKey)
                {
                    if (ruleModifiedType == RuleModifiedType.Add || ruleModifiedType == RuleModifiedType.Delete)
                    {
                        form.Freeze(true);
                        ValidValues validValues = matrix.Columns["Rule"].ValidValues;
                        if (ruleModifiedType == RuleModifiedType.Add)
                            matrix.Columns["Rule"].ValidValues.Add(ruleName, ruleName);
                        else if (ruleModifiedType == RuleModifiedType.Delete)
                        {
                            // clear deleted rule from matrix
                            for (int row = 0; row < matrix.Rows.Count; row++)
                            {
                                string rule = matrix.GetValue("Rule", row);
                                if (rule == ruleName)
                                    matrix.SetValue("Rule", row, string.Empty);
                            }

                            for (int i = 0; i < validValues.Values.Count; i++)
                            {
                                if (validValues.Values[i].Value == ruleName)
                                    validValues.Remove(i);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }
    }
}
