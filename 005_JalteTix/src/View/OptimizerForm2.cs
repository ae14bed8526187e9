/*
 * Drives an SAP Business One form, built from a translated XML layout, for creating, finding,
 * editing and deleting optimizer rules stored as UtilityDTO records. The constructor builds the
 * form and wires its handlers, and one of the Show overloads then loads it, optionally locking the
 * rule type or finding an existing rule through an OptimizerUDOLink. Form data events carry the
 * main work: a load reads the rule by its code into the controls, add and update validate the
 * controls and write them back through SaveDTO, and delete marks the stored record deleted. Combo
 * selections enable or clear the dependent fields. The editor button opens a code, regex,
 * EasyFunction or RowFunction editor whose Save callback writes the expression back and moves an
 * OK form into update mode. The ignoreRuleTypeChange, fixedRuleType and permission fields carry
 * state from one handler to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using JalteTix.Data;
using JalteTix.Logic;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.FieldOptimizer;
using JalteTix.Logic.RowFunction;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using static SwissAddonFramework.UI.Components.ModeComponent;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;
using SwissAddonFramework;
using Action = JalteTix.Logic.FieldOptimizer.Action;
using UtilityDTO = JalteTix.Logic.UtilityDTO;

namespace JalteTix.View
{
    /// <summary>
    /// Each instance owns exactly one form, created in the constructor with its own unique UID, so
    /// every window needs a new instance.
    /// </summary>
    internal class OptimizerForm2 : ICustomizeForm
    {
        #region Member Variables

        /// <summary>
        /// Layout XML that CreateForm loads and translates before the form is built from it.
        /// </summary>
        private readonly string FormXmlPath = Constants.XMLPATH + "OptimizerForm2.xml";
        /// <summary>
        /// Button captions are translated once per instance and reused by the message boxes below.
        /// </summary>
        private readonly string OK = LanguageManager.TranslateKey("EVVILIX", "OK");
        private readonly string CANCEL = LanguageManager.TranslateKey("EVVILIX", "Cancel");
        private readonly string YES = LanguageManager.TranslateKey("EVVILIX", "Yes");
        private readonly string NO = LanguageManager.TranslateKey("EVVILIX", "No");
        /// <summary>
        /// Default permission string for new and reset rules; ResetForm and FormDataDeleted restore
        /// it.
        /// </summary>
        private const string FullPermission = "111111111111111";
        /// <summary>
        /// Permission of the rule on screen: copied from the DTO on load, replaced by
        /// PermissionUpdate, handed to PermissionForm and written back by SaveDTO.
        /// </summary>
        private string permission = FullPermission;
        /// <summary>
        /// While true, cmbRuleType_SelectedBefore returns at once. PopulateFormFromDTO holds it
        /// true during its writes, FormDataValidate and FormDataDelete also set it, and the finally
        /// blocks of PopulateFormFromDTO and FormDataDeleted clear it.
        /// </summary>
        private bool ignoreRuleTypeChange;

        /// <summary>
        /// Set by Show(ExpressionType); while true, ResetForm keeps the rule type combo's value.
        /// Cleared when the user switches to add or find mode and after a new rule has been added.
        /// </summary>
        private bool fixedRuleType;

        /// <summary>
        /// The form built by CreateForm; every control field below is fetched from it by UID.
        /// </summary>
        private Form form;
        private TextEdit txtObjectKey;
        private TextEdit txtRuleCode;
        private ExtendedTextEdit txtExpression;
        private TextEdit txtEasyFunctionRule;
        private TextEdit txtRuleName;
        private CheckBox chkActive;
        private ComboBox cmbRuleType;
        private ComboBox cmbEventType;
        private ComboBox cmbAction;
        private CheckBox chkBeforeEvent;
        private CheckBox chkInnerEvent;
        private TextEdit txtFormType;
        private TextEdit txtItemUID;
        private TextEdit txtColumnUID;
        private ComboBox cmbFormMode;
        private TextEdit txtTargetFormType;
        private TextEdit txtTargetItemUID;
        private TextEdit txtTargetColumnUID;
        private CheckBox chkWarningStatusBar;
        private CheckBox chkWarningMessageBox;
        private TextEdit txtWarningText;
        private CheckBox chkRefresh;
        private CheckBox chkErrorStatusBar;
        private CheckBox chkErrorMessageBox;
        /// <summary>
        /// Authorization link button, created in code rather than read from the XML; pressing it
        /// runs AuthorizationPressed.
        /// </summary>
        private LinkedButton lnkAuth;
        private Button btnEditor;
        /// <summary>
        /// The form's button with UID 1; Show(OptimizerUDOLink) clicks the same UID to run a find.
        /// </summary>
        private Button btnUpdate;
        /// <summary>
        /// Labels are coloured red by ValidateFormData when their control fails a check, and
        /// ResetLabels turns them black again.
        /// </summary>
        private Label lblRuleName;
        private Label lblRuleType;
        private Label lblEventType;
        private Label lblAction;
        private Label lblFormType;
        private Label lblItemUID;
        private Label lblColumnUID;
        private Label lblFormMode;
        private Label lblTargetFormType;
        private Label lblTargetItemUID;
        private Label lblTargetColumnUID;
        private Label lblWarningText;
        private Label lblAuthorization;

        #endregion

        #region Constructors

        /// <summary>
        /// Only builds the form and registers handlers; nothing appears until a Show overload loads
        /// it.
        /// </summary>
        public OptimizerForm2()
        {
            this.CreateForm();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The mode is changed while the form is frozen so the controls are not repainted step by
        /// step, and the finally unfreezes it even if setting the mode throws.
        /// </summary>
        public void SetFormMode(FormModes mode)
        {
            try
            {
                this.form.Freeze(true);
                this.form.Mode = mode;
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Order matters: the form is loaded and made visible, PostFormLoad clears and refreshes
        /// it, and only then is FormType copied in, since the reset would otherwise blank it.
        /// Exceptions are logged through HandleException and not rethrown.
        /// </summary>
        public void Show()
        {
            // While the other optimizer form is visible this one is not loaded at all.
            if (this.IsOldOptimizerFormOpen())
            {
                MessageBox.Show("Please close the existing Optimizer form first.", OK);
                return;
            }

            try
            {
                this.form.Load();
                this.form.Visible = true;
                this.form.Freeze(true);

                this.PostFormLoad();

                // FormType is set by the caller before Show; a null or empty value leaves the form
                // type field blank.
                if (!string.IsNullOrEmpty(this.FormType))
                {
                    this.txtFormType.Value = this.FormType;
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
        /// Locks the combo on the given rule type. The key is written before Show so that
        /// ResetForm, which skips the rule type while fixedRuleType is true, keeps it; the key is
        /// the enum's integer value, the same format SetValidValues used, so a member with value 2
        /// is selected as "2".
        /// </summary>
        public void Show(ExpressionType ruleType)
        {
            if (this.IsOldOptimizerFormOpen())
            {
                MessageBox.Show("Please close the existing Optimizer form first.", OK);
                return;
            }

            this.fixedRuleType = true;
            this.cmbRuleType.Enabled = false;
            this.cmbRuleType.Value = ((int)ruleType).ToString();

            this.Show();
        }

        /// <summary>
        /// Opens an existing rule: the form is loaded only when not yet visible, then put into find
        /// mode with the link's object key, and button 1 is clicked to run the search. A record
        /// that is found takes the form out of find mode.
        /// </summary>
        public void Show(OptimizerUDOLink link)
        {
            if (this.IsOldOptimizerFormOpen())
            {
                MessageBox.Show("Please close the existing Optimizer form first.", OK);
                return;
            }

            try
            {
                if (!this.form.Visible)
                {
                    this.form.Load();
                    this.form.Visible = true;
                    this.form.Freeze(true);

                    this.PostFormLoad();
                }

                this.form.Freeze(true);
                this.form.Mode = FormModes.Find;

                // The object key field carries the search value for the find, so it is made
                // visible and filled before the click.
                this.txtObjectKey.Visible = true;
                this.txtObjectKey.Value = link.ObjectKey;

                // Button 1 is the form's main action button, the same one btnUpdate holds; clicked
                // in find mode it runs the search.
                Button button = Button.GetFromUID(this.form, "1");
                button.Click();

                // if we don't have a document loaded then find returns quietly
                if (this.form.Mode == FormModes.Find)
                {
                    // The form is closed and the rule's name reported, so a rule that cannot be
                    // found never leaves an empty find form on screen.
                    form.Close();
                    var errMsg = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Failed to load rule"), link.RuleName);
                    StatusBar.WriteError(errMsg);
                    return;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the form once per instance. The XML is translated before the form is created so
        /// captions show in the user's language, and the form UID gets a unique suffix so several
        /// instances can exist side by side. The form is left frozen and in add mode; the finally
        /// blocks of the Show overloads unfreeze it.
        /// </summary>
        private void CreateForm()
        {
            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(FormXmlPath);

            LanguageManager.TranslateXml("EVVILIX", xmlDoc);

            this.form = Form.GetFormFromXML(xmlDoc.OuterXml, "RENROLOR_CUSTOM_FO2" + UniqueStringGenerator.Next());

            this.form.Freeze(true);

            // Controls are looked up by the UIDs defined in OptimizerForm2.xml.
            this.txtObjectKey = TextEdit.GetFromUID(this.form, "T_CODE");
            this.txtRuleCode = TextEdit.GetFromUID(this.form, "T_RCODE");
            this.txtExpression = ExtendedTextEdit.GetFromUID(this.form, "T_EXPR");
            this.txtEasyFunctionRule = TextEdit.GetFromUID(this.form, "T_EFRULE");
            this.txtRuleName = TextEdit.GetFromUID(this.form, "T_RULENAME");
            this.chkActive = CheckBox.GetFromUID(this.form, "C_ACTIVE");
            this.cmbRuleType = ComboBox.GetFromUID(this.form, "C_RULETYPE");
            this.cmbEventType = ComboBox.GetFromUID(this.form, "C_EVTTYPE");
            this.cmbAction = ComboBox.GetFromUID(this.form, "C_ACTION");
            this.chkBeforeEvent = CheckBox.GetFromUID(this.form, "C_BEFORE");
            this.chkInnerEvent = CheckBox.GetFromUID(this.form, "C_INNER");
            this.txtFormType = TextEdit.GetFromUID(this.form, "T_FTYPE");
            this.txtItemUID = TextEdit.GetFromUID(this.form, "T_ITEMUID");
            this.txtColumnUID = TextEdit.GetFromUID(this.form, "T_COLUID");
            this.cmbFormMode = ComboBox.GetFromUID(this.form, "C_FORMMODE");
            this.txtTargetFormType = TextEdit.GetFromUID(this.form, "T_TFTYPE");
            this.txtTargetItemUID = TextEdit.GetFromUID(this.form, "T_TITEMUID");
            this.txtTargetColumnUID = TextEdit.GetFromUID(this.form, "T_TCOLUID");
            this.chkWarningStatusBar = CheckBox.GetFromUID(this.form, "C_WARNSBAR");
            this.chkWarningMessageBox = CheckBox.GetFromUID(this.form, "C_WARNMBOX");
            this.txtWarningText = TextEdit.GetFromUID(this.form, "T_WARNTEXT");
            this.chkRefresh = CheckBox.GetFromUID(this.form, "C_REFRESH");
            this.chkErrorStatusBar = CheckBox.GetFromUID(this.form, "C_ERRSBAR");
            this.chkErrorMessageBox = CheckBox.GetFromUID(this.form, "C_ERRMBOX");
            this.btnEditor = Button.GetFromUID(this.form, "B_EDITOR");
            this.btnUpdate = Button.GetFromUID(this.form, "1");
            this.lblRuleName = Label.GetFromUID(this.form, "L_RULENAME");
            this.lblRuleType = Label.GetFromUID(this.form, "L_RULETYPE");
            this.lblEventType = Label.GetFromUID(this.form, "L_EVTTYPE");
            this.lblAction = Label.GetFromUID(this.form, "L_ACTION");
            this.lblFormType = Label.GetFromUID(this.form, "L_FTYPE");
            this.lblItemUID = Label.GetFromUID(this.form, "L_ITEMUID");
            this.lblColumnUID = Label.GetFromUID(this.form, "L_COLUID");
            this.lblFormMode = Label.GetFromUID(this.form, "L_FORMMODE");
            this.lblTargetFormType = Label.GetFromUID(this.form, "L_TFORMTYP");
            this.lblTargetItemUID = Label.GetFromUID(this.form, "L_TITEMUID");
            this.lblTargetColumnUID = Label.GetFromUID(this.form, "L_TCOLUID");
            this.lblWarningText = Label.GetFromUID(this.form, "L_WARNTEXT");
            this.lblAuthorization = Label.GetFromUID(this.form, "L_AUTH");

            // The authorization link is placed at a fixed position in code; FormDataLoaded resets
            // its LinkTo to the same value after every load.
            this.lnkAuth = LinkedButton.CreateNew("B_AUTH");
            this.lnkAuth.SetPosition(6, 450);
            this.lnkAuth.ObjectType = "13";
            this.lnkAuth.LinkTo = "1";
            this.form.AddItem(this.lnkAuth);

            this.RegisterHandlers();

            // The combos receive their keys here, before any Show overload or data load writes a
            // key into them.
            this.SetValidValues();

            this.form.Mode = FormModes.Add;
        }

        #region Helper Methods

        /// <summary>
        /// Only a visible form whose type is exactly "COR_CUSTOM_FO" blocks opening. Hidden
        /// ones are ignored.
        /// </summary>
        private bool IsOldOptimizerFormOpen()
        {
            return Form.GetAllForms().Exists(formToCompare => formToCompare.Type == "COR_CUSTOM_FO" && formToCompare.Visible == true);
        }

        /// <summary>
        /// Clears every field and then refreshes the form once it has been loaded.
        /// </summary>
        private void PostFormLoad()
        {
            this.ResetForm();

            this.form.Update();
        }

        /// <summary>
        /// The two menu handlers are attached through MenuItem rather than through the form, so
        /// FormClosed detaches them separately before it removes the form's own handlers.
        /// </summary>
        private void RegisterHandlers()
        {
            this.form.AddHandler_Close(FormModes.All, this.FormClosed);
            // Each form data event gets a before and an after handler; add and update share the
            // same pair, FormDataValidate and FormDataUpdated.
            this.form.AddHandler_FormData(Form.FormDataType.Load, this.FormDataLoad, this.FormDataLoaded);
            this.form.AddHandler_FormData(Form.FormDataType.Add, this.FormDataValidate, this.FormDataUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Update, this.FormDataValidate, this.FormDataUpdated);
            this.form.AddHandler_FormData(Form.FormDataType.Delete, this.FormDataDelete, this.FormDataDeleted);
            MenuItem.GetFromUID("1281").AddHandler_Click(null, this.FormModeChanged);
            MenuItem.GetFromUID("1282").AddHandler_Click(null, this.FormModeChanged);

            this.btnEditor.AddHandler_ItemPressed(FormModes.All, this.EditorPressed);
            // Registered for add mode only, so the button can be disabled while an add is running.
            this.btnUpdate.AddHandler_ItemPressed(FormModes.Add, this.UpdatePressed);
            // Rule type selection has a before handler that can cancel the change and an after
            // handler that adjusts the dependent fields.
            this.cmbRuleType.AddHandler_Select(FormModes.All, this.cmbRuleType_SelectedBefore, this.cmbRuleType_Selected);
            this.cmbEventType.AddHandler_Select(FormModes.All, null, this.cmbEventType_Selected);
            this.lnkAuth.AddHandler_ItemPressed(FormModes.All, this.AuthorizationPressed);
            this.chkActive.AddHandler_ItemPressed(FormModes.All, this.chkActive_PressedBefore);
            Button.GetFromUID(this.form, "B_SWITCH").AddHandler_ItemPressed(FormModes.All, this.SwitchPressed);

            // Both form type fields get a choose-from-list through FormTypeCFLManager.
            FormTypeCFLManager.Instance.RegisterCFL(this.txtFormType);
            FormTypeCFLManager.Instance.RegisterCFL(this.txtTargetFormType);
        }

        /// <summary>
        /// Fills the four combos. Each starts with an empty key, which SaveDTO treats as no value,
        /// leaving the matching DTO field as it was.
        /// </summary>
        private void SetValidValues()
        {
            this.cmbRuleType.ValidValues.Add(string.Empty, string.Empty);
            var expressionNames = Enum.GetNames(typeof(ExpressionType));
            // The int[] cast requires int as the enum's underlying type; GetNames and GetValues
            // return members in the same order, so index i pairs a name with its value.
            var expressions = (int[])Enum.GetValues(typeof(ExpressionType));
            for (int i = 0; i < expressionNames.Length; i++)
            {
                this.cmbRuleType.ValidValues.Add(expressions[i].ToString(), expressionNames[i]);
            }

            this.cmbEventType.ValidValues.Add(string.Empty, string.Empty);
            var eventTypeNames = Enum.GetNames(typeof(SwissAddonFramework.UI.EventHandling.Global.Event.EventTypes));
            foreach (string eventType in eventTypeNames)
            {
                // The zero member is skipped, so no event type uses key 0.
                var num = (int)Enum.Parse(typeof(SwissAddonFramework.UI.EventHandling.Global.Event.EventTypes), eventType);
                if (num != 0)
                {
                    this.cmbEventType.ValidValues.Add(num.ToString(), eventType);
                }
            }

            // Negative keys stand for events outside the enum; EnableFieldsByEventType and
            // FormDataValidate compare against several of these keys, such as -3 for StartUp and
            // -2 for Value changed.
            this.cmbEventType.ValidValues.Add("-2", "Value changed");
            this.cmbEventType.ValidValues.Add("-3", "StartUp");
            this.cmbEventType.ValidValues.Add("-4", "Designer LayoutDef");
            this.cmbEventType.ValidValues.Add("-5", "Designer PrintDef");
            this.cmbEventType.ValidValues.Add("-6", "Designer Queue");
            this.cmbEventType.ValidValues.Add("-7", "FormDataModify");
            this.cmbEventType.ValidValues.Add("-8", "FormLoadCompleted");


            this.cmbAction.ValidValues.Add(string.Empty, string.Empty);
            var actionNames = Enum.GetNames(typeof(Action));
            var actions = (int[])Enum.GetValues(typeof(Action));
            for (int i = 0; i < actionNames.Length; i++)
            {
                this.cmbAction.ValidValues.Add(actions[i].ToString(), actionNames[i]);
            }

            this.cmbFormMode.ValidValues.Add(string.Empty, string.Empty);
            var formModeNames = Enum.GetNames(typeof(FormModes));
            var formModes = (int[])Enum.GetValues(typeof(FormModes));
            for (int i = 0; i < formModeNames.Length; i++)
            {
                this.cmbFormMode.ValidValues.Add(formModes[i].ToString(), formModeNames[i]);
            }
            // One extra form mode key, -2, lies outside FormModes; SaveDTO casts it to FormModes
            // like the other keys.
            this.cmbFormMode.ValidValues.Add("-2", "MODIFY");

        }

        /// <summary>
        /// The regex editor starts with the current expression; its Save callback writes the edited
        /// text back and, if the form shows an unchanged record in OK mode, switches to update mode
        /// so the change can be saved.
        /// </summary>
        private void ShowRegexEditor()
        {
            var r = new RegExEditor(this.txtExpression.Value);
            r.Save += (expression) =>
            {
                this.txtExpression.Value = expression;

                if (this.form.Mode == FormModes.OK)
                {
                    this.form.Mode = FormModes.Update;
                }
            };
        }

        /// <summary>
        /// An EasyFunction rule keeps its name in the rule field and a generated call in the
        /// expression. An existing rule of that name is opened for editing; otherwise the editor
        /// opens in add mode with a name derived from the rule name.
        /// </summary>
        private void ShowEasyFunction()
        {
            var frm = new EasyFunctionsForm();
            frm.Save += (ruleName) =>
            {
                this.txtEasyFunctionRule.Value = ruleName;
                // The expression is regenerated from the EasyFunction rule name instead of being
                // edited directly.
                this.txtExpression.Value = CustomizeCodeGenerator.CreateOptimizerCode(CustomizeCodeGenerator.RuleType.EasyFunction, ruleName);

                if (this.form.Mode == FormModes.OK)
                {
                    this.form.Mode = FormModes.Update;
                }
            };

            // An empty name, or one with no stored rule, falls to the add branch.
            var ruleString = this.txtEasyFunctionRule.Value;
            if (!string.IsNullOrEmpty(ruleString)
                && EasyFunctionRule.RuleExists(ruleString))
            {
                frm.Show(EasyFunctionRule.GetByName(ruleString));
            }
            else
            {
                frm.Show(FormModes.Add, this.GenerateSuggestedRuleName());
            }
        }

        /// <summary>
        /// Same flow as ShowEasyFunction for RowFunction rules; both write the same rule name field
        /// and expression, so a rule holds one kind or the other.
        /// </summary>
        private void ShowRowFunction()
        {
            var frm = new RowFunctionsForm();
            frm.Save += (ruleName) =>
            {
                this.txtEasyFunctionRule.Value = ruleName;
                this.txtExpression.Value = CustomizeCodeGenerator.CreateOptimizerCode(CustomizeCodeGenerator.RuleType.RowFunction, ruleName);

                if (this.form.Mode == FormModes.OK)
                {
                    this.form.Mode = FormModes.Update;
                }
            };

            var ruleString = this.txtEasyFunctionRule.Value;
            if (!string.IsNullOrEmpty(ruleString)
                && RowFunctionRule.RuleExists(ruleString))
            {
                frm.Show(RowFunctionRule.GetByName(ruleString));
            }
            else
            {
                frm.Show(FormModes.Add, this.GenerateSuggestedRuleName());
            }
        }

        /// <summary>
        /// Keeps only ASCII letters, digits and underscores from the rule name, at most 50 of them.
        /// For example "Price check-2 (v)" gives "Pricecheck2v". Characters after the 50th kept one
        /// are still scanned but dropped.
        /// </summary>
        private string GenerateSuggestedRuleName()
        {
            // just making the rulename alphanumeric and capped at 50 chars
            var suggestion = new StringBuilder();
            for (int i = 0; i < this.txtRuleName.Value.Length; i++)
            {
                if ((this.txtRuleName.Value[i] >= 'a' && this.txtRuleName.Value[i] <= 'z'
                    || this.txtRuleName.Value[i] >= 'A' && this.txtRuleName.Value[i] <= 'Z'
                    || this.txtRuleName.Value[i] >= '0' && this.txtRuleName.Value[i] <= '9'
                    || this.txtRuleName.Value[i] == '_') && suggestion.Length < (50))
                {
                    suggestion.Append(this.txtRuleName.Value[i]);
                }
            }

            return suggestion.ToString();
        }

        /// <summary>
        /// Returns without opening when no rule type is chosen. For C# and VB the editor parses a
        /// method named after the rule code, so code 7 gives Run_FO_RENROLOR_CUS_7, and an empty
        /// expression is first seeded with the optimizer skeleton for that language; SQL is parsed
        /// whole with no method name. Any other type throws, and EditorPressed sends only these
        /// three here.
        /// </summary>
        private void ShowCodeEditor(ExpressionType expressionType)
        {
            if (string.IsNullOrEmpty(this.cmbRuleType.Value))
            {
                return;
            }

            var language = CodeEditor.Language.CS;
            var parseType = CodeEditor.ParseType.ALL;
            string methodName = string.Empty;

            switch (expressionType)
            {
                case ExpressionType.CSCODE:
                    language = CodeEditor.Language.CS;
                    parseType = CodeEditor.ParseType.METHOD;
                    methodName = $"Run_FO_RENROLOR_CUS_{this.txtRuleCode.Value}";
                    // An expression that already has text is never replaced by the skeleton.
                    if (string.IsNullOrEmpty(this.txtExpression.Value))
                    {
                        this.txtExpression.Value = JalteTix.Logic.RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.Optimizer, RuleSkeleton.Language.CS);
                    }

                    break;
                case ExpressionType.VBCODE:
                    language = CodeEditor.Language.VBNET;
                    parseType = CodeEditor.ParseType.METHOD;
                    methodName = $"Run_FO_RENROLOR_CUS_{this.txtRuleCode.Value}";
                    if (string.IsNullOrEmpty(this.txtExpression.Value))
                    {
                        this.txtExpression.Value = JalteTix.Logic.RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.Optimizer, RuleSkeleton.Language.VB);
                    }
                    break;
                case ExpressionType.SQL:
                    language = CodeEditor.Language.SQL;
                    parseType = CodeEditor.ParseType.ALL;
                    break;
                default:
                    throw new Exception($"{LanguageManager.TranslateKey("EVVILIX", "Invalid ExpressionType")}: {expressionType.ToString()}");
            }

            // The setup callback attaches a Save handler and puts the trimmed rule name into the
            // editor's title.
            CodeEditor.ShowCodeEditor(language,
                                      parseType,
                                      methodName,
                                      this.txtExpression.Value,
                                      (editor) =>
                                          {
                                              editor.Save += (sourcecode) =>
                                                  {
                                                      // Saving code that did not change leaves the form
                                                      // mode alone, so an OK form is not marked as
                                                      // modified.
                                                      if (this.txtExpression.Value != sourcecode)
                                                      {
                                                          this.txtExpression.Value = sourcecode;

                                                          if (this.form.Mode == FormModes.OK)
                                                          {
                                                              this.form.Mode = FormModes.Update;
                                                          }
                                                      }
                                                  };

                                              editor.AppendFormTitle(this.txtRuleName.Value.Trim());
                                          });
        }

        /// <summary>
        /// Returns the form to a blank state: all values are cleared, the rule type is kept only
        /// when fixed, the permission goes back to full, and focus lands on the rule name.
        /// </summary>
        private void ResetForm()
        {
            this.txtRuleName.Active = true;

            // These fields start disabled; EnableFieldsByRuleType and EnableFieldsByEventType
            // switch them on once the combos have values.
            this.cmbAction.Enabled = false;
            this.chkBeforeEvent.Enabled = false;
            this.chkInnerEvent.Enabled = false;
            this.txtFormType.Enabled = false;
            this.txtItemUID.Enabled = false;
            this.txtColumnUID.Enabled = false;
            this.cmbFormMode.Enabled = false;
            this.txtTargetFormType.Enabled = false;
            this.txtTargetItemUID.Enabled = false;
            this.txtTargetColumnUID.Enabled = false;
            this.chkWarningStatusBar.Enabled = false;
            this.chkWarningMessageBox.Enabled = false;
            this.txtWarningText.Enabled = false;
            this.chkRefresh.Enabled = false;
            this.chkErrorStatusBar.Enabled = false;
            this.chkErrorMessageBox.Enabled = false;

            this.txtObjectKey.Value = null;
            this.txtRuleCode.Value = null;
            this.txtRuleName.Value = null;
            this.chkActive.Checked = false;
            // A fixed rule type was written by Show(ExpressionType) before this reset and must
            // survive it.
            if (!this.fixedRuleType)
            {
                this.cmbRuleType.Value = null;
            }

            this.cmbEventType.Value = null;
            this.cmbAction.Value = null;
            this.chkBeforeEvent.Checked = false;
            this.chkInnerEvent.Checked = false;
            this.txtFormType.Value = null;
            this.txtItemUID.Value = null;
            this.txtColumnUID.Value = null;
            this.cmbFormMode.Value = null;
            this.txtTargetFormType.Value = null;
            this.txtTargetItemUID.Value = null;
            this.txtTargetColumnUID.Value = null;
            this.chkWarningStatusBar.Checked = false;
            this.chkWarningMessageBox.Checked = false;
            this.txtWarningText.Value = null;
            this.chkRefresh.Checked = false;
            this.chkErrorStatusBar.Checked = false;
            this.chkErrorMessageBox.Checked = false;
            this.txtRuleName.Active = true;

            this.txtEasyFunctionRule.Value = null;

            this.txtExpression.Value = null;

            this.permission = FullPermission;
        }

        /// <summary>
        /// Removes the red marks of an earlier validation by turning every static item black before
        /// new checks run.
        /// </summary>
        private void ResetLabels()
        {
            foreach (Item item in this.form.Items.Values)
            {
                if (item.Type == Item.ItemType.STATIC)
                {
                    ((Label)item).ForegroundColor = System.Drawing.Color.Black;
                }
            }
        }

        /// <summary>
        /// Only edit text and combo items take focus here; other item types are left as they are.
        /// When several checks fail, each calls this in turn, so focus ends on the last failing
        /// control.
        /// </summary>
        private void SetFocus(Item item)
        {
            this.form.Freeze(true);
            switch (item.Type)
            {
                case Item.ItemType.EditText: ((TextEdit)item).Active = true; break;
                case Item.ItemType.ComboBox: ((ComboBox)item).Active = true; break;
            }
            this.form.Freeze(false);
        }

        /// <summary>
        /// Checks the items in order and adds at most one message per item: an empty mandatory
        /// value first, then a filled value that must be empty, then a value longer than MaxLength.
        /// For example a 300 character rule name with MaxLength 254 gets a length message and a red
        /// label. Items that are neither edit texts nor combos read as empty, so only the mandatory
        /// check can fail for them.
        /// </summary>
        private List<string> ValidateFormData(ValidationItem[] items)
        {
            var messages = new List<string>();

            string value;
            foreach (var item in items)
            {
                // Reset for each item so an earlier item's value never carries over.
                value = string.Empty;
                switch (item.Item.Type)
                {
                    case Item.ItemType.EditText: value = ((TextEdit)item.Item).Value; break;
                    case Item.ItemType.ComboBox: value = ((ComboBox)item.Item).Value; break;
                }

                if (string.IsNullOrEmpty(value)
                    && item.Mandatory == true)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);

                    messages.Add(
                        $"{LanguageManager.TranslateKey("EVVILIX", "Please enter a value for")} {item.Label.Value}");
                }
                else if (!string.IsNullOrEmpty(value)
                    && item.MustBeEmpty == true)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);

                    messages.Add(
                        $"{item.Label.Value} {LanguageManager.TranslateKey("EVVILIX", "must be empty")}");
                }
                else if (value.Length > item.MaxLength)
                {
                    item.Label.ForegroundColor = System.Drawing.Color.Red;
                    this.SetFocus(item.Item);

                    messages.Add(
                        $"{item.Label.Value} {LanguageManager.TranslateKey("EVVILIX", "must be")} < {item.MaxLength.ToString()} {LanguageManager.TranslateKey("EVVILIX", "characters")}");
                }
            }

            return messages;
        }

        /// <summary>
        /// Copies every DTO field into the controls. ignoreRuleTypeChange stays true throughout, so
        /// cmbRuleType_SelectedBefore cannot cancel the programmatic rule type change, and the
        /// finally clears it even when a write throws.
        /// </summary>
        private void PopulateFormFromDTO(UtilityDTO dto)
        {
            this.ignoreRuleTypeChange = true;

            try
            {
                this.txtRuleCode.Value = dto.Code;
                this.txtRuleName.Value = dto.RuleName;
                this.chkActive.Checked = dto.IsActive;
                // Combo keys are written as the enums' integer values, the same format
                // SetValidValues used.
                this.cmbRuleType.Value = ((int)dto.ExpressionType).ToString();
                this.cmbEventType.Value = ((int)dto.EventType).ToString();
                this.cmbAction.Value = ((int)dto.Action).ToString();
                this.chkBeforeEvent.Checked = dto.BeforeEvent;
                this.chkInnerEvent.Checked = dto.InnerEventFlag;
                this.txtFormType.Value = dto.FormType;
                this.txtItemUID.Value = dto.ItemUID;
                this.txtColumnUID.Value = dto.Column;
                this.cmbFormMode.Value = ((int)dto.FormMode).ToString();
                this.txtTargetFormType.Value = dto.FormTypeBasis;
                this.txtTargetItemUID.Value = dto.ItemUIDBasis;
                this.txtTargetColumnUID.Value = dto.ColumnBasis;
                this.chkWarningStatusBar.Checked = dto.WarningStatus;
                this.chkWarningMessageBox.Checked = dto.WarningBox;
                this.txtWarningText.Value = dto.WarningText;
                this.chkRefresh.Checked = dto.RefreshItem;
                this.txtExpression.Value = dto.Expression;
                this.chkErrorMessageBox.Checked = dto.ErrorBox;
                this.chkErrorStatusBar.Checked = dto.ErrorStatus;
                this.txtEasyFunctionRule.Value = dto.EasyFunctionRule;

                // Focus is moved only when this form is the selected one.
                if (this.form.Selected == true)
                {
                    this.txtRuleName.Active = true;
                }

                // The stored permission replaces the full default that ResetForm set.
                this.permission = dto.Permission;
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
                this.ignoreRuleTypeChange = false;
            }
        }

        /// <summary>
        /// Writes the controls into the DTO and saves it. A null DTO starts a new rule; for an
        /// existing one the caller loads it first, so fields without controls keep their stored
        /// values. Empty combos leave their DTO fields unchanged. After the save OptimizerForm's
        /// user rules are refreshed from the full utility list, and the rule's code is returned,
        /// which the add path puts into the rule code field.
        /// </summary>
        private string SaveDTO(UtilityDTO dto)
        {
            if (dto == null)
            {
                dto = new UtilityDTO();
                // The creator is the connected user's id as a string, set only for new rules.
                dto.Creator = B1Connector.GetB1Connector().UserId.ToString();
            }

            dto.RuleName = this.txtRuleName.Value;
            dto.IsActive = this.chkActive.Checked;
            if (!string.IsNullOrEmpty(this.cmbRuleType.Value))
            {
                // int.Parse expects one of the numeric keys added in SetValidValues; event type,
                // action and form mode follow the same pattern.
                dto.ExpressionType = (ExpressionType)int.Parse(this.cmbRuleType.Value);
            }

            if (!string.IsNullOrEmpty(this.cmbEventType.Value))
            {
                dto.EventType = (SAPbouiCOM.BoEventTypes)int.Parse(this.cmbEventType.Value);
            }

            if (!string.IsNullOrEmpty(this.cmbAction.Value))
            {
                dto.Action = (Action)int.Parse(this.cmbAction.Value);
            }

            dto.BeforeEvent = this.chkBeforeEvent.Checked;
            dto.InnerEventFlag = this.chkInnerEvent.Checked;
            dto.FormType = this.txtFormType.Value;
            dto.ItemUID = this.txtItemUID.Value;
            dto.Column = this.txtColumnUID.Value;
            if (!string.IsNullOrEmpty(this.cmbFormMode.Value))
            {
                dto.FormMode = (FormModes)int.Parse(this.cmbFormMode.Value);
            }

            dto.FormTypeBasis = this.txtTargetFormType.Value;
            dto.ItemUIDBasis = this.txtTargetItemUID.Value;
            dto.ColumnBasis = this.txtTargetColumnUID.Value;
            dto.WarningStatus = this.chkWarningStatusBar.Checked;
            dto.WarningBox = this.chkWarningMessageBox.Checked;
            dto.WarningText = this.txtWarningText.Value;
            dto.RefreshItem = this.chkRefresh.Checked;
            dto.Expression = this.txtExpression.Value;
            dto.ErrorStatus = this.chkErrorStatusBar.Checked;
            dto.ErrorBox = this.chkErrorMessageBox.Checked;
            dto.EasyFunctionRule = this.txtEasyFunctionRule.Value;
            dto.Permission = this.permission;

            dto.SaveDontCreateLink();

            OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());

            return dto.Code;
        }

        /// <summary>
        /// Deletion only sets the Deleted flag and saves; the user rules are then refreshed as in
        /// SaveDTO.
        /// </summary>
        private void DeleteDTO(UtilityDTO dto)
        {
            dto.Deleted = true;
            dto.SaveDontCreateLink();

            OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
        }

        private void EnableFieldsByRuleType()
        {
            string value = this.cmbRuleType.Value;
            // For an int-based enum, GetHashCode returns the underlying value, so this compares
            // with the combo key written by SetValidValues. The action combo and the target (basis)
            // fields serve the SQL and REGEX types, the only ones that read them.
            if (value == ExpressionType.SQL.GetHashCode().ToString() || value == ExpressionType.REGEX.GetHashCode().ToString())
            {
                this.cmbAction.Enabled = true;
            }
            else
            {
                // For every other rule type the action combo is disabled and emptied.
                this.cmbAction.Enabled = false;
                this.cmbAction.Value = null;
            }

            var enableTarget = false;
            if (value == ExpressionType.SQL.GetHashCode().ToString() || value == ExpressionType.REGEX.GetHashCode().ToString())
            {
                enableTarget = true;
            }

            this.txtTargetFormType.Enabled = enableTarget;
            this.txtTargetItemUID.Enabled = enableTarget;
            this.txtTargetColumnUID.Enabled = enableTarget;
            // Disabled target fields are also emptied.
            if (!enableTarget)
            {
                this.txtTargetFormType.Value = string.Empty;
                this.txtTargetItemUID.Value = string.Empty;
                this.txtTargetColumnUID.Value = string.Empty;
            }
        }

        /// <summary>
        /// Sets the fields for the chosen event type. An empty selection or key -3, the StartUp
        /// entry, disables and clears the form, item, column, mode, target and warning fields; any
        /// other key enables them. FormDataLoaded calls this after EnableFieldsByRuleType, so the
        /// target fields end up with the enabled state set here.
        /// </summary>
        private void EnableFieldsByEventType()
        {
            string value = this.cmbEventType.Value;
            // Key 32 clears the column value; its enabled state is set again from the empty flag
            // below.
            if (value == "32")
            {
                this.txtColumnUID.Enabled = false;
                this.txtColumnUID.Value = string.Empty;
            }
            else if (!string.IsNullOrEmpty(value))
            {
                this.txtColumnUID.Enabled = true;
            }

            var empty = false;
            if (value == "-3"
                || string.IsNullOrEmpty(value))
            {
                empty = true;
            }

            this.chkBeforeEvent.Enabled = !empty;
            this.chkInnerEvent.Enabled = !empty;
            this.txtFormType.Enabled = !empty;
            this.txtItemUID.Enabled = !empty;
            this.txtColumnUID.Enabled = !empty;
            this.cmbFormMode.Enabled = !empty;
            this.txtTargetFormType.Enabled = !empty;
            this.txtTargetItemUID.Enabled = !empty;
            this.txtTargetColumnUID.Enabled = !empty;
            this.chkWarningStatusBar.Enabled = !empty;
            this.chkWarningMessageBox.Enabled = !empty;
            this.txtWarningText.Enabled = !empty;
            if (empty)
            {
                this.chkBeforeEvent.Checked = false;
                this.chkInnerEvent.Checked = false;
                this.txtFormType.Value = null;
                this.txtItemUID.Value = null;
                this.txtColumnUID.Value = null;
                this.cmbFormMode.Value = null;
                this.txtTargetFormType.Value = null;
                this.txtTargetItemUID.Value = null;
                this.txtTargetColumnUID.Value = null;
                this.chkWarningStatusBar.Checked = false;
                this.chkWarningMessageBox.Checked = false;
                this.txtWarningText.Value = null;
            }

            // Any non-empty key enables the refresh and error checkboxes; nothing here disables
            // them, only ResetForm does.
            if (!string.IsNullOrEmpty(value))
            {
                this.chkRefresh.Enabled = true;
                this.chkErrorMessageBox.Enabled = true;
                this.chkErrorStatusBar.Enabled = true;
            }
        }

        /// <summary>
        /// Every handler's catch ends here, so exceptions are logged and kept from reaching the SAP
        /// event loop.
        /// </summary>
        private void HandleException(Exception ex)
        {
            ModuleUtils.Log(ex);

            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Outside find mode, opens the permission dialog for the current rule, which reports back
        /// through PermissionUpdate. The finally cancels the SAP action on every press, so the
        /// link's own default behaviour never runs.
        /// </summary>
        private void AuthorizationPressed(ItemPressed e)
        {
            try
            {
                if (this.form.Mode != FormModes.Find)
                {
                    PermissionForm.GetForm(this, this.txtRuleCode.Value, this.permission, this.txtRuleName.Value);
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
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Runs before the checkbox changes. Only in update mode is activation checked against the
        /// rule's module dependency; inner events and the other modes pass through unchanged.
        /// </summary>
        private void chkActive_PressedBefore(ItemPressed e)
        {
            if (e.InnerEvent)
            {
                return;
            }

            if (e.Form.Mode == FormModes.Update)
            {
                try
                {
                    // Before the press the box still shows its old state, so it is being ticked
                    // when it reads unticked.
                    var flag = !this.chkActive.Checked;
                    if (flag == true)
                    {
                        var objectKey = this.txtRuleCode.Value;
                        // The rule's code is used as a SQL literal, so single quotes are doubled.
                        // ISNULL turns a null column into '', and a missing row gives a null
                        // scalar, which also counts as no dependency.
                        var query = QueryUtils.FormatQuery(string.Format("SELECT ISNULL([U_Dependency],'') FROM [@LANVAVEL_FIELD] WHERE [Code] = '{0}'", (objectKey ?? string.Empty).Replace("'", "''")));
                        var dependency = SQL.ExecuteScalar(query);
                        var upgradeToString = dependency != null ? (string)dependency : string.Empty;
                        // Activation is refused, and the box unchecked, when the rule names a
                        // module that is not in SwissAddonFramework.Global.LoadedModules.
                        if (!string.IsNullOrEmpty(upgradeToString) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(upgradeToString))
                        {
                            var message = string.Format("Rule cannot be activated because a dependent module has not been loaded: {0}", upgradeToString);
                            StatusBar.WriteError(message);
                            // The box is forced back to unticked and the press cancelled, so the
                            // rule stays inactive.
                            this.chkActive.Checked = false;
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
        }

        /// <summary>
        /// Leaving from any mode other than OK or find can lose edits, so the user must confirm; No
        /// is the default button and any answer but Yes cancels the press. Otherwise the form
        /// closes and the COR_CUS_FO menu item is activated.
        /// </summary>
        private void SwitchPressed(ItemPressed e)
        {
            if (e.Form.Mode != FormModes.OK && e.Form.Mode != FormModes.Find)
            {
                var result = MessageBox.Show(LanguageManager.T("EVVILIX", "You will lose your changes if you switch forms. Continue?"), LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), MessageBox.Buttons.Button2);
                if (result != MessageBox.Buttons.Button1)
                {
                    e.ExecuteSAPAction = false;
                    return;
                }
            }

            e.Form.Close();
            MenuItem.GetFromUID("COR_CUS_FO").Activate();
        }

        /// <summary>
        /// In the before event the combo still holds the current key. Outside add and find mode, a
        /// change away from an EasyFunction or RowFunction rule is cancelled with a message; add
        /// and find mode allow any change.
        /// </summary>
        private void cmbRuleType_SelectedBefore(ComboSelected e)
        {
            try
            {
                if (this.ignoreRuleTypeChange)
                {
                    return;
                }

                if (e.ItemChanged == true && this.form.Mode != FormModes.Add && this.form.Mode != FormModes.Find)
                {
                    var value = -1;
                    var text = this.cmbRuleType.Value;
                    if (int.TryParse(text, out value) == true)
                    {
                        if (value == ExpressionType.EASYFUNCTION.GetHashCode())
                        {
                            e.ExecuteSAPAction = false;
                            MessageBox.Show(LanguageManager.TranslateKey("EVVILIX", "You cannot change from EasyFunction."), OK);
                        }
                        else if (value == ExpressionType.ROWFUNCTION.GetHashCode())
                        {
                            e.ExecuteSAPAction = false;
                            MessageBox.Show(LanguageManager.TranslateKey("EVVILIX", "You cannot change from RowFunction."), OK);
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
        /// The fields are first adjusted for the new type. Here the combo already holds the new
        /// key, so outside find mode the message and cancel run when EasyFunction or RowFunction is
        /// the new choice.
        /// </summary>
        private void cmbRuleType_Selected(ComboSelected e)
        {
            try
            {
                this.form.Freeze(true);

                this.EnableFieldsByRuleType();

                if (e.ItemChanged == true && this.form.Mode != FormModes.Find)
                {
                    var value = -1;
                    var text = this.cmbRuleType.Value;
                    if (int.TryParse(text, out value) == true)
                    {
                        if (value == ExpressionType.EASYFUNCTION.GetHashCode())
                        {
                            e.ExecuteSAPAction = false;
                            MessageBox.Show(LanguageManager.TranslateKey("EVVILIX", "You cannot change from EasyFunction."), OK);
                        }
                        else if (value == ExpressionType.ROWFUNCTION.GetHashCode())
                        {
                            e.ExecuteSAPAction = false;
                            MessageBox.Show(LanguageManager.TranslateKey("EVVILIX", "You cannot change from RowFunction."), OK);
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
        /// Applies the event type field rules on every selection, frozen so the many field changes
        /// paint once.
        /// </summary>
        private void cmbEventType_Selected(ComboSelected e)
        {
            try
            {
                this.form.Freeze(true);

                this.EnableFieldsByEventType();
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
        /// Disabled so the add cannot be pressed twice while it runs; the finally of
        /// FormDataValidate enables it again.
        /// </summary>
        private void UpdatePressed(ItemPressed e)
        {
            if (this.form.Mode == FormModes.Add)
            {
                this.btnUpdate.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the editor that matches the rule type: the code editor for C#, VB and SQL, the
        /// regex editor, or the EasyFunction or RowFunction form. With no rule type chosen only a
        /// status bar error is shown.
        /// </summary>
        private void EditorPressed(ItemPressed e)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.cmbRuleType.Value))
                {
                    var ruleType = (ExpressionType)int.Parse(this.cmbRuleType.Value);
                    switch (ruleType)
                    {
                        case ExpressionType.CSCODE:
                        case ExpressionType.VBCODE:
                        case ExpressionType.SQL:
                            this.ShowCodeEditor(ruleType);
                            break;
                        case ExpressionType.REGEX:
                            this.ShowRegexEditor();
                            break;
                        case ExpressionType.EASYFUNCTION:
                            this.ShowEasyFunction();
                            break;
                        case ExpressionType.ROWFUNCTION:
                            this.ShowRowFunction();
                            break;
                    }
                }
                else
                {
                    StatusBar.WriteError(LanguageManager.TranslateKey("EVVILIX", "Please select Rule Type."));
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
        /// Runs after either of the two menu items registered in RegisterHandlers whatever form is
        /// active, so clicks are ignored unless this form is selected. If the form is then in add
        /// or find mode, the rule type is unlocked and all fields cleared.
        /// </summary>
        private void FormModeChanged(MenuClick e)
        {
            if (this.form.Selected == false)
            {
                return;
            }

            try
            {
                if (this.form.Mode == FormModes.Add || this.form.Mode == FormModes.Find)
                {
                    this.form.Freeze(true);
                    this.fixedRuleType = false;
                    this.cmbRuleType.Enabled = true;
                    this.ResetForm();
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
        /// Closing while code editors for this rule are open needs confirmation, with No as
        /// default. When closing goes ahead, the menu handlers and all form handlers are removed
        /// from this instance.
        /// </summary>
        private void FormClosed(FormClose e)
        {
            try
            {
                // Open editors are found by the current rule name.
                if (CodeEditor.IsCodeEditorOpen(this.txtRuleName.Value) == true)
                {
                    var message = LanguageManager.TranslateKey("EVVILIX", "There are still code editor windows open...");
                    var result = MessageBox.Show(message, YES, NO, MessageBox.Buttons.Button2);
                    if (result != MessageBox.Buttons.Button1)
                    {
                        e.ExecuteSAPAction = false;
                        return;
                    }
                }

                // These handlers belong to the menu items, not to the form, so RemoveAllHandlers
                // does not cover them.
                MenuItem.GetFromUID("1281").RemoveHandler(this.FormModeChanged);
                MenuItem.GetFromUID("1282").RemoveHandler(this.FormModeChanged);
                this.form.RemoveAllHandlers();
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
        /// Nothing is done before a load; the work happens in FormDataLoaded.
        /// </summary>
        private void FormDataLoad(FormData e)
        {
        }

        /// <summary>
        /// After a record is loaded, the rule code field holds the rule's key. The full rule is
        /// read as a UtilityDTO, copied into the controls, the fields are enabled for its rule type
        /// and then its event type, and the form is set to OK mode.
        /// </summary>
        private void FormDataLoaded(FormData e)
        {
            try
            {
                this.form.Freeze(true);

                // Without a rule code nothing can be read, so only a message is shown and the mode
                // is left unchanged.
                if (string.IsNullOrEmpty(this.txtRuleCode.Value))
                {
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show("Invalid rule!", "OK");
                    return;
                }

                // The rule is read from storage by its code, so every stored field, the permission
                // included, is available.
                var dto = new UtilityDTO(this.txtRuleCode.Value);
                dto.Load();

                this.PopulateFormFromDTO(dto);

                this.EnableFieldsByRuleType();

                this.EnableFieldsByEventType();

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
                // The link target is restored after every load attempt, failed ones included.
                this.lnkAuth.LinkTo = "1";
            }
        }

        /// <summary>
        /// Asks before deleting, with No as default. On Yes the stored rule is loaded by its code
        /// and marked deleted before SAP's own delete runs; on No the SAP action is cancelled.
        /// </summary>
        private void FormDataDelete(FormData e)
        {
            try
            {
                this.form.Freeze(true);
                var message = LanguageManager.TranslateKey("EVVILIX", "Are you sure you want to delete this rule?");
                var result = MessageBox.Show(message, YES, NO, MessageBox.Buttons.Button2);
                if (result == MessageBox.Buttons.Button1)
                {
                    // The rule is read fresh by code so the stored record, not the form's values,
                    // is what gets marked.
                    var dto = new UtilityDTO(this.txtRuleCode.Value);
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
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                this.HandleException(ex);
            }
            finally
            {
                this.form.Freeze(false);
                // Set here whatever the answer; FormDataDeleted clears it after a completed
                // delete.
                this.ignoreRuleTypeChange = true;
            }
        }

        /// <summary>
        /// After a delete the form is cleared, the permission returned to full, and
        /// OptimizerUDOLink.RemoveStaleLinks is run.
        /// </summary>
        private void FormDataDeleted(FormData e)
        {
            try
            {
                this.form.Freeze(true);

                this.ResetForm();
                this.permission = FullPermission;
                OptimizerUDOLink.RemoveStaleLinks();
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
                this.ignoreRuleTypeChange = false;
            }
        }

        /// <summary>
        /// Before handler for add and update: trims the text fields, validates them and, when all
        /// checks pass, writes the rule itself while SAP's own add or update continues. Any failure
        /// shows every message in one box and cancels the SAP action, so nothing is saved. The
        /// update button is enabled again in the finally whatever the outcome.
        /// </summary>
        private void FormDataValidate(FormData e)
        {
            try
            {
                if (this.form.Mode == FormModes.Add || this.form.Mode == FormModes.Update)
                {
                    this.form.Freeze(true);

                    this.ResetLabels();

                    // Trimmed values are written back so the checks and the saved DTO see the same
                    // text; a name made only of spaces becomes empty and fails the mandatory
                    // check.
                    this.txtRuleName.Value = this.txtRuleName.Value.Trim();
                    this.txtFormType.Value = this.txtFormType.Value.Trim();
                    this.txtItemUID.Value = this.txtItemUID.Value.Trim();
                    this.txtColumnUID.Value = this.txtColumnUID.Value.Trim();
                    this.txtTargetFormType.Value = this.txtTargetFormType.Value.Trim();
                    this.txtTargetItemUID.Value = this.txtTargetItemUID.Value.Trim();
                    this.txtTargetColumnUID.Value = this.txtTargetColumnUID.Value.Trim();
                    this.txtWarningText.Value = this.txtWarningText.Value.Trim();

                    var errorMessages = new List<string>();
                    // Rule name, rule type and event type are required for every rule.
                    var validationMessages = this.ValidateFormData(new[]
                                                                   {
                                                                       new ValidationItem(this.txtRuleName, this.lblRuleName, true, false, 254),
                                                                       new ValidationItem(this.cmbRuleType, this.lblRuleType, true, false, 254),
                                                                       new ValidationItem(this.cmbEventType, this.lblEventType, true, false, 254),
                                                                   });

                    errorMessages.AddRange(validationMessages);

                    // This check is separate from ValidateFormData, so a name over 254 characters
                    // that contains * gets both messages.
                    if (this.txtRuleName.Value.Contains("*"))
                    {
                        errorMessages.Add(LanguageManager.TranslateKey("EVVILIX", "* is not allowed in rule names."));
                        this.lblRuleName.ForegroundColor = System.Drawing.Color.Red;
                        this.SetFocus(this.txtRuleName);
                    }

                    // With no event type the switch below matches no case and only the checks
                    // above apply.
                    int? eventType = null;
                    if (!string.IsNullOrEmpty(this.cmbEventType.Value))
                    {
                        eventType = int.Parse(this.cmbEventType.Value);
                    }

                    validationMessages = new List<string>();

                    // The event key decides which location fields are required and which must stay
                    // empty; keys not listed add no further checks.
                    switch (eventType)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 28:
                            validationMessages = this.ValidateFormData(new[]
                                                                       {
                                                                           new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                                                                       });
                            break;

                        // Keys 8 and 9 require form type, item and column.
                        case 8:
                        case 9:
                            validationMessages = this.ValidateFormData(new[]
                                                                       {
                                                                           new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                                                                           new ValidationItem(this.txtItemUID, this.lblItemUID, true, false, 254),
                                                                           new ValidationItem(this.txtColumnUID, this.lblColumnUID, true, false, 254),
                                                                       });
                            break;

                        // Key 11 requires form type and item, while the column must be empty.
                        case 11:
                            validationMessages = this.ValidateFormData(new[]
                            {
                                new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                                new ValidationItem(this.txtItemUID, this.lblItemUID, true, false, 254),
                                new ValidationItem(this.txtColumnUID, this.lblColumnUID, false, true, 254)
                            });
                            break;

                        // -4 Designer LayoutDef
                        // -5 Designer PrintDef
                        // -6 Designer Queue
                        // -7 FormDataModify
                        case -7:
                        case -6:
                        case -5:
                        case -4:
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                        case 22:
                        case 32:
                        case 33:
                        case 34:
                        case 35:
                            // These keys need only a form type; item and column must stay empty.
                            validationMessages = this.ValidateFormData(new[]
                                                                       {
                                                                           new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                                                                           new ValidationItem(this.txtItemUID, this.lblItemUID, false, true, 254),
                                                                           new ValidationItem(this.txtColumnUID, this.lblColumnUID, false, true, 254),
                                                                       });
                            break;

                        // Value changed (-2) and key 27 need form type and item; the column is not
                        // checked.
                        case -2:
                        case 27:
                            validationMessages = this.ValidateFormData(new[]
                                                                       {
                                                                           new ValidationItem(this.txtFormType, this.lblFormType, true, false, 254),
                                                                           new ValidationItem(this.txtItemUID, this.lblItemUID, true, false, 254),
                                                                       });
                            break;
                    }

                    errorMessages.AddRange(validationMessages);

                    // All messages are joined one per line into a single box.
                    if (errorMessages.Count > 0)
                    {
                        var outputMessage = new StringBuilder();
                        foreach (var validationMessage in errorMessages)
                        {
                            outputMessage.AppendLine(validationMessage);
                        }

                        MessageBox.Show(outputMessage.ToString(), OK);
                        e.ExecuteSAPAction = false;
                        return;
                    }
                    else
                    {
                        // A new rule gets the next free object key before it is saved, and the
                        // code returned by SaveDTO goes into the rule code field, where
                        // FormDataUpdated looks up the link.
                        if (e.Form.Mode == FormModes.Add)
                        {
                            this.txtObjectKey.Value = OptimizerUDOLink.GetNextAvailableObjectKey();
                            this.txtRuleCode.Value = this.SaveDTO(null);
                        }
                        else if (this.form.Mode == FormModes.Update)
                        {
                            // An update reloads the stored rule first so SaveDTO overwrites only
                            // what the controls hold.
                            var dto = new UtilityDTO(this.txtRuleCode.Value);
                            dto.Load();

                            this.SaveDTO(dto);
                        }
                    }
                }

                // Reached when validation passed or the form was in neither add nor update mode;
                // the early return above skips it.
                this.ignoreRuleTypeChange = true;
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
                this.btnUpdate.Enabled = true;
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// After a successful add the form is reopened on the new rule. Updates need no extra step
        /// here.
        /// </summary>
        private void FormDataUpdated(FormData e)
        {
            try
            {
                this.form.Freeze(true);

                if (e.FormDataEventType == Form.FormDataType.Add)
                {
                    // Disabled for the wait; the polling thread enables it again before showing
                    // the rule.
                    this.btnUpdate.Enabled = false;

                    // The link is looked up on the calling thread, by the code stored during
                    // validation, before the polling starts.
                    var link = OptimizerUDOLink.GetByRuleCode(this.txtRuleCode.Value);

                    var thread = new ThreadStart(() =>
                    {
                        try
                        {
                            // Each pass sleeps 100 ms; the wait ends only when the object key
                            // field reads empty or reading it throws.
                            while (!string.IsNullOrEmpty(this.txtObjectKey.Value))
                            {
                                Thread.Sleep(100);
                            }

                            this.fixedRuleType = false;
                            this.cmbRuleType.Enabled = true;
                            this.btnUpdate.Enabled = true;

                            // Show(link) runs a find on the new rule's object key, then the form
                            // is set to OK mode.
                            this.Show(link);
                            this.form.Mode = FormModes.OK;
                        }
                        catch (Exception threadEx)
                        {
                            this.HandleException(threadEx);
                        }
                    });

                    var newThread = new Thread(thread);
                    // As a background thread it does not keep the process alive if the add-on
                    // exits during the wait.
                    newThread.IsBackground = true;
                    newThread.Start();
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                this.HandleException(ex);
                // On failure the button is enabled here, since no polling thread was started to do
                // it.
                this.btnUpdate.Enabled = true;
            }
            finally
            {
                // Focus returns to the rule name after both add and update.
                this.txtRuleName.Active = true;
                this.form.Freeze(false);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by the caller before Show; copied into the form type field after the reset.
        /// </summary>
        public string FormType { get; set; }

        /// <summary>
        /// Position and size are read straight from the underlying form.
        /// </summary>
        public int Left
        {
            get
            {
                return this.form.Left;
            }
        }

        public int Width
        {
            get
            {
                return this.form.Width;
            }
        }

        public int Height
        {
            get
            {
                return this.form.Height;
            }
        }

        public int Top
        {
            get
            {
                return this.form.Top;
            }
        }

        #endregion

        /// <summary>
        /// dtoCode is not used. An OK form is set to update mode so that the new permission is
        /// written by the next SaveDTO. An add mode form stays in add mode.
        /// </summary>
        public void PermissionUpdate(string dtoCode, string value)
        {
            try
            {
                this.permission = value;
                if (this.form.Mode == FormModes.OK)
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
        }

        #region Nested Classes

        /// <summary>
        /// One control to check, with the label that is coloured red and supplies the message text.
        /// Mandatory and MustBeEmpty exclude each other, which the constructor enforces by
        /// throwing. MaxLength is compared with the value's length, so a value exactly that long
        /// passes.
        /// </summary>
        private class ValidationItem
        {
            public Item Item { get; set; }

            public Label Label { get; set; }

            public string ItemDescription { get; set; }

            public bool Mandatory { get; set; }

            public bool MustBeEmpty { get; set; }

            public int MaxLength { get; set; }

            public ValidationItem(Item item, Label label, bool mandatory, bool mustBeEmpty, int maxLength)
            {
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
    }
}
