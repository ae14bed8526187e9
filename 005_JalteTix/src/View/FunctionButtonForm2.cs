/*
 * Drives a form for creating, finding, editing and deleting function button rules, built from an
 * XML layout in the constructor and bound to framework form-data events. Loading a rule copies a
 * stored FunctionButtonDTO into the fields; Add and Update pass validation, then SaveDTO writes
 * the fields back and refreshes the user rules. The Editor button opens an easy-function,
 * row-function or code editor by rule type, and each editor's save callback writes into the
 * expression field and moves an OK form to Update so the change is saved on the next OK. The
 * permission string lives only in a field until a save writes it. Closing asks about open code
 * editors and removes the global menu handlers this instance registered.
 */
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling;
using ItemEvents = SwissAddonFramework.UI.EventHandling.ItemEvents;
using MenuEvents = SwissAddonFramework.UI.EventHandling.MenuEvents;
using JalteTix.Logic;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FunctionButton;
using JalteTix.Logic.RowFunction;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;

namespace JalteTix.View
{
    /// <summary>
    /// The Function button form
    /// </summary>
    class FunctionButtonForm2 : ICustomizeForm
    {
        /// <summary>
        /// Key namespace passed to every LanguageManager translation call in this class, so all
        /// texts here resolve under the same key set.
        /// </summary>
        private const string Name = "EVVILIX";
        /// <summary>
        /// Default permission string given to new rules and restored by ResetForm and after a
        /// delete; a loaded rule's stored value replaces it.
        /// </summary>
        private const string FullPermission = "111111111111111";

        /// <summary>
        /// The framework form built once in the constructor; every control field below is looked up
        /// from it and all handlers are registered on it.
        /// </summary>
        private Form form;
        private TextEdit txtObjectKey;
        private TextEdit txtRuleCode;
        private ExtendedTextEdit txtExpression;
        private TextEdit txtEasyFunctionRule;
        private TextEdit txtRuleName;
        private TextEdit txtDescription;
        private CheckBox chkActive;
        private ComboBox cmbRuleType;
        private TextEdit txtFormType;
        private TextEdit txtPosition;
        private TextEdit txtPicturePath;
        private CheckBox chkNoButton;
        private CheckBox chkDisplayOnSide;
        private CheckBox chkStatusBarError;
        private CheckBox chkMessageBoxError;
        private Button btnEditor;
        private Label lblRuleName;
        private Label lblDescription;
        private Label lblRuleType;
        private Label lblFormType;
        private Label lblPosition;
        private LinkedButton lnkAuth;
        private Label lblAuthorization;
        private Button btnOK;

        /// <summary>
        /// Optional form type preset; Show() copies it into the form-type field after loading when
        /// it is not null or empty.
        /// </summary>
        public string FormType { get; set; }
		/// <summary>
		/// XML layout read by CreateForm, found under the shared XML folder constant.
		/// </summary>
		private readonly string FormXmlPath = Constants.XMLPATH + "FunctionButtonForm2.xml";
		/// <summary>
		/// Button captions are translated once per instance when the field initialisers run, before
		/// the constructor body.
		/// </summary>
		private readonly string OK = LanguageManager.TranslateKey(Name, "OK");
		private readonly string CANCEL = LanguageManager.TranslateKey(Name, "Cancel");
		private readonly string YES = LanguageManager.TranslateKey(Name, "Yes");
		private readonly string NO = LanguageManager.TranslateKey(Name, "No");
		/// <summary>
		/// Permission held in memory for the current rule until SaveDTO copies it into the DTO;
		/// PermissionUpdate and PopulateFormFromDTO replace it.
		/// </summary>
		private string permission = FullPermission;
		
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionButtonForm2"/> class.
        /// </summary>
        public FunctionButtonForm2()
        {
            // Handler registration and the initial Add mode all happen here, so the form exists
            // before Show is called but stays frozen and invisible until then.
            CreateForm();
        }

        /// <summary>
        /// Sets the state of the form.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void SetFormMode(ModeComponent.FormModes mode)
        {
            try
            {
                // Freezing around the mode change stops redraws while the framework updates the
                // controls; the finally always unfreezes, even if setting the mode throws.
                form.Freeze(true);
                form.Mode = mode;

            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            // Opening is refused while any visible form of the exact type "RENROLOR_CUSTOM_FB"
            // exists. Hidden forms of that type do not block it.
            if (this.IsOldFunctionButtonFormOpen())
            {
                MessageBox.Show("Please close the existing FunctionButton form first.", "OK");
                return;
            }

            try
            {
                // Load and show first, then freeze for the field changes; the finally unfreezes
                // whether or not an exception was caught.
                form.Load();
                form.Visible = true;
                form.Freeze(true);
                this.PostFormLoad();

                if (!string.IsNullOrEmpty(this.FormType))
                {
                    // Applied after PostFormLoad so a caller-supplied form type is kept; ResetForm
                    // clears it again when the user moves to Add or Find.
                    this.txtFormType.Value = this.FormType;
                }

                txtRuleName.Active = true;
            }
            catch (Exception ex)
            {
                // Breaks only when a debugger is attached; in normal runs the exception is just
                // logged by HandleException and the form stays open.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Shows this instance for the specified rule.
        /// </summary>
        /// <param name="link">The rule link.</param>
        public void Show(FunctionButtonUDOLink link)
        {
            // Same guard as the parameterless Show, so a rule cannot be opened while a visible
            // form of the older type exists.
            if (this.IsOldFunctionButtonFormOpen())
            {
                MessageBox.Show("Please close the existing FunctionButton form first.", "OK");
                return;
            }

            try
            {
                // A form that is already visible is reused as is, so PostFormLoad does not reset
                // its position field a second time.
                if (!this.form.Visible)
                {
                    form.Load();
                    form.Visible = true;
                    form.Freeze(true);
                    this.PostFormLoad();
                }

                this.form.Freeze(true);
                // Find mode, the object key and a click on the button with UID "1" run the
                // framework's search; a match raises FormDataLoaded, whose finally switches the
                // form to OK.
                this.form.Mode = ModeComponent.FormModes.Find;
                this.txtObjectKey.Visible = true;
                this.txtObjectKey.Value = link.ObjectKey;
                Button.GetFromUID(this.form, "1").Click(Item.ClickType.Regular);

                // Still being in Find mode means the search loaded nothing, so the form is closed
                // and the rule name from the link is reported on the status bar.
                if (this.form.Mode == ModeComponent.FormModes.Find)
                {
                    this.form.Close();
                    string msg = string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey(Name, "Failed to load rule"), link.RuleName);
                    SwissAddonFramework.Messaging.StatusBar.WriteError(msg);
                    return;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Creates the form.
        /// </summary>
        private void CreateForm()
        {
            var xml = new XmlDocument();
            xml.Load(this.FormXmlPath);
            LanguageManager.TranslateXml(Name, xml);
            // A unique suffix is appended to the form UID so each instance gets its own form and
            // more than one can be open at once.
            this.form = Form.GetFormFromXML(xml.OuterXml, "RENROLOR_CUSTOM_FB2" + SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            // Stays frozen through the control lookups and setup; Show unfreezes it.
            this.form.Freeze(true);

            // Each lookup binds a field to a control of the XML layout by its UID; the handlers
            // below work only through these fields.
            this.txtObjectKey = TextEdit.GetFromUID(this.form, "T_CODE");
            this.txtRuleCode = TextEdit.GetFromUID(this.form, "T_RCODE");
            this.txtExpression = ExtendedTextEdit.GetFromUID(this.form, "T_EXPR");
            this.txtEasyFunctionRule = TextEdit.GetFromUID(this.form, "T_EFRULE");
            this.txtRuleName = TextEdit.GetFromUID(this.form, "T_RULENAME");
            this.txtDescription = TextEdit.GetFromUID(this.form, "T_DESCR");
            this.chkActive = CheckBox.GetFromUID(this.form, "C_ACTIVE");
            this.cmbRuleType = ComboBox.GetFromUID(this.form, "C_RULETYPE");
            this.txtFormType = TextEdit.GetFromUID(this.form, "T_FORMTYPE");
            this.txtPosition = TextEdit.GetFromUID(this.form, "T_POS");
            this.txtPicturePath = TextEdit.GetFromUID(this.form, "T_PICPATH");
            this.chkNoButton = CheckBox.GetFromUID(this.form, "C_NOBUTTON");
            this.chkDisplayOnSide = CheckBox.GetFromUID(this.form, "C_SIDEBAR");
            this.chkStatusBarError = CheckBox.GetFromUID(this.form, "C_ERRSBAR");
            this.chkMessageBoxError = CheckBox.GetFromUID(this.form, "C_ERRMBOX");
            this.btnEditor = Button.GetFromUID(this.form, "B_EDITOR");

            this.lblRuleName = Label.GetFromUID(this.form, "L_RULENAME");
            this.lblDescription =Label.GetFromUID(this.form, "L_DESCR");
            this.lblRuleType = Label.GetFromUID(this.form, "L_RULETYPE");
            this.lblFormType = Label.GetFromUID(this.form, "L_FORMTYPE");
            this.lblPosition = Label.GetFromUID(this.form, "L_POS");
            this.lblAuthorization = Label.GetFromUID(this.form, "L_AUTH");
            // The button with UID "1" is both the OK button handled here and the button Show(link)
            // clicks to run a search.
            this.btnOK = Button.GetFromUID(this.form, "1");

            // The authorization link button is created in code rather than taken from the XML,
            // then positioned, configured and added to the form.
            this.lnkAuth = LinkedButton.CreateNew("B_AUTH");
            this.lnkAuth.SetPosition(6, 285);
            this.lnkAuth.ObjectType = "13";
            this.lnkAuth.LinkTo = "1";
            this.form.AddItem(this.lnkAuth);

            // Handlers and combo values are set up before the first Add mode, so the initial state
            // already has them.
            RegisterHandlers();
            SetValidValues();
            this.form.Mode = ModeComponent.FormModes.Add;
        }

        /// <summary>
        /// Are there any old function button forms open?
        /// </summary>
        /// <returns>True if there are any forms open</returns>
        private bool IsOldFunctionButtonFormOpen()
        {
            // Scans all forms the framework returns on every call.
            return Form.GetAllForms().Exists(formToCompare => { return formToCompare.Type == "RENROLOR_CUSTOM_FB" && formToCompare.Visible; });
        }

        private void PostFormLoad()
        {
            // New forms start with position "0", the same default ResetForm restores.
            txtPosition.Value = "0";
            txtRuleName.Active = true;
        }

        /// <summary>
        /// Registers the handlers.
        /// </summary>
        private void RegisterHandlers()
        {
            // Close is handled in every mode, so open code editors are checked and the menu
            // handlers removed however the form is closed.
            this.form.AddHandler_Close(ModeComponent.FormModes.All, new ItemEvents.FormCloseEventHandler(this.FormClosed));
            // For each form-data type the first handler runs before the action and may cancel it
            // through ExecuteSAPAction, the second after it; Load has only an after handler.
            this.form.AddHandler_FormData(Form.FormDataType.Load, null, new ItemEvents.FormDataEventHandler(this.FormDataLoaded));
            // Add and Update share one validator, which also saves the rule itself before the
            // framework's action continues.
            this.form.AddHandler_FormData(Form.FormDataType.Add, new ItemEvents.FormDataEventHandler(this.FormDataValidate), new ItemEvents.FormDataEventHandler(this.FormDataUpdated));
            this.form.AddHandler_FormData(Form.FormDataType.Update, new ItemEvents.FormDataEventHandler(this.FormDataValidate), new ItemEvents.FormDataEventHandler(this.FormDataUpdated));
            this.form.AddHandler_FormData(Form.FormDataType.Delete, new ItemEvents.FormDataEventHandler(this.FormDataDelete), new ItemEvents.FormDataEventHandler(this.FormDataDeleted));

            // These menu handlers are global rather than tied to this form, which is why
            // FormModeChanged checks whether the form is selected and FormClosed removes them
            // again.
            MenuItem.GetFromUID("1281").AddHandler_Click(null, new MenuEvents.MenuEventHandler(this.FormModeChanged));
            MenuItem.GetFromUID("1282").AddHandler_Click(null, new MenuEvents.MenuEventHandler(this.FormModeChanged));

            this.chkActive.AddHandler_ItemPressed(ModeComponent.FormModes.All, new ItemEvents.ItemPressedEventHandler(this.chkActive_PressedBefore));
            this.btnEditor.AddHandler_ItemPressed(ModeComponent.FormModes.All, new ItemEvents.ItemPressedEventHandler(this.EditorPressed));
            // Registered only for Add mode, so OK is disabled only while a new rule is being
            // added.
            this.btnOK.AddHandler_ItemPressed(ModeComponent.FormModes.Add, new ItemEvents.ItemPressedEventHandler(this.OKPressed));
            // The switch button is looked up here only to attach its handler; it has no field.
            Button.GetFromUID(this.form, "B_SWITCH").AddHandler_ItemPressed(ModeComponent.FormModes.All, new ItemEvents.ItemPressedEventHandler(this.SwitchPressed));

            this.lnkAuth.AddHandler_ItemPressed(ModeComponent.FormModes.All, new ItemEvents.ItemPressedEventHandler(this.AuthorizationPressed));
			
			// Attaches the shared choose-from-list handling to the form-type field.
			FormTypeCFLManager.Instance.RegisterCFL(this.txtFormType);
        }

        /// <summary>
        /// Sets the valid values for combo boxes.
        /// </summary>
        private void SetValidValues()
        {
            // An empty first entry lets the combo be blank, which validation then flags as a
            // missing mandatory value.
            this.cmbRuleType.ValidValues.Add(string.Empty, string.Empty);
            // Names and values come from the same enum and are read in matching order, so index i
            // pairs a member's name with its value.
            string[] names = Enum.GetNames(typeof(FunctionType));
            int[] values = (int[])Enum.GetValues(typeof(FunctionType));

            for (int i = 0; i < names.Length; i++)
            {
                // Each entry stores the numeric value as text and shows the member name, e.g. a
                // member with value 3 is stored as "3"; PopulateFormFromDTO writes and SaveDTO
                // parses the same form. Members with value 0 are left out.
                if (values[i] != 0) this.cmbRuleType.ValidValues.Add(values[i].ToString(), names[i]);
            }
        }

        /// <summary>
        /// Generates an ID for the code editor
        /// </summary>
        /// <returns></returns>
        private string GetCodeEditorRuleId()
        {
            // For rule code "5" the ID is "Run_FB_RENROLOR_CUS_5" (the handler's key). FormClosed uses the same ID to
            // find an editor that is still open for this rule.
            return "Run_FB_RENROLOR_CUS_" + this.txtRuleCode.Value;
        }

        /// <summary>
        /// Shows the easy function.
        /// </summary>
        private void ShowEasyFunction()
        {
            // A new editor form each time; the Save callback below captures this instance, so the
            // result lands in this form's fields.
            EasyFunctionsForm easyForm = new EasyFunctionsForm();

            easyForm.Save += new EasyFunctionsForm.EasyFunctionsEditorSaveEvent((string ruleName) =>
            {
                this.txtEasyFunctionRule.Value = ruleName;
                // The expression receives code generated to call the named easy-function rule, not
                // the rule's content; the editor only supplies the rule name.
                this.txtExpression.Value = CustomizeCodeGenerator.CreateFunctionButtonCode(CustomizeCodeGenerator.RuleType.EasyFunction, ruleName);
                // Moving OK to Update makes the framework treat the next OK as a save; in Add or
                // Update mode the mode stays as it is.
                if (form.Mode == ModeComponent.FormModes.OK)
                {
                    form.Mode = ModeComponent.FormModes.Update;
                }
            });

            string easyFunctionRuleName = this.txtEasyFunctionRule.Value; // Make sure we don't have an empty string, or rule doesn't exist

            // An existing rule with that name is opened for editing; otherwise the editor opens in
            // Add mode with a name derived from the rule name.
            if (!string.IsNullOrEmpty(easyFunctionRuleName) && EasyFunctionRule.RuleExists(easyFunctionRuleName))
            {
                easyForm.Show(EasyFunctionRule.GetByName(easyFunctionRuleName));
            }
            else
            {
                easyForm.Show(ModeComponent.FormModes.Add, this.GenerateSuggestedRuleName());
            }
        }

        /// <summary>
        /// Shows the row function.
        /// </summary>
        private void ShowRowFunction()
        {
            // Same flow as ShowEasyFunction, but with row-function rules and row-function code
            // generation.
            RowFunctionsForm easyForm = new RowFunctionsForm();

            easyForm.Save += new RowFunctionsForm.EasyFunctionsEditorSaveEvent((string ruleName) =>
            {
                this.txtEasyFunctionRule.Value = ruleName;
                this.txtExpression.Value = CustomizeCodeGenerator.CreateFunctionButtonCode(CustomizeCodeGenerator.RuleType.RowFunction, ruleName);
                if (form.Mode == ModeComponent.FormModes.OK)
                {
                    form.Mode = ModeComponent.FormModes.Update;
                }
            });

            string easyFunctionRuleName = this.txtEasyFunctionRule.Value; // Make sure we don't have an empty string, or rule doesn't exist

            // Existence is checked among row-function rules, so a name not found there makes the
            // editor propose a new rule instead.
            if (!string.IsNullOrEmpty(easyFunctionRuleName) && RowFunctionRule.RuleExists(easyFunctionRuleName))
            {
                easyForm.Show(RowFunctionRule.GetByName(easyFunctionRuleName));
            }
            else
            {
                easyForm.Show(ModeComponent.FormModes.Add, this.GenerateSuggestedRuleName());
            }
        }

        /// <summary>
        /// Generates a suggested rule name based upon the rule name text
        /// </summary>
        /// <returns></returns>
        private string GenerateSuggestedRuleName()
        {
            // Keeps ASCII letters, digits and underscores from the rule name and drops everything
            // else, e.g. "Copy Order #2" becomes "CopyOrder2".
            StringBuilder sbRuleName = new StringBuilder();

            for (int i = 0; i < this.txtRuleName.Value.Length; i++)
            {
                if ((this.txtRuleName.Value[i] >= 'a' && this.txtRuleName.Value[i] <= 'z')
                    || (this.txtRuleName.Value[i] >= 'A' && this.txtRuleName.Value[i] <= 'Z')
                    || (this.txtRuleName.Value[i] >= '0' && this.txtRuleName.Value[i] <= '9')
                    || (this.txtRuleName.Value[i] == '_' && sbRuleName.Length < 50))
                {
                    sbRuleName.Append(this.txtRuleName.Value[i]);
                }
            }

            return sbRuleName.ToString();
        }

        /// <summary>
        /// Shows the code editor.
        /// </summary>
        private void ShowCodeEditor(FunctionType functionType)
        {
            // Switch language and parse type according to the selection.
            CodeEditor.Language language = CodeEditor.Language.CS;
            // These defaults are overwritten by every case that does not throw.
            CodeEditor.ParseType parseType = CodeEditor.ParseType.ALL;
            switch (functionType)
            {
                case FunctionType.CSCODE:
                    language = CodeEditor.Language.CS;
                    parseType = CodeEditor.ParseType.METHOD;
                    // Only an empty expression is seeded with the C# skeleton, so existing code is
                    // never replaced when the editor is reopened.
                    if (string.IsNullOrEmpty(this.txtExpression.Value))
                    {
                        this.txtExpression.Value = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.FunctionButton, RuleSkeleton.Language.CS);
                    }

                    break;
                case FunctionType.VBCODE:
                    language = CodeEditor.Language.VBNET;
                    parseType = CodeEditor.ParseType.METHOD;

                    if (string.IsNullOrEmpty(this.txtExpression.Value))
                    {
                        this.txtExpression.Value = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.FunctionButton, RuleSkeleton.Language.VB);
                    }

                    break;
                // Shell scripts get no skeleton and are parsed as a whole rather than as a method.
                case FunctionType.SHELL:
                    language = CodeEditor.Language.SHELL;
                    parseType = CodeEditor.ParseType.ALL;
                    break;
                // Easy and row functions are routed elsewhere by EditorPressed, so this is reached
                // for a rule type with no code editor; EditorPressed catches and logs the
                // exception.
                default:
                    throw new Exception(string.Format("Invalid FunctionType: {0}", functionType.ToString()));
            }

            // The editor ID ties the window to this rule code so FormClosed can find it; the
            // current expression is passed in as the starting text.
            CodeEditor.ShowCodeEditor(language, parseType, GetCodeEditorRuleId(), this.txtExpression.Value, 
                new CodeEditor.ShowCodeEditorParameterEvent((CodeEditor editor) =>
                {
                    editor.Save += new CodeEditor.CodeEditorSaveEvent((string sourcecode) =>
                    {
                        // An unchanged save writes nothing and leaves the mode alone, so saving
                        // without edits does not mark the rule as changed.
                        if (this.txtExpression.Value != sourcecode)
                        {
                            this.txtExpression.Value = sourcecode;
                            if (form.Mode == ModeComponent.FormModes.OK)
                            {
                                form.Mode = ModeComponent.FormModes.Update;
                            }
                        }
                    });
                    // The trimmed rule name is appended to the editor title to show which rule is
                    // being edited.
                    editor.AppendFormTitle(this.txtRuleName.Value.Trim());
                }));
        }

        /// <summary>
        /// Resets the form to its original state with empty values.
        /// </summary>
        private void ResetForm()
        {
            // Clears every data field back to the values of a new rule, including position "0" and
            // full permission, but not label colours; callers also call ResetLabels.
            this.txtRuleName.Active = true;
            this.txtObjectKey.Value = null;
            this.txtRuleCode.Value = null;
            this.txtExpression.Value = null;
            this.txtEasyFunctionRule.Value = null;
            this.txtRuleName.Value = null;
            this.txtDescription.Value = null;
            this.chkActive.Checked = false;
            this.cmbRuleType.Value = null;
            this.txtFormType.Value = null;
            this.txtPosition.Value = "0";
            this.txtPicturePath.Value = null;
            this.chkNoButton.Checked = false;
            this.chkDisplayOnSide.Checked = false;
            this.chkStatusBarError.Checked = false;
            this.chkMessageBoxError.Checked = false;
            this.txtRuleName.Active = true;
			this.permission = FullPermission; 
        }

        /// <summary>
        /// Resets all the labels to "normal"
        /// </summary>
        private void ResetLabels()
        {
            // Every static item is treated as a Label, which turns labels coloured red by
            // validation back to black.
            foreach (Item item in this.form.Items.Values)
            {
                if (item.Type == Item.ItemType.STATIC)
                {
                    ((Label)item).ForegroundColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// Sets the focus to a specific form item.
        /// </summary>
        /// <param name="item">The form item</param>
        private void SetFocus(Item item)
        {
            // Only edit texts and combo boxes take focus here; any other item type leaves focus
            // unchanged.
            this.form.Freeze(true);
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    ((TextEdit)item).Active = true;
                    break;
                case Item.ItemType.ComboBox:
                    ((ComboBox)item).Active = true;
                    break;
                default:
                    break;
            }
            this.form.Freeze(false);
        }

        /// <summary>
        /// Populates the form fields using a function button object
        /// </summary>
        /// <param name="dto">The function button object</param>
        private void PopulateFormFromDTO(FunctionButtonDTO dto)
        {
            // Copies each stored field into its control; the rule type goes in as its integer text
            // so it matches the combo values set by SetValidValues.
            this.txtRuleCode.Value = dto.Code;
            this.txtExpression.Value = dto.Function;
            this.txtRuleName.Value = dto.FunctionName;
            this.txtDescription.Value = dto.Description;
            this.chkActive.Checked = dto.IsActive;
            this.cmbRuleType.Value = ((int)dto.Type).ToString();
            this.txtFormType.Value = dto.FormType;
            this.txtPosition.Value = dto.Position.ToString();
            this.txtPicturePath.Value = dto.PicturePath;
            this.chkNoButton.Checked = dto.DisplNoButton;
            this.chkDisplayOnSide.Checked = dto.DisplayOnSide;
            this.chkStatusBarError.Checked = dto.ErrorStatus;
            this.chkMessageBoxError.Checked = dto.ErrorBox;
            this.txtEasyFunctionRule.Value = dto.EasyFunctionRule;
            // The stored permission replaces the full default, so the permission form and the
            // next save keep the rule's own value.
            this.permission = dto.Permission;

            if (form.Selected)
            {
                // If the form is selected, give focus to the Rule Name field.
                //
                this.txtRuleName.Active = true;
            }

            // Unfreezes the form itself, so a caller's freeze ends here as well as in its own
            // finally.
            this.form.Freeze(false);
        }

        /// <summary>
        /// Saves the function button object to SAP.
        /// </summary>
        /// <param name="dto">The dto object</param>
        /// <returns>The code of the object</returns>
        private string SaveDTO(FunctionButtonDTO dto)
        {
            // Null means a new rule: a fresh DTO is created and stamped with the current user as
            // creator, while an update keeps the loaded record's creator.
            if (dto == null)
            {
                dto = new FunctionButtonDTO();
                dto.Creator = B1Connector.GetB1Connector().UserId.ToString();
            }

            dto.Function = this.txtExpression.Value;
            dto.FunctionName = this.txtRuleName.Value;
            dto.Description = this.txtDescription.Value;
            dto.IsActive = this.chkActive.Checked;
            // An empty rule type leaves the DTO's type unchanged; validation requires a rule type
            // before this is reached.
            if (!string.IsNullOrEmpty(this.cmbRuleType.Value))
            {
                dto.Type = (FunctionType)int.Parse(this.cmbRuleType.Value);
            }

            dto.FormType = this.txtFormType.Value;
            // An empty position saves as 0; otherwise int.Parse relies on FormDataValidate having
            // checked the text with TryParse.
            dto.Position = string.IsNullOrEmpty(this.txtPosition.Value) ? 0 : int.Parse(this.txtPosition.Value);
            dto.PicturePath = this.txtPicturePath.Value;
            dto.DisplNoButton = this.chkNoButton.Checked;
            dto.DisplayOnSide = this.chkDisplayOnSide.Checked;
            dto.ErrorStatus = this.chkStatusBarError.Checked;
            dto.ErrorBox = this.chkMessageBoxError.Checked;
            dto.Permission = this.permission;
            dto.EasyFunctionRule = this.txtEasyFunctionRule.Value;
            dto.SaveDontCreateLink();

            // The full list of function buttons is reloaded after every save and passed to
            // RefreshUserRules, so the user rule set reflects the change.
            FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());

            // For a new rule FormDataValidate writes this code into the rule code field, which
            // FormDataUpdated then uses to find the rule's link.
            return dto.Code;
        }

        /// <summary>
        /// Deletes the dto.
        /// </summary>
        /// <param name="dto">The dto.</param>
        private void DeleteDTO(FunctionButtonDTO dto)
        {
            // A delete flags the record and saves it with the same call used for updates, then
            // refreshes the rule list like SaveDTO.
            dto.Deleted = true;
            dto.SaveDontCreateLink();

            FunctionButtonForm.RefreshUserRules(FunctionButtonDTO.GetFunctionButtons());
        }

        /// <summary>
        /// Performs form validation
        /// </summary>
        /// <param name="items">Items to validate</param>
        /// <returns>Validation messages. If validation passes, its an empty list.</returns>
        private List<string> ValidateFormData(ValidationItem[] items)
        {
            // Collects one message per failing item; an empty list means every item passed.
            List<string> msgs = new List<string>();

            foreach (ValidationItem item in items)
            {
                // Item types other than edit text and combo box validate as empty.
                string value = string.Empty;

                switch (item.Item.Type)
                {
                    case Item.ItemType.EditText:
                        value = ((TextEdit)item.Item).Value;
                        break;
                    case Item.ItemType.ComboBox:
                        value = ((ComboBox)item.Item).Value;
                        break;
                    default:
                        break;
                }

                // The checks are tried in order and only the first failing one applies to an item.
                // Each failure colours the label red and moves focus, so after several failures
                // focus rests on the last failing item.
                if (string.IsNullOrEmpty(value) && item.Mandatory)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);
                    msgs.Add(string.Format("{0} {1}", LanguageManager.TranslateKey(Name, "Please enter a value for"), item.Label.Value));
                }
                else if (!string.IsNullOrEmpty(value) && item.MustBeEmpty)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);
                    msgs.Add(string.Format("{0} {1}", item.Label.Value, LanguageManager.TranslateKey(Name, "must be empty")));
                }
                else if (value.Length > item.MaxLength)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);
                    msgs.Add(string.Format("{0} {1} < {2} {3}", item.Label.Value, LanguageManager.TranslateKey(Name, "must be"), item.MaxLength.ToString(), LanguageManager.TranslateKey(Name, "characters")));
                }
            }

            return msgs;
        }

        /// <summary>
        /// Handles an exception
        /// </summary>
        /// <param name="ex">The exception</param>
        private void HandleException(Exception ex)
        {
            // Logs only; no message is shown to the user, so callers that catch exceptions leave
            // the form as it is.
            ModuleUtils.Log(ex);
            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
        }

        #region Button event handlers

        /// <summary>
        /// Called when the OK button is pressed.
        /// </summary>
        /// <param name="e"></param>
        private void OKPressed(ItemEvents.ItemPressed e)
        {
            // Disabled only in Add mode, blocking a second press while the new rule is saved;
            // FormDataValidate re-enables it in its finally.
            if (this.form.Mode == ModeComponent.FormModes.Add)
            {
                this.btnOK.Enabled = false;
            }
        }

        #endregion

        #region Items event handlers

        /// <summary>
        /// Called when a check box item is being pressed.
        /// </summary>
        /// <param name="e"></param>
        private void chkActive_PressedBefore(ItemEvents.ItemPressed e)
        {
            // Events flagged as inner are ignored, so only the user's own press triggers the
            // dependency check.
            if (e.InnerEvent == true)
            {
                return;
            }

            // The dependency check runs only in Update mode; in other modes the check box toggles
            // without it.
            if (e.Form.Mode == ModeComponent.FormModes.Update)
            {
                // If its in Edit mode...

                try
                {
                    bool active = !this.chkActive.Checked; // Before the press the box shows the old state, so it is being set to the opposite.

                    if (active == true)
                    {
                        // If its being activated, then see if we need to check a dependency
                        string objectKey = this.txtRuleCode.Value;
                        // Reads the stored rule's dependency by its code; single quotes in the
                        // code are doubled before it goes into the SQL literal, and ISNULL turns a
                        // missing dependency into an empty string.
                        string query = QueryUtils.FormatQuery(string.Format("SELECT ISNULL([U_Dependency],'') FROM [@COR_CUSTOM_FUNCB] WHERE [Code] = '{0}'", (objectKey ?? string.Empty).Replace("'", "''")));
                        object result = SwissAddonFramework.Utils.SQL.ExecuteScalar(query);
                        // No row gives null, which is treated like no dependency.
                        string dependency = (result != null) ? (string)result : string.Empty;

                        // Activation is refused only when a dependency is named and no loaded
                        // module has that key.
                        if (!string.IsNullOrEmpty(dependency) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(dependency))
                        {
                            string message = string.Format("Rule cannot be activated because a dependent module has not been loaded: {0}", dependency);
                            SwissAddonFramework.Messaging.StatusBar.WriteError(message);
                            this.chkActive.Checked = false; // Force it back up

                            // Cancel normal (base) processing
                            e.ExecuteSAPAction = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Called when the editor button is pressed.
        /// </summary>
        /// <param name="e"></param>
        private void EditorPressed(ItemEvents.ItemPressed e)
        {
            try
            {
                // Without a selected rule type no editor opens and only a status-bar error is
                // shown.
                if (!string.IsNullOrEmpty(this.cmbRuleType.Value))
                {
                    // The combo value is the enum's integer text, parsed back into a FunctionType
                    // to choose the editor.
                    FunctionType functionType = (FunctionType)int.Parse(this.cmbRuleType.Value);
                    switch (functionType)
                    {
                        case FunctionType.EASYFUNCTION:
                            this.ShowEasyFunction();
                            break;
                        case FunctionType.ROWFUNCTION:
                            this.ShowRowFunction();
                            break;
                        default:
                            this.ShowCodeEditor(functionType);
                            break;
                    }
                }
                else
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteError(LanguageManager.TranslateKey(Name, "Please select Rule Type."));
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                // Unfreezes the form whether or not an editor was opened.
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Called when the authorisation button is pressed.
        /// </summary>
        /// <param name="e"></param>
        private void AuthorizationPressed(ItemEvents.ItemPressed e)
        {
            try
            {
                // In Find mode there is no rule to set permissions for, so nothing opens.
                if (this.form.Mode != ModeComponent.FormModes.Find)
                {
                    // Passes the current in-memory permission with the rule code and name; a
                    // changed value comes back through PermissionUpdate.
                    PermissionForm.GetForm(this, this.txtRuleCode.Value, this.permission, this.txtRuleName.Value);
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                // Always cancels the framework's default action, so pressing the linked button
                // only opens the permission form.
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Called when the form mode is changed
        /// </summary>
        /// <param name="e"></param>
        private void FormModeChanged(MenuEvents.MenuClick e)
        {
            // The menu handlers fire for any form, so this one acts only while its own form is the
            // selected one.
            if (!this.form.Selected)
            {
                return;
            }

            try
            {
                // The mode has already changed when this runs, so moving to Add or Find clears the
                // previous rule's values and validation colours.
                if (this.form.Mode == ModeComponent.FormModes.Add || this.form.Mode == ModeComponent.FormModes.Find)
                {
                    this.form.Freeze(true);
                    this.ResetForm();
                    this.ResetLabels();
                    this.txtRuleName.Active = true;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        private void SwitchPressed(ItemEvents.ItemPressed e)
        {
            // In OK and Find modes there is nothing unsaved, so the switch goes ahead without
            // asking.
            if (e.Form.Mode != ModeComponent.FormModes.OK && e.Form.Mode != ModeComponent.FormModes.Find)
            {
                // Button2, No, is the default, so losing changes needs an explicit Yes.
                var result = MessageBox.Show(LanguageManager.T(Name, "You will lose your changes if you switch forms. Continue?"), LanguageManager.T(Name, "Yes"), LanguageManager.T(Name, "No"), MessageBox.Buttons.Button2);
                if (result != MessageBox.Buttons.Button1)
                {
                    e.ExecuteSAPAction = false; // Cancel loading of other form and the anyway slow close of this one.
                    return;
                }
            }
            
            // Closes this form first, then activates the menu entry that opens the other function
            // button form.
            e.Form.Close();
            MenuItem.GetFromUID("COR_CUS_FB").Activate();
        }

        #endregion

        #region Form event handlers

        /// <summary>
        /// Called when the form is being closed
        /// </summary>
        /// <param name="e"></param>
        private void FormClosed(ItemEvents.FormClose e)
        {
            try
            {
                // Uses the same rule-based ID as ShowCodeEditor, so only editors opened for the
                // current rule code count.
                if (CodeEditor.IsCodeEditorOpen(this.GetCodeEditorRuleId()))
                {
                    string msg = LanguageManager.TranslateKey(Name, "There are still code editor windows open...");
                    MessageBox.Buttons answer = MessageBox.Show(msg, YES, NO, MessageBox.Buttons.Button2);

                    // Only an explicit Yes goes on with the close; any other answer cancels it.
                    if (answer != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false; // This cancels close.
                        return;
                    }
                }

                // Destroy the handlers
                MenuItem.GetFromUID("1281").RemoveHandler(this.FormModeChanged);
                // Removing the handlers from the shared menu items keeps a closed form from
                // reacting to later menu clicks; RemoveAllHandlers then drops this form's own
                // handlers.
                MenuItem.GetFromUID("1282").RemoveHandler(this.FormModeChanged);
                form.RemoveAllHandlers();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the form data is loaded
        /// </summary>
        /// <param name="e"></param>
        private void FormDataLoaded(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);
                if (string.IsNullOrEmpty(this.txtRuleCode.Value)) // If code is empty or null, the rule doesn't exist.
                {
                    // The form still ends in OK mode through the finally, even when no rule was
                    // loaded.
                    MessageBox.Show("Invalid rule!", "OK");
                    return;
                }

                // The rule is read again from its stored record by code, so the fields show the
                // stored values, including the permission.
                FunctionButtonDTO dto = new FunctionButtonDTO(this.txtRuleCode.Value);
                dto.Load();

                this.PopulateFormFromDTO(dto);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);

            }
            finally
            {
                // Set in the finally so every load ends in OK mode; Show(link) relies on the mode
                // leaving Find to detect a successful load.
                form.Mode = ModeComponent.FormModes.OK;
                form.Freeze(false);
                // Resets the link target of the authorization button after each load.
                this.lnkAuth.LinkTo = "1";
            }
        }

        /// <summary>
        /// Called when form data is about to be deleted
        /// </summary>
        /// <param name="e"></param>
        private void FormDataDelete(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);

                //Confirmation
                string msg = LanguageManager.TranslateKey(Name, "Are you sure you want to delete this rule?");
                // No is the default button; any answer other than Yes cancels the delete through
                // ExecuteSAPAction.
                var result = MessageBox.Show(msg, YES, NO, MessageBox.Buttons.Button2);

                if (result == MessageBox.Buttons.Button1)
                {
                    // The stored record is loaded by rule code and passed to DeleteDTO, which
                    // flags and saves it.
                    FunctionButtonDTO dto = new FunctionButtonDTO(this.txtRuleCode.Value);
                    dto.Load();
                    this.DeleteDTO(dto);
                }
                else
                {
                    e.ExecuteSAPAction = false;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Called after form data has been deleted
        /// </summary>
        /// <param name="e"></param>
        private void FormDataDeleted(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);
                // After a delete the form is emptied like a new rule, labels are reset, and links
                // whose rules no longer exist are removed.
                this.ResetForm();
                this.ResetLabels();
                this.txtRuleName.Active = true;
				this.permission = FunctionButtonForm2.FullPermission; 
                this.permission = FunctionButtonForm2.FullPermission; 
                FunctionButtonUDOLink.RemoveStaleLinks();
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Called when form data is about to be added or updated and needs to be validated
        /// </summary>
        /// <param name="e"></param>
        private void FormDataValidate(ItemEvents.FormData e)
        {
            try
            {
                // Only Add and Update are validated and saved; other modes pass straight through.
                if (form.Mode == ModeComponent.FormModes.Add || form.Mode == ModeComponent.FormModes.Update)
                {
                    form.Freeze(true);
                    // Clears red labels from an earlier attempt; the inputs are then trimmed
                    // before validation, so a value of only spaces counts as empty and the trimmed
                    // values are what SaveDTO stores.
                    this.ResetLabels();

                    // Clean up the inputs
                    this.txtRuleName.Value = this.txtRuleName.Value.Trim();
                    this.txtDescription.Value = this.txtDescription.Value.Trim();
                    this.txtFormType.Value = this.txtFormType.Value.Trim();
                    this.txtPosition.Value = this.txtPosition.Value.Trim();
                    this.txtPicturePath.Value = this.txtPicturePath.Value.Trim();

                    // Validate the inputs
                    List<string> validationMsgs = this.ValidateFormData(new ValidationItem[]
                    { 
                            new ValidationItem(this.txtRuleName, this.lblRuleName, true, false, 254),
                            new ValidationItem(this.txtDescription, this.lblDescription, true, false, 254),
                            new ValidationItem(this.cmbRuleType, this.lblRuleType, true, false, 254),
                            new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                            new ValidationItem(this.txtPosition, this.lblPosition, true, false, 254)
                    });

                    // Check for additional validation conditions
                    if (this.txtRuleName.Value.Contains("*"))
                    {
                        // Checked in addition to the per-item rules above, where all five fields
                        // are mandatory with at most 254 characters; a rule name containing * is
                        // also rejected.
                        validationMsgs.Add(SwissAddonFramework.Language.LanguageManager.TranslateKey(Name, "* is not allowed in rule names."));
                        this.lblRuleName.ForegroundColor = System.Drawing.Color.Red;
                        this.SetFocus(this.txtRuleName);
                    }

                    int positionInt = 0;
                    // Example: " 12 " was trimmed to "12" and passes, while "1a" fails here and
                    // adds a message, so only a parseable position reaches SaveDTO's int.Parse.
                    if (!string.IsNullOrEmpty(this.txtPosition.Value) && !int.TryParse(this.txtPosition.Value, out positionInt))
                    {
                        validationMsgs.Add(SwissAddonFramework.Language.LanguageManager.TranslateKey(Name, "Position must be an integer value."));
                        this.lblPosition.ForegroundColor = System.Drawing.Color.Red;
                        this.SetFocus(this.txtPosition);
                    }

                    // All messages are shown together in one box and the save is cancelled;
                    // nothing has been written at this point.
                    if (validationMsgs.Count > 0)
                    {
                        StringBuilder errorMessage = new StringBuilder();

                        foreach (var msg in validationMsgs)
                        {
                            errorMessage.AppendLine(msg);
                        }

                        MessageBox.Show(errorMessage.ToString(), this.OK);
                        e.ExecuteSAPAction = false;
                        return;
                    }

                    // Saving happens here in the before handler: a new rule first gets the next
                    // free object key, then SaveDTO(null) creates it and its code goes into the
                    // rule code field.
                    if (e.Form.Mode == ModeComponent.FormModes.Add)
                    {
                        this.txtObjectKey.Value = FunctionButtonUDOLink.GetNextAvailableObjectKey();
                        this.txtRuleCode.Value = this.SaveDTO(null);
                    }
                    else if (this.form.Mode == ModeComponent.FormModes.Update)
                    {
                        // An update reloads the stored record by rule code and overwrites it with
                        // the form values.
                        FunctionButtonDTO dto = new FunctionButtonDTO(this.txtRuleCode.Value);
                        dto.Load();

                        this.SaveDTO(dto);
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
            finally
            {
                // Re-enables the OK button that OKPressed disabled, after success, failed
                // validation or an error alike.
                this.btnOK.Enabled = true;
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Called after the form data has been validated and saved
        /// </summary>
        /// <param name="e"></param>
        private void FormDataUpdated(ItemEvents.FormData e)
        {
            try
            {
                form.Freeze(true);

                // Only Add needs follow-up; after an Update the form is left as it is.
                if (e.FormDataEventType == Form.FormDataType.Add)
                {
                    this.btnOK.Enabled = false;
                    // The link for the new rule is looked up now by the rule code that
                    // FormDataValidate set.
                    var link = FunctionButtonUDOLink.GetByRuleCode(this.txtRuleCode.Value);

                    System.Threading.ThreadStart work = new System.Threading.ThreadStart(() =>
                    {
                        // The background thread polls every 100 ms until the object key field
                        // becomes empty, then re-enables OK, reopens the new rule through
                        // Show(link) and sets OK mode.
                        while (!string.IsNullOrEmpty(this.txtObjectKey.Value))
                        {
                            System.Threading.Thread.Sleep(100);
                        }

                        this.btnOK.Enabled = true;
                        Show(link);
                        form.Mode = ModeComponent.FormModes.OK;
                    });

                    System.Threading.Thread thread = new System.Threading.Thread(work);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                HandleException(ex);
                // On an error no thread was started, so the OK button is re-enabled here instead.
                this.btnOK.Enabled = true;
            }
            finally
            {
                // Focus goes back to the rule name field whether or not the follow-up started.
                this.txtRuleName.Active = true;
                form.Freeze(false);
            }
        }
        #endregion

        #region Helper classes

        /// <summary>
        /// Simple class to contain the data of a validation item.
        /// </summary>
        private class ValidationItem
        {
            /// <summary>
            /// Gets or sets the form item to validate.
            /// </summary>
            /// <value>The item.</value>
            public Item Item { get; set; }

            /// <summary>
            /// Gets or sets the label of the form item to validate.
            /// </summary>
            /// <value>The label.</value>
            public Label Label { get; set; }

            /// <summary>
            /// Gets or sets the item description.
            /// </summary>
            /// <value>The item description.</value>
            public string ItemDescription { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="ValidationItem"/> is mandatory.
            /// </summary>
            /// <value><c>true</c> if mandatory; otherwise, <c>false</c>.</value>
            public bool Mandatory { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether [must be empty].
            /// </summary>
            /// <value><c>true</c> if [must be empty]; otherwise, <c>false</c>.</value>
            public bool MustBeEmpty { get; set; }

            /// <summary>
            /// Gets or sets the length of the max.
            /// </summary>
            /// <value>The length of the max.</value>
            public int MaxLength { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ValidationItem"/> class.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <param name="label">The label.</param>
            /// <param name="mandatory">if set to <c>true</c> [mandatory].</param>
            /// <param name="mustBeEmpty">if set to <c>true</c> [must be empty].</param>
            /// <param name="maxLength">Length of the max.</param>
            public ValidationItem(Item item, Label label, bool mandatory, bool mustBeEmpty, int maxLength)
            {
                // An item cannot be both mandatory and required to be empty; that combination
                // throws at construction.
                if (mandatory)
                {
                    if (mustBeEmpty)
                    {
                        throw new ArgumentException("Both mandatory and mustBeEmpty cannot be true");
                    }
                }

                this.Item = item;
                this.Label = label;
                this.Mandatory = mandatory;
                this.MustBeEmpty = mustBeEmpty;
                this.MaxLength = maxLength;
            }
        }
        #endregion

		#region Properties
		/// <summary>
		/// These four properties read the form's current position and size on every call rather
		/// than caching them.
		/// </summary>
		public int Left
		{
			get { return form.Left; }
		}
		
		public int Width
		{
			get { return form.Width; }
		}
		
		public int Height
		{
			get { return form.Height; }
		}
		
		public int Top
		{
			get { return form.Top; }
		}
		#endregion
		#region Logic
		/// <summary>
        /// Update of permission
        /// </summary>
        public void PermissionUpdate(string dtoCode, string value)
        {
            try
            {
                // Set the value to the local variable
                this.permission = value;
                // The permission string is only held in memory until SaveDTO writes it. Switching
                // an OK form to UPDATE makes the next OK save it. ADD stays ADD.
                if (this.form.Mode == ModeComponent.FormModes.OK)
                {
                    this.form.Mode = ModeComponent.FormModes.Update;
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                HandleException(ex);
            }
        }
		#endregion
    }
}
