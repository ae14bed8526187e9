/*
 * Shows the field-optimizer rules stored in [@LANVAVEL_FIELD] as an editable grid and keeps one
 * UtilityDTO per row, matched through the hidden Code column. GetOptimizerForm hands out a single
 * instance held in the static oForm. The constructor loads the XML layout through ShowForm and
 * then fills dtoList through FillList, while SetGrid, SetColumns and RegisterHandler implement
 * ACustomizeForm's abstract members. Every column handler reads the changed cell, copies it into
 * the matching DTO and passes that DTO to AddDTO, which stamps it and queues it once in the
 * inherited updateList. AddRow, DeleteRow and FillDTOValues keep grid rows, maxRowIndex and
 * dtoList aligned, and RefreshUserRules turns the active DTOs into IType rule objects for the
 * OptimizerEventHandler.
 */
namespace JalteTix.View
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using JalteTix.Logic;
    using JalteTix.Logic.EasyFunction;
    using JalteTix.Logic.FieldOptimizer;
    using JalteTix.Logic.Optimizer;
    using JalteTix.Logic.RowFunction;
    using SwissAddonFramework;
    using SwissAddonFramework.DI;
    using SwissAddonFramework.Language;
    using SwissAddonFramework.Messaging;
    using SwissAddonFramework.UI.Components;
    using SwissAddonFramework.UI.Dialogs;
    using SwissAddonFramework.UI.EventHandling.ItemEvents;
    using SwissAddonFramework.UI.EventHandling.MenuEvents;
    using SwissAddonFramework.Utils;
    using Action = JalteTix.Logic.FieldOptimizer.Action;
    using Event = SwissAddonFramework.UI.EventHandling.Global.Event;

    /// <summary>
    /// This class represents the Optimizer form.
    /// </summary>
    internal class OptimizerForm : ACustomizeForm
    {
        /// <summary>
        /// The list of DTO's shown in the grid.
        /// </summary>
        private Dictionary<string, UtilityDTO> dtoList;

        /// <summary>
        /// If this form is open, this reference contains the only instance of this form.
        /// </summary>
        public static OptimizerForm oForm;

        /// <summary>
        /// The instance of ItemWizard this form uses.
        /// </summary>
        public ItemWizard wizard;

        /// <summary>
        /// The button to switch the wizard mode on or off.
        /// </summary>
        public Button buttonWizard;

        static OptimizerForm()
        {
        }

        /// <summary>
        /// Open the Optimizer form if it was not already open.
        /// </summary>
        /// <returns>The form.</returns>
        public static OptimizerForm GetOptimizerForm()
        {
            // A visible form of type COR_CUSTOM_FO2 blocks this form from opening. The caller then
            // gets null and must cope with it, because no instance is created or shown.
            if (IsNewOptimizerFormOpen())
            {
                MessageBox.Show("Please close the existing Optimizer form first.", "OK");
                return null;
            }

            // oForm is null before the first open and after a failed ShowForm. It is also null
            // after the fourth RegisterRowMenus callback has cleared it. Because the constructor
            // assigns oForm itself, the new instance is returned directly here.
            if (oForm == null)
            {
                return new OptimizerForm();
            }
            else
            {
                // An existing instance is only made visible again. Its grid, dtoList and pending
                // lists are left as they were and are not reloaded.
                oForm.form.Visible = true;
            }

            return oForm;
        }

        /// <summary>
        /// Creates a new instance of the OptimizerForm class.
        /// </summary>
        private OptimizerForm()
        {
            // The wizard is bound to this instance before the layout is loaded, so it exists even
            // when ShowForm fails.
            this.wizard = new ItemWizard(this);
            // oForm is assigned before ShowForm runs so that a failed load inside ShowForm can
            // reset it to null again.
            oForm = this;
            // When loading fails, the constructor still finishes and returns an object, but
            // FillList is skipped, so dtoList stays null.
            if (!this.ShowForm())
            {
                return;
            }

            // FillList needs the loaded layout because it may clear grid.DataTable when no rules
            // exist.
            this.FillList();
        }

        /// <summary>
        /// Loads the form from its XML definition and colors the legend labels.
        /// </summary>
        /// <returns>If the form could be shown.</returns>
        protected override bool ShowForm()
        {
            try
            {
                // The layout XML is read from the Constants.XMLPATH folder.
                string settingsPath = Constants.XMLPATH + "Settings.xml";
                // The base overload builds the form from the XML file. On failure the static
                // reference is cleared so that the next GetOptimizerForm call builds a fresh
                // instance.
                if (!this.ShowForm(settingsPath))
                {
                    oForm = null;
                    return false;
                }

                // The legend labels get the same color constants that SetColumns gives the column
                // groups. Blue marks the basic fields, red the warning fields, light grey the base
                // fields, green the trigger fields and dark grey the expression, refresh,
                // permission and error fields.
                Label labelBlue = (Label)this.form.Items["L_Blue"];
                labelBlue.BackgroundColor = Constants.COLOR_BLUE;
                Label labelRed = (Label)this.form.Items["L_Red"];
                labelRed.BackgroundColor = Constants.COLOR_RED;
                Label labelWhite = (Label)this.form.Items["L_White"];
                labelWhite.BackgroundColor = Constants.COLOR_LIGHTGREY;
                Label labelGreen = (Label)this.form.Items["L_Green"];
                labelGreen.BackgroundColor = Constants.COLOR_GREEN;
                Label labelDark = (Label)this.form.Items["L_Dark"];
                labelDark.BackgroundColor = Constants.COLOR_DARKGREY;
                return true;
            }
            catch (Exception e)
            {
                // Any exception, such as a missing legend label in the layout, is logged and
                // reported as false, so the constructor skips FillList.
                ModuleUtils.Log(e);
                return false;
            }
            finally
            {
                // The form is unfrozen in every outcome, including the return paths inside the try
                // block.
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Figures out the correct type of rule the give entry is and load it's correct settings.
        /// These settings are then returned to the caller.
        /// </summary>
        /// <param name="entry">The current entry you want to create the settings file from.</param>
        /// <returns>A complete settings file.</returns>
        private static Settings GetSettings(UtilityDTO entry)
        {
            // Builds a Settings object by copying the DTO's properties group by group in the order
            // shown. The first call hands over the record key and the expression type.
            Settings settings = new Settings();

            settings.SetSettings(entry.Code, entry.ExpressionType);
            // The general group carries the rule name, action, warning and error display flags and
            // the active flag.
            settings.SetSettingsGeneral(
                entry.RuleName, 
                entry.Action, 
                entry.DisplayWarning, 
                entry.WarningText, 
                entry.WarningBox, 
                entry.WarningStatus, 
                entry.ErrorBox, 
                entry.ErrorStatus, 
                entry.IsActive);
            // The basis group holds the form type, item UID and column that the trigger fields are
            // compared against.
            settings.SetSettingsBase(entry.FormTypeBasis, entry.ItemUIDBasis, entry.ColumnBasis);
            // The trigger group describes which form, item, column, event, before/after phase,
            // inner-event flag and form mode fire the rule.
            settings.SetSettingsTrigger(
                entry.FormType, 
                entry.ItemUID, 
                entry.Column, 
                entry.EventType, 
                entry.BeforeEvent, 
                entry.InnerEventFlag, 
                entry.FormMode);
            // Expression is the full rule text kept in the DTO, not the placeholder shown in the
            // grid.
            settings.SetSettingsExpression(entry.Expression, entry.RefreshItem, entry.Permission);
            return settings;
        }

        /// <summary>
        /// Get the type of the rule to use.
        /// </summary>
        /// <param name="exType">The current exression type to work with.</param>
        /// <returns>The type of rule to use.</returns>
        /// <exception cref="Exception">If the type is not found.</exception>
        private static IType GetType(ExpressionType exType)
        {
            IType result = null;
            // Picks the rule implementation that will run the DTO's Expression. A new instance is
            // returned on each call, so every active rule gets its own object.
            switch (exType)
            {
                case ExpressionType.CSCODE:
                    result = new JalteTix.Logic.FieldOptimizer.Types.CSCode();
                    break;
                case ExpressionType.SQL:
                    result = new JalteTix.Logic.FieldOptimizer.Types.SQL();
                    break;
                case ExpressionType.VBCODE:
                    result = new JalteTix.Logic.FieldOptimizer.Types.VBCode();
                    break;
                case ExpressionType.EASYFUNCTION:
                // EasyFunction and RowFunction rules share the CSCode type. Their Expression is
                // the text that ShowCodeEditor produces with
                // CustomizeCodeGenerator.CreateOptimizerCode, not hand-written code.
                case ExpressionType.ROWFUNCTION:
                    result = new JalteTix.Logic.FieldOptimizer.Types.CSCode();
                    break;
                case ExpressionType.REGEX:
                    result = new JalteTix.Logic.FieldOptimizer.Types.RegEx();
                    break;
                default:
                    // Any other value throws, for example an integer read from the table that
                    // matches no ExpressionType member. RefreshUserRules does not catch this, so
                    // building its entry list stops there.
                    throw new Exception("No type found");
            }

            return result;
        }

        /// <summary>
        /// Checks if a new OptimizerForm is already open.
        /// </summary>
        /// <returns>If a new OptimizerForm is already open.</returns>
        private static bool IsNewOptimizerFormOpen()
        {
            // Scans every form currently known to the framework.
            List<Form> forms = Form.GetAllForms();
            return forms.Exists(delegate(Form formToCompare)
            {
                // Only a visible form with exactly this type string counts. A hidden one does not
                // block opening this form.
                return formToCompare.Type == "COR_CUSTOM_FO2" && formToCompare.Visible;
            });
        }

        #region Abstract Method Implementations

        /// <summary>
        /// Set the SQL Query to load data for the form, and pass it on to be set.
        /// </summary>
        protected override void SetGrid()
        {
            // Each alias in this query becomes the column name used by SetColumns and by every
            // grid.GetValue call. Expression and Permission are filled with the constant
            // placeholders EDITTEXT and PERMISSIONTEXT, and their real values live only in the
            // DTOs. Rows whose U_DeletedF is 'Y' are left out, NULL error flags become '', and
            // rows are sorted by rule name.
            string sqlString = QueryUtils.FormatQuery(@"
                SELECT 
                    [Code] AS [Code],
                    [U_Active] AS [Active],
                    [U_RuleName] AS [RuleName],
                    [U_Type] AS [Type],
                    [U_Action] AS [Action],
                    [U_Warning] AS [Only Warning],
                    [U_WarningText] AS [WarningText],
                    [U_WarningBox] AS [WarningBox],
                    [U_WarningStatus] AS [WarningStatus],
                    [U_FormTypeBasis] AS [FormTypeBasis],
                    [U_ItemUIDBasis] AS [ItemUIDBasis],
                    [U_ColumnBasis] AS [ColumnBasis],
                    [U_FormType] AS [FormType],
                    [U_ItemUID] AS [ItemUID],
                    [U_Column] AS [Column],
                    [U_EventType] AS [EventType],
                    [U_Before] AS [Before],
                    [U_InnerEvent] AS [InnerEvent],
                    [U_Mode] AS [Mode],
                    '" + Constants.EDITTEXT + @"' AS [Expression],
                    [U_Refresh] AS [Refresh],
                    '" + Constants.PERMISSIONTEXT + @"' AS [Permission],
                    ISNULL([U_ErrorBox],'') AS [ErrorBox],
                    ISNULL([U_ErrorStatus],'') AS [ErrorStatus]
                    FROM [@LANVAVEL_FIELD] 
                    WHERE ISNULL([U_DeletedF], 'N') != 'Y' 
                    ORDER BY [U_RuleName]");
            // The base class runs the query and binds the result to the grid.
            this.SetGrid(sqlString);
        }

        /// <summary>
        /// Set the properties on the grid.
        /// </summary>
        protected override void SetColumns()
        {
            try
            {
                // Titles are set through the base helper, keyed by the query aliases, before any
                // column type is changed.
                this.SetColumnTitle("Active");
                this.SetColumnTitle("RuleName");
                this.SetColumnTitle("Type");
                this.SetColumnTitle("Action");
                this.SetColumnTitle("Only Warning");
                this.SetColumnTitle("WarningText");
                this.SetColumnTitle("WarningBox");
                this.SetColumnTitle("WarningStatus");
                this.SetColumnTitle("FormTypeBasis");
                this.SetColumnTitle("ItemUIDBasis");
                this.SetColumnTitle("ColumnBasis");
                this.SetColumnTitle("FormType");
                this.SetColumnTitle("ItemUID");
                this.SetColumnTitle("Column");
                this.SetColumnTitle("EventType");
                this.SetColumnTitle("Before");
                this.SetColumnTitle("InnerEvent");
                this.SetColumnTitle("Mode");
                this.SetColumnTitle("Expression");
                this.SetColumnTitle("Column");
                this.SetColumnTitle("Refresh");
                this.SetColumnTitle("Permission");
                this.SetColumnTitle("ErrorBox");
                this.SetColumnTitle("ErrorStatus");

                ((TextEditGridColumn)this.grid.Columns["Expression"].SpecificGridColumn).LinkObjectType = "13";
                // The Expression column shows a link arrow from the LinkObjectType set above, is
                // narrow and is read-only. Its text is edited only through the double-click and
                // link handlers, which open ShowCodeEditor.
                this.grid.Columns["Expression"].Width = 30;
                this.grid.Columns["Expression"].Editable = false;

                ((TextEditGridColumn)this.grid.Columns["Permission"].SpecificGridColumn).LinkObjectType = "13";
                // Permission is configured the same way. Its content is changed through
                // GridPermissionColumnClicked and PermissionLinkPressedBefore, which are
                // registered in RegisterHandler.
                this.grid.Columns["Permission"].Width = 50;
                this.grid.Columns["Permission"].Editable = false;
                // Widens the free-text warning column.
                this.grid.Columns["WarningText"].Width = 100;
                
                // Value = Code, so we can update the correct row/object
                this.grid.Columns["Code"].Visible = false;

                // Type can only be Displayed as combobox
                this.grid.Columns["Type"].Type = GridColumn.Types.ComboBox;
                // The combo stores the enum's integer value as its key and shows the member name.
                // This lets Type_Selected turn the selected key straight back into an
                // ExpressionType with int.Parse.
                ComboBoxGridColumn typeBox = (ComboBoxGridColumn)this.grid.Columns["Type"].SpecificGridColumn;
                typeBox.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] typeValues = Enum.GetNames(typeof(ExpressionType));
                // The (int[]) cast requires an int-based enum. Enum.GetNames and Enum.GetValues
                // both return members sorted by value, so index i of typeValues and typeKeys names
                // the same member.
                int[] typeKeys = (int[])Enum.GetValues(typeof(ExpressionType));
                for (int i = 0; i < typeValues.Length; i++)
                {
                    typeBox.ValidValues.Add(typeKeys[i].ToString(), typeValues[i]);
                }
                
                // Action can only be Displayed as Combobox
                this.grid.Columns["Action"].Type = GridColumn.Types.ComboBox;
                // Action uses the same key/name scheme, read back by Action_Selected.
                ComboBoxGridColumn actionBox = (ComboBoxGridColumn)this.grid.Columns["Action"].SpecificGridColumn;
                actionBox.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] actionValues = Enum.GetNames(typeof(Action));
                int[] actionKeys = (int[])Enum.GetValues(typeof(Action));
                for (int i = 0; i < actionValues.Length; i++)
                {
                    actionBox.ValidValues.Add(actionKeys[i].ToString(), actionValues[i]);
                }
                
                // Only Warning needs to be Displayed as a Checkbox
                this.grid.Columns["Only Warning"].Type = GridColumn.Types.CheckBox;
                // In these checkbox columns a checked cell reads as "Y", which the click handlers
                // compare against.
                this.grid.Columns["WarningBox"].Type = GridColumn.Types.CheckBox;
                this.grid.Columns["WarningStatus"].Type = GridColumn.Types.CheckBox;
                this.grid.Columns["ErrorBox"].Type = GridColumn.Types.CheckBox;
                this.grid.Columns["ErrorStatus"].Type = GridColumn.Types.CheckBox;
                this.grid.Columns["Active"].Type = GridColumn.Types.CheckBox;

                // EventType
                this.grid.Columns["EventType"].Type = GridColumn.Types.ComboBox;
                ComboBoxGridColumn eventBox = (ComboBoxGridColumn)this.grid.Columns["EventType"].SpecificGridColumn;
                eventBox.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                // Event type entries are built by parsing each name back to its integer value.
                // Value 0 is left out of the list.
                foreach (string s in Enum.GetNames(typeof(Event.EventTypes)))
                {
                    // Enum.Parse returns the member for this name, and its integer value becomes
                    // the combo key.
                    int i = (int)Enum.Parse(typeof(Event.EventTypes), s);
                    if (i != 0)
                    {
                        eventBox.ValidValues.Add(i.ToString(), s);
                    }
                }

                 // These negative keys are extra choices that are not Event.EventTypes members.
                 // EventType_Selected still casts them to SAPbouiCOM.BoEventTypes, so a DTO can
                 // hold, for example, -2 for "Value changed".
                 eventBox.ValidValues.Add("-2", "Value changed");
                 eventBox.ValidValues.Add("-3", "StartUp");
                 eventBox.ValidValues.Add("-4", "Designer LayoutDef");
                 eventBox.ValidValues.Add("-5", "Designer PrintDef");
                 eventBox.ValidValues.Add("-6", "Designer Queue");
                 eventBox.ValidValues.Add("-7", "FormDataModify");
                 eventBox.ValidValues.Add("-8", "FormLoadCompleted");

                // Before/Inner
                this.grid.Columns["Before"].Type = GridColumn.Types.CheckBox;
                this.grid.Columns["InnerEvent"].Type = GridColumn.Types.CheckBox;

                // Mode
                this.grid.Columns["Mode"].Type = GridColumn.Types.ComboBox;
                ComboBoxGridColumn modeBox = (ComboBoxGridColumn)this.grid.Columns["Mode"].SpecificGridColumn;
                modeBox.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                // Form modes use the same key/name pairing as Type and Action. FormMode_Selected
                // parses the key back into ModeComponent.FormModes.
                string[] modeValues = Enum.GetNames(typeof(ModeComponent.FormModes));
                int[] modeKeys = (int[])Enum.GetValues(typeof(ModeComponent.FormModes));
                for (int i = 0; i < modeValues.Length; i++)
                {
                    modeBox.ValidValues.Add(modeKeys[i].ToString(), modeValues[i]);
                }

                // added here because a dummy for mode was needed
                modeBox.ValidValues.Add("-2", "MODIFY");
                
                // Refresh
                this.grid.Columns["Refresh"].Type = GridColumn.Types.CheckBox;

                // Basis Background Color
                this.grid.Columns["RuleName"].BackgroundColor = Constants.COLOR_BLUE;
                // These colors match the legend labels colored in ShowForm.
                this.grid.Columns["Type"].BackgroundColor = Constants.COLOR_BLUE;
                this.grid.Columns["Action"].BackgroundColor = Constants.COLOR_BLUE;

                // Warning Background Color
                this.grid.Columns["Only Warning"].BackgroundColor = Constants.COLOR_RED;
                this.grid.Columns["WarningText"].BackgroundColor = Constants.COLOR_RED;
                this.grid.Columns["WarningBox"].BackgroundColor = Constants.COLOR_RED;
                this.grid.Columns["WarningStatus"].BackgroundColor = Constants.COLOR_RED;

                // General Background Color
                this.grid.Columns["Active"].BackgroundColor = Constants.COLOR_BLUE;

                // Base Background Color
                this.grid.Columns["FormTypeBasis"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                this.grid.Columns["ItemUIDBasis"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                this.grid.Columns["ColumnBasis"].BackgroundColor = Constants.COLOR_LIGHTGREY;

                // General Trigger Background Color
                this.grid.Columns["FormType"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["ItemUID"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["Column"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["EventType"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["Before"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["InnerEvent"].BackgroundColor = Constants.COLOR_GREEN;
                this.grid.Columns["Mode"].BackgroundColor = Constants.COLOR_GREEN;

                // Expression Background Color
                this.grid.Columns["Expression"].BackgroundColor = Constants.COLOR_DARKGREY;

                // Refresh Background Color
                this.grid.Columns["Refresh"].BackgroundColor = Constants.COLOR_DARKGREY;
                this.grid.Columns["Permission"].BackgroundColor = Constants.COLOR_DARKGREY;

                // Error Trigger Background Color
                this.grid.Columns["ErrorBox"].BackgroundColor = Constants.COLOR_DARKGREY;
                this.grid.Columns["ErrorStatus"].BackgroundColor = Constants.COLOR_DARKGREY;
                this.grid.Columns["ErrorBox"].Width = 50;
                this.grid.Columns["ErrorStatus"].Width = 50;

                // define settings for external matrix tool
                SAPbouiCOM.FormSettings settings = SwissAddonFramework.B1Connector.GetB1Connector()
                    .Application.Forms.Item(this.form.UniqueID)
                    .Settings;
                // The B1 application's form settings are fetched by this form's UniqueID and
                // pointed at the grid through MatrixUID.
                settings.Enabled = true;
                settings.MatrixUID = this.grid.UniqueID;
            }
            catch (Exception e)
            {
                // All configuration steps share one try block, so a failure logs the error and
                // leaves the later columns unconfigured.
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Set the Complete List of DTO's.
        /// </summary>
        /// <returns>If the switch was successful.</returns>
        protected override bool FillList()
        {
            try
            {
                // Both pending lists are replaced, so reloading drops any unsaved updates or
                // deletions tracked so far.
                this.updateList = new List<ILogicDTO>();
                this.deleteList = new List<ILogicDTO>();
                this.maxRowIndex = 0;
                // The dictionary is keyed by rule Code, the same value every handler reads from
                // the hidden Code column to find its DTO.
                this.dtoList = UtilityDTO.GetUtilities();
                // maxRowIndex is the grid index that AddRow writes the next new row into. For
                // example, 5 loaded rules occupy rows 0 to 4, so the next row is 5.
                this.maxRowIndex = this.dtoList.Count;
                if (this.maxRowIndex == 0)
                {
                    // With no rules, the grid is emptied so that the first row AddRow appends
                    // lands at index 0.
                    this.grid.DataTable.Rows.Clear();
                }

                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                return true;
            }
        }

        /// <summary>
        /// Registers the handlers of the grid columns, the buttons and the row menu entries.
        /// </summary>
        protected override void RegisterHandler()
        {
            // Each editable column gets a handler that copies its cell into the DTO. Where two
            // handlers are given, the first runs before the change and can cancel it through
            // ExecuteSAPAction, and the second runs after it.
            this.grid.Columns["RuleName"].AddHandler_Validate(ModeComponent.FormModes.All, this.Name_Validate, null);
            // Type_SelectedBefore can refuse the change before Type_Selected stores the new type.
            this.grid.Columns["Type"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.Type_SelectedBefore, this.Type_Selected);
            this.grid.Columns["Action"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.Action_Selected);
            this.grid.Columns["Only Warning"].AddHandler_Click(ModeComponent.FormModes.All, this.Warning_Clicked);
            this.grid.Columns["WarningText"].AddHandler_Validate(ModeComponent.FormModes.All, this.WarningText_Validate, null);
            this.grid.Columns["WarningBox"].AddHandler_Click(ModeComponent.FormModes.All, this.WarningBox_Clicked);
            this.grid.Columns["WarningStatus"].AddHandler_Click(ModeComponent.FormModes.All, this.WarningStatus_Clicked);
            this.grid.Columns["ErrorBox"].AddHandler_Click(ModeComponent.FormModes.All, this.ErrorBox_Clicked);
            this.grid.Columns["ErrorStatus"].AddHandler_Click(ModeComponent.FormModes.All, this.ErrorStatus_Clicked);
            // Active_Validate can cancel an activation before Active_Clicked stores the value.
            this.grid.Columns["Active"].AddHandler_Click(ModeComponent.FormModes.All, this.Active_Validate, this.Active_Clicked);
            this.grid.Columns["FormTypeBasis"].AddHandler_Validate(ModeComponent.FormModes.All, this.FormTypeBasis_Validate, null);
            this.grid.Columns["ItemUIDBasis"].AddHandler_Validate(ModeComponent.FormModes.All, this.ItemUIDBasis_Validate, null);
            this.grid.Columns["ColumnBasis"].AddHandler_Validate(ModeComponent.FormModes.All, this.ColumnBasis_Validate, null);
            this.grid.Columns["FormType"].AddHandler_Validate(ModeComponent.FormModes.All, this.FormType_Validate, null);
            this.grid.Columns["ItemUID"].AddHandler_Validate(ModeComponent.FormModes.All, this.ItemUID_Validate, null);
            this.grid.Columns["Column"].AddHandler_Validate(ModeComponent.FormModes.All, this.Column_Validate, null);
            this.grid.Columns["EventType"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.EventType_Selected);
            this.grid.Columns["Before"].AddHandler_Click(ModeComponent.FormModes.All, this.Before_Clicked);
            this.grid.Columns["InnerEvent"].AddHandler_Click(ModeComponent.FormModes.All, this.InnerEvent_Clicked);
            this.grid.Columns["Mode"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.FormMode_Selected);
            this.grid.Columns["Refresh"].AddHandler_Click(ModeComponent.FormModes.All, this.Refresh_Clicked);
            // Expression and Permission react only to double-clicks and link presses, because the
            // columns are read-only.
            this.grid.Columns["Expression"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridExpressionColumnClicked, null);
            this.grid.Columns["Expression"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.LinkPressedBefore, null);
            this.grid.Columns["Permission"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridPermissionColumnClicked, null);
            this.grid.Columns["Permission"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.PermissionLinkPressedBefore, null);

            // On resize the grid columns are re-fitted.
            this.form.AddHandler_Resize(ModeComponent.FormModes.All, this.FormResizeAfter);
            // The button with UID "1" is routed to ButtonUpdateClicked.
            Button.GetFromUID(this.form, "1").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonUpdateClicked, null);
            Button.GetFromUID(this.form, "B_ADD").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonAddClicked);
            Button.GetFromUID(this.form, "B_DEL").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonDelClicked);
            // The wizard button is kept in a field so that ButtonWizardClicked can change its
            // caption.
            this.buttonWizard = Button.GetFromUID(this.form, "B_WIZARD");
            this.buttonWizard.AddHandler_Click(ModeComponent.FormModes.All, this.ButtonWizardClicked);
            Button.GetFromUID(this.form, "B_EVLOG").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonEventLogClicked);
            Button.GetFromUID(this.form, "B_SWITCH").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonSwitchClicked, null);

            // The row menu callbacks are registered. The fourth callback sets oForm to null, after
            // which GetOptimizerForm builds a new instance.
            this.RegisterRowMenus(this.RowAddClicked, this.RowDelClicked, this.RowDuplicateClicked, () => oForm = null);
        }

        #endregion

        #region Handlers
        /// <summary>
        /// Validates input for rule name.
        /// Prevents entered values exceeding max length.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Name_Validate(Validate eventVal)
        {
            // Validate events without a change are ignored, so just leaving a cell does not queue
            // the DTO.
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                // GetValue returns the cell text after the edit.
                string newName = this.grid.GetValue("RuleName", eventVal.Row);
                // The rule name may have at most 50 characters. A 50-character name is accepted,
                // while a 51-character name shows the message and is rejected.
                if (newName.Length > 50)
                {
                    MessageBox.Show(
                            LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"),
                            "OK");
                    // Cancelling keeps the grid from accepting the value, and the DTO is never
                    // touched.
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                // The DTO is found by the row's hidden Code. An unknown code throws, and the catch
                // below logs it.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].RuleName = newName;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Ensure user cant do the wrong thing.
        /// </summary>
        /// <param name="eventVal">The combo box event.</param>
        private void Type_SelectedBefore(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            int type = -1;
            // In this before-handler the cell still holds the old type. If it does not parse as an
            // integer, the change is allowed.
            string val = this.grid.GetValue("Type", eventVal.Row);

            if (int.TryParse(val, out type))
            {
                // Leaving EasyFunction or RowFunction is refused. For those types, Expression and
                // EasyFunctionRule come from the generator in ShowCodeEditor.
                if (type == (int)ExpressionType.EASYFUNCTION)
                {
                    eventVal.ExecuteSAPAction = false;
                    MessageBox.Show(
                            "You cannot change from EasyFunction.",
                            "OK");
                    return;
                }
                else if (type == (int)ExpressionType.ROWFUNCTION)
                {
                    eventVal.ExecuteSAPAction = false;
                    MessageBox.Show(
                            "You cannot change from RowFunction.",
                            "OK");
                    return;
                }
            }
        }

        /// <summary>
        /// Validates input for rule type.
        /// </summary>
        /// <param name="eventVal">The combo box event.</param>
        private void Type_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string type = this.grid.GetValue("Type", eventVal.Row);
                // The combo key is the enum's integer value, as set up in SetColumns, so parsing
                // and casting restores the ExpressionType.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ExpressionType =
                    (ExpressionType)int.Parse(type);
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for rule action.
        /// </summary>
        /// <param name="eventVal">The combo box event.</param>
        private void Action_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string action = this.grid.GetValue("Action", eventVal.Row);
                // The key parsed here is the integer value added to the Action combo in
                // SetColumns.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].Action = (Action)int.Parse(action);
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }
        
        private void Warning_Clicked(Click eventVal)
        {
            try
            {
                // Row is negative when the column header is clicked. Header clicks change nothing
                // here.
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string warning = this.grid.GetValue("Only Warning", eventVal.Row);
                // Only the exact value "Y" counts as checked. Anything else, including an empty
                // cell, becomes false.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].DisplayWarning = warning == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for the warning text box.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void WarningText_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string warningText = this.grid.GetValue("WarningText", eventVal.Row);
                // The warning text is stored as entered, with no length check.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].WarningText = warningText;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates the warning box checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void WarningBox_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string warning = this.grid.GetValue("WarningBox", eventVal.Row);
                // Read after the click, so the cell already shows the new state.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].WarningBox = warning == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates the Error box checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void ErrorBox_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string error = this.grid.GetValue("ErrorBox", eventVal.Row);
                // Same "Y" rule as the warning checkboxes, applied to the error box flag.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ErrorBox = error == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates the warning status checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void WarningStatus_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string warning = this.grid.GetValue("WarningStatus", eventVal.Row);
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].WarningStatus = warning == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates the Error status checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void ErrorStatus_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string error = this.grid.GetValue("ErrorStatus", eventVal.Row);
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ErrorStatus = error == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates Is Active checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Active_Validate(Click eventVal)
        {
            try
            {
                // This handler runs before the checkbox toggles. A current value other than "Y"
                // therefore means the rule is about to be switched on, and only that direction is
                // checked.
                bool check = this.grid.GetValue("Active", eventVal.Row) != "Y";

                if (check)
                {
                    string code = this.grid.GetValue("Code", eventVal.Row);
                    // Single quotes are doubled so the code can be placed inside the SQL string
                    // literal.
                    string safeCode = (code ?? string.Empty).Replace("'", "''");
                    // The rule's module dependency comes from the database, not from the DTO.
                    // ISNULL turns a missing value into ''.
                    string query = QueryUtils.FormatQuery(string.Format("SELECT ISNULL([U_Dependency],'') FROM [@LANVAVEL_FIELD] WHERE [Code] = '{0}'", safeCode));
                    object moduleCode = SQL.ExecuteScalar(query);
                    // A null result is treated as no dependency.
                    string moduleCodeStr = moduleCode != null ? (string)moduleCode : string.Empty;

                    // Module dependency has been specified and the module is not loaded
                    if (!string.IsNullOrEmpty(moduleCodeStr) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(moduleCodeStr))
                    {
                        // The message names the module code that is not present in
                        // Global.LoadedModules.
                        string errMessage = string.Format("Rule cannot be activated because a dependent module has not been loaded: {0}", moduleCodeStr);
                        StatusBar.WriteError(errMessage);

                        // Do not allow the value of the checkbox to change
                        eventVal.ExecuteSAPAction = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to the shared base error handler rather than only logged.
                ACustomizeForm.HandleError("Error while clicking Active", ex);
            }
        }

        /// <summary>
        /// Validates Is Active checkbox.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Active_Clicked(Click eventVal)
        {
            try
            {
                // The form is frozen because the header path may write every row. The finally
                // block unfreezes it even after the early return.
                this.form.Freeze(true);
                
                // A header click sets all rows to the opposite of row 0's state. If row 0 is "Y",
                // every row becomes "N" with IsActive false, including rows that were already "N".
                if (eventVal.Row < 0)
                {
                    bool check = this.grid.GetValue("Active", 0) != "Y";
                    string val = check ? "Y" : "N";

                    for (int i = 0; i < this.grid.Rows.Count; i++)
                    {
                        // Each row's cell and DTO are updated together, and every DTO is queued.
                        this.grid.SetValue("Active", i, val);
                        this.dtoList[this.grid.GetValue("Code", i)].IsActive = check;
                        this.AddDTO(this.dtoList[this.grid.GetValue("Code", i)]);
                    }

                    // The form is put into Update mode after the bulk change, and the per-row code
                    // below is skipped.
                    this.form.Mode = ModeComponent.FormModes.Update;
                    return;
                }

                string isActive = this.grid.GetValue("Active", eventVal.Row);
                // For a single row, the after-click value decides IsActive.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].IsActive = isActive == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ACustomizeForm.HandleError("Error while clicking Active", ex);
            }
            finally
            {
                // Runs on every path, so a failed bulk update does not leave the form frozen.
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Validates input for FormType Basis.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void FormTypeBasis_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                // Only FormTypeBasis is stored. The value is not checked against FormType here.
                string formType = this.grid.GetValue("FormTypeBasis", eventVal.Row);
                string formTypes = this.grid.GetValue("FormType", eventVal.Row);

                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].FormTypeBasis = formType;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for ItemUID Basis.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void ItemUIDBasis_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string itemUid = this.grid.GetValue("ItemUIDBasis", eventVal.Row);

                // Stored as entered.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ItemUIDBasis = itemUid;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for ColumnBasis.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void ColumnBasis_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string column = this.grid.GetValue("ColumnBasis", eventVal.Row);

                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ColumnBasis = column;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for FormType.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void FormType_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string formType = this.grid.GetValue("FormType", eventVal.Row);
                string formTypeBasis = this.grid.GetValue("FormTypeBasis", eventVal.Row);

                // When a basis is set, both fields must list the same number of comma-separated
                // form types. For example, basis "139,140" with form type "141" gives 2 against 1
                // and is rejected, while "141,142" is accepted.
                if (!string.IsNullOrEmpty(formTypeBasis))
                {
                    int formTypeBasisLength = formTypeBasis.Split(',').Length;
                    // An empty form type splits into one element, so it matches a basis that lists
                    // a single form type.
                    if (formTypeBasisLength != formType.Split(',').Length)
                    {
                        MessageBox.Show(
                                LanguageManager.T("EVVILIX", "Please specify exact the same number of formtypes!"),
                                "OK");
                        // Cancelling the event keeps the rejected value out of the grid and the
                        // DTO.
                        eventVal.ExecuteSAPAction = false;
                        return;
                    }
                }

                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].FormType = formType;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for ItemUID.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void ItemUID_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string itemUid = this.grid.GetValue("ItemUID", eventVal.Row);

                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].ItemUID = itemUid;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for Column.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Column_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string column = this.grid.GetValue("Column", eventVal.Row);

                // Stored as entered, with no comparison to ColumnBasis.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].Column = column;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }
        
        /// <summary>
        /// Validates input for Event Type.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void EventType_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string evtType = this.grid.GetValue("EventType", eventVal.Row);
                // The key may be a real event type or one of the negative extra entries such as
                // -7. Both are cast to BoEventTypes unchanged.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].EventType =
                    (SAPbouiCOM.BoEventTypes)int.Parse(evtType);
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for Before Event.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Before_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string beforeOut = this.grid.GetValue("Before", eventVal.Row);
                // Checked means the rule fires in the before phase of the event.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].BeforeEvent = beforeOut == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for Inner Event.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void InnerEvent_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string inner = this.grid.GetValue("InnerEvent", eventVal.Row);
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].InnerEventFlag = inner == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for FormMode.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void FormMode_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string mode = this.grid.GetValue("Mode", eventVal.Row);
                // The extra "-2" MODIFY entry is stored the same way as a real form mode.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].FormMode = (ModeComponent.FormModes)int.Parse(mode);
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Validates input for Refresh column.
        /// </summary>
        /// <param name="eventVal">The validate event.</param>
        private void Refresh_Clicked(Click eventVal)
        {
            try
            {
                if (eventVal.Row < 0)
                {
                    return;
                }
                
                string refresh = this.grid.GetValue("Refresh", eventVal.Row);
                // Stores the refresh flag that GetSettings passes on with the expression.
                this.dtoList[this.grid.GetValue("Code", eventVal.Row)].RefreshItem = refresh == "Y" ? true : false;
                this.AddDTO(this.dtoList[this.grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Double clicking the Expression column, opens the code editor.
        /// </summary>
        /// <param name="eventVal">The info about the doubleclick.</param>
        private void GridExpressionColumnClicked(DoubleClick eventVal)
        {
            // The grid's own double-click behaviour is suppressed, so only the editor opens.
            eventVal.ExecuteSAPAction = false;
            this.ShowCodeEditor(eventVal.Row);
        }

        /// <summary>
        /// LinkPressedBefore handler.
        /// </summary>
        /// <param name="eventVal">The EventArgs.</param>
        private void LinkPressedBefore(LinkPressed eventVal)
        {
            // The link arrow also opens the editor, and default link navigation is cancelled.
            eventVal.ExecuteSAPAction = false;
            this.ShowCodeEditor(eventVal.Row);
        }

        /// <summary>
        /// Decide which codeditor should be shown.
        /// </summary>
        /// <param name="row">The row in the grid pressed.</param>
        private void ShowCodeEditor(int row)
        {
            // The real rule text comes from the DTO, because the grid cell only holds the EDITTEXT
            // placeholder. The Type cell is compared with the enum's integer value as a string, so
            // at most one branch runs.
            string expression = this.dtoList[this.grid.GetValue("Code", row)].Expression;
            string code = this.grid.GetValue("Code", row);
            if (this.grid.GetValue("Type", row) == ((int)ExpressionType.CSCODE).ToString())
            {
                if (string.IsNullOrEmpty(expression))
                {
                    // An empty C# rule starts from the optimizer skeleton. The skeleton is stored
                    // only if the user saves.
                    expression = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.Optimizer, RuleSkeleton.Language.CS);
                }

                // The method name is the fixed prefix plus the rule Code, so each rule gets its
                // own name.
                CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, CodeEditor.ParseType.METHOD, "Run_FO_RENROLOR_CUS_" + code, expression, delegate(CodeEditor editor)
                {
                    editor.Save += delegate(string sourcecode)
                    {
                        // The Save callbacks capture code rather than the row. A save still
                        // updates the right DTO after rows have been added or removed.
                        this.form.Mode = ModeComponent.FormModes.Update;
                        this.dtoList[code].Expression = sourcecode;
                        this.AddDTO(this.dtoList[code]);
                    };

                    editor.AppendFormTitle(this.dtoList[this.grid.GetValue("Code", row)].RuleName);
                });
            }
            else if (this.grid.GetValue("Type", row) == ((int)ExpressionType.VBCODE).ToString())
            {
                if (string.IsNullOrEmpty(expression))
                {
                    // VB rules also get a skeleton when empty, in the VB variant.
                    expression = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.Optimizer, RuleSkeleton.Language.VB);
                }

                CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, CodeEditor.ParseType.METHOD, "Run_FO_RENROLOR_CUS_" + code, expression, delegate(CodeEditor editor)
                {
                    editor.Save += delegate(string sourcecode)
                    {
                        this.form.Mode = ModeComponent.FormModes.Update;
                        this.dtoList[code].Expression = sourcecode;
                        this.AddDTO(this.dtoList[code]);
                    };

                    editor.AppendFormTitle(this.dtoList[this.grid.GetValue("Code", row)].RuleName);
                });
            }
            else if (this.grid.GetValue("Type", row) == ((int)ExpressionType.SQL).ToString())
            {
                // SQL rules get no skeleton and no method name, and the editor uses ParseType.ALL.
                CodeEditor.ShowCodeEditor(CodeEditor.Language.SQL, CodeEditor.ParseType.ALL, string.Empty, expression, delegate(CodeEditor editor)
                {
                    editor.Save += delegate(string sourcecode)
                    {
                        this.form.Mode = ModeComponent.FormModes.Update;
                        this.dtoList[code].Expression = sourcecode;
                        this.AddDTO(this.dtoList[code]);
                    };

                    editor.AppendFormTitle(this.dtoList[this.grid.GetValue("Code", row)].RuleName);
                });
            }
            else if (this.grid.GetValue("Type", row) == ((int)ExpressionType.REGEX).ToString())
            {
                // The regex editor gets the current expression. Its Save handler, attached
                // afterwards, writes the result back the same way as the code editors.
                RegExEditor ex = new RegExEditor(expression);
                ex.Save += delegate(string expr)
                {
                    this.form.Mode = ModeComponent.FormModes.Update;
                    this.dtoList[code].Expression = expr;
                    this.AddDTO(this.dtoList[code]);
                };
            }
            else if (this.grid.GetValue("Type", row) == ((int)ExpressionType.EASYFUNCTION).ToString())
            {
                // The Save handler is attached before Show so that a save from the opened form
                // reaches it.
                EasyFunctionsForm easy = new EasyFunctionsForm();

                easy.Save += delegate(string ruleName)
                {
                    this.form.Mode = ModeComponent.FormModes.Update;
                    this.dtoList[code].EasyFunctionRule = ruleName;
                    // The rule name is stored in EasyFunctionRule, and Expression is regenerated
                    // from it. Type_SelectedBefore keeps this rule from switching to another type.
                    this.dtoList[code].Expression = CustomizeCodeGenerator.CreateOptimizerCode(CustomizeCodeGenerator.RuleType.EasyFunction, ruleName);
                    this.AddDTO(this.dtoList[code]);
                };

                string rule = this.dtoList[code].EasyFunctionRule;

                // An existing named rule opens for editing. Otherwise the form opens in OK mode.
                if (!string.IsNullOrEmpty(rule) && EasyFunctionRule.RuleExists(rule))
                {
                    easy.Show(EasyFunctionRule.GetByName(rule));
                }
                else
                {
                    easy.Show(ModeComponent.FormModes.OK);
                }
            }
            else if (this.grid.GetValue("Type", row) == ((int)ExpressionType.ROWFUNCTION).ToString())
            {
                RowFunctionsForm rowFunction = new RowFunctionsForm();

                rowFunction.Save += delegate(string ruleName)
                {
                    this.form.Mode = ModeComponent.FormModes.Update;
                    // RowFunction rules also keep their name in EasyFunctionRule, with code
                    // generated for the RowFunction rule type.
                    this.dtoList[code].EasyFunctionRule = ruleName;
                    this.dtoList[code].Expression = CustomizeCodeGenerator.CreateOptimizerCode(CustomizeCodeGenerator.RuleType.RowFunction, ruleName);
                    this.AddDTO(this.dtoList[code]);
                };

                string rule = this.dtoList[code].EasyFunctionRule;

                // Same choice as EasyFunction, checked against RowFunctionRule.
                if (!string.IsNullOrEmpty(rule) && RowFunctionRule.RuleExists(rule))
                {
                    rowFunction.Show(RowFunctionRule.GetByName(rule));
                }
                else
                {
                    rowFunction.Show(ModeComponent.FormModes.OK);
                }
            }
        }

        /// <summary>
        /// Resizes the grid columns after the form was resized.
        /// </summary>
        /// <param name="eventVal">The resize event.</param>
        private void FormResizeAfter(FormResize eventVal)
        {
            try
            {
                // Freezing hides the intermediate layout while the columns are re-fitted. The
                // finally block always unfreezes.
                eventVal.Form.Freeze(true);
                grid.AutoResizeColumns();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                eventVal.Form.Freeze(false);
            }
        }
        #endregion

        /// <summary>
        /// Checks if formtype contains valid syntax.
        /// </summary>
        /// <param name="val">The string being checked.</param>
        /// <returns><c>true</c> if string is formtype syntax valid, <c>false</c> otherwise.</returns>
        public static bool IsFormTypeValid(string val)
        {
            // Accepts only digits and commas, with no trailing comma. "139,140" passes, while
            // "139," and "139a" fail with a message. An empty string passes because neither test
            // matches.
            if (val.EndsWith(",") || Regex.IsMatch(val, @"[^0-9,]"))
            {
                MessageBox.Show(
                        LanguageManager.T("EVVILIX", "Text contains illegal characters. Only these characters are allowed: ")
                        + "\n" + "0123456789,",
                        "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Row Add click handler. Triggers when clicking "row add" context menu option.
        /// </summary>
        /// <param name="eventVal">The MenuClickEventArgs.</param>
        private void RowAddClicked(MenuClick eventVal)
        {
            try
            {
                // Menu clicks are ignored unless this form is the selected one. An exception while
                // reading Selected is also ignored.
                if (!form.Selected)
                {
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                // The default row-add action is cancelled so that AddRow creates the database
                // record and DTO along with the grid row.
                eventVal.ExecuteSAPAction = false;
                this.AddRow();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error while trying to add row: ") + e.Message);
            }
        }

        /// <summary>
        /// Row Delete click handler. Triggers when clicking "row delete" context menu option.
        /// </summary>
        /// <param name="eventVal">The MenuClickEventArgs.</param>
        private void RowDelClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    // Same selection check as RowAddClicked. The outer try also covers it, so the
                    // finally block unfreezes the form on these returns too.
                    if (!form.Selected)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return;
                }

                eventVal.ExecuteSAPAction = false;
                // The form is frozen while rows are removed, and the finally block releases it.
                this.form.Freeze(true);
                this.DeleteRow();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error while trying to delete row: ") + e.Message);
            }
            finally
            {
                this.form.Freeze(false);
            }
        }

        /// <summary>
        /// Add Button click handler. Triggers when clicking "Add" button.
        /// </summary>
        /// <param name="eventVal">The ItemEvent.</param>
        private void ButtonAddClicked(Click eventVal)
        {
            try
            {
                // Does the same as the row menu entry, but without the selection check.
                this.AddRow();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteWarning("Error while trying to add Row: " + e.Message);
            }
        }

        /// <summary>
        /// Delete Button clicked handler. Triggers when clicking "Delete" button.
        /// </summary>
        /// <param name="eventVal">The EventArgs.</param>
        private void ButtonDelClicked(Click eventVal)
        {
            try
            {
                // Deletes the grid's selected rows. With none selected, DeleteRow writes a
                // warning.
                this.DeleteRow();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteWarning("Error while trying to delete Row: " + e.Message);
            }
        }

        /// <summary>
        /// Toggle Wizard Mode.
        /// </summary>
        /// <param name="eventVal">The event.</param>
        private void ButtonWizardClicked(Click eventVal)
        {
            // The caption always names the action the next click will perform.
            if (wizard.WizardMode)
            {
                wizard.WizardMode = false;
                buttonWizard.Value = LanguageManager.T("EVVILIX", "Wizard On");
            }
            else
            {
                wizard.WizardMode = true;
                buttonWizard.Value = LanguageManager.T("EVVILIX", "Wizard Off");
            }
        }

        /// <summary>
        /// Open Eventlogger.
        /// </summary>
        /// <param name="eventVal">The click Event.</param>
        private void ButtonEventLogClicked(Click eventVal)
        {
            // The logger is looked up for the clicking form, its window is shown and then the log
            // is shown.
            EventLogger.GetEventLogger(eventVal.Form).ShowWindow();
            EventLogger.GetEventLogger(eventVal.Form).ShowLog();
        }

        /// <summary>
        /// Row Duplicate click handler. Triggers when clicking "row duplicate" context menu option.
        /// </summary>
        /// <param name="eventVal">The MenuClickEventArgs.</param>
        private void RowDuplicateClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    if (!form.Selected)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return;
                }

                // The default duplicate action is cancelled, and the copy is built here.
                eventVal.ExecuteSAPAction = false;
                if (grid.SelectedRows.Count == 0)
                {
                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                    return;
                }
                
                // Only the first selected row is duplicated, even when several rows are selected.
                string code = grid.GetValue("Code", grid.SelectedRows.RowIndex(0));
                UtilityDTO oldDTO = dtoList[code];
                oldDTO.Save();   // sync to DB
                // AddRow creates and saves an empty record and appends a grid row. FillDTOValues
                // then copies the old values into that record and saves it again.
                UtilityDTO newDTO = this.AddRow();

                AddDTO(this.FillDTOValues(oldDTO, newDTO));
                
                form.Freeze(true);
                // The grid is reloaded from the database because the copied values were written
                // only to the DTO and the table. The columns are then configured again for the new
                // data.
                this.SetGrid();
                this.SetColumns();
                // Update mode marks the form as changed after the duplicate.
                form.Mode = ModeComponent.FormModes.Update;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Adds a new row in the DTO list and updates the matrix.
        /// </summary>
        /// <returns>New row's DTO.</returns>
        private UtilityDTO AddRow()
        {
            // Add row to SAP grid
            grid.DataTable.Rows.Add();

            // Create new DTO
            UtilityDTO newRow = new UtilityDTO(); 
            // The creator is the B1 connector's current user id, set before the first save.
            newRow.Creator = SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString();
            newRow.Save();
            // Save writes the new record and Load reads it back. Only after that is newRow.Code
            // used as the grid and dictionary key.
            newRow.Load();

            // maxRowIndex points at the row just appended, as long as the grid row count matched
            // it before the Add. With 5 rules the new row is index 5, and maxRowIndex then becomes
            // 6.
            grid.SetValue("Code", maxRowIndex, newRow.Code);
            grid.SetValue("Expression", maxRowIndex, Constants.EDITTEXT);
            // The placeholder and the checked InnerEvent cell are written only to the grid.
            grid.SetValue("InnerEvent", maxRowIndex, "Y");            

            maxRowIndex++;

            // Dictionary.Add throws if the code is already a key. The exception reaches the
            // caller's catch.
            dtoList.Add(newRow.Code, newRow);
            return newRow;
        }

        /// <summary>
        /// Fills the new DTO values with the old ones.
        /// </summary>
        /// <param name="oldDTO">Old DTO.</param>
        /// <param name="newDTO">New DTO</param>
        /// <returns>Filled DTO.</returns>
        private UtilityDTO FillDTOValues(UtilityDTO oldDTO, UtilityDTO newDTO)
        {
            // Every field shown in the grid is copied, so the duplicate matches the source row.
            // The new record keeps its own Code and Creator.
            newDTO.RuleName = oldDTO.RuleName;
            newDTO.ExpressionType = oldDTO.ExpressionType;
            newDTO.Action = oldDTO.Action;

            // Warning
            newDTO.DisplayWarning = oldDTO.DisplayWarning;
            newDTO.WarningText = oldDTO.WarningText;
            newDTO.WarningBox = oldDTO.WarningBox;
            newDTO.WarningStatus = oldDTO.WarningStatus;

            // General
            newDTO.IsActive = oldDTO.IsActive;

            // Base
            newDTO.FormTypeBasis = oldDTO.FormTypeBasis;
            newDTO.ItemUIDBasis = oldDTO.ItemUIDBasis;
            newDTO.ColumnBasis = oldDTO.ColumnBasis;

            // General trigger
            newDTO.FormType = oldDTO.FormType;
            newDTO.ItemUID = oldDTO.ItemUID;
            newDTO.Column = oldDTO.Column;
            newDTO.EventType = oldDTO.EventType;
            newDTO.BeforeEvent = oldDTO.BeforeEvent;
            newDTO.InnerEventFlag = oldDTO.InnerEventFlag;
            newDTO.FormMode = oldDTO.FormMode;

            // Expression
            newDTO.Expression = oldDTO.Expression;
            newDTO.RefreshItem = oldDTO.RefreshItem;

            // Permission
            newDTO.Permission = oldDTO.Permission;

            // Error trigger
            newDTO.ErrorBox = oldDTO.ErrorBox;
            newDTO.ErrorStatus = oldDTO.ErrorStatus;

            // Saving here puts the copied values in the table before RowDuplicateClicked reloads
            // the grid.
            newDTO.Save();

            return newDTO;
        }

        /// <summary>
        /// Delete the selected row from the SAP Matrix and the DTO list.
        /// </summary>
        private void DeleteRow()
        {
            // Counts the selected rows. With none selected, a warning is written and nothing
            // changes.
            int rows = this.grid.SelectedRows.Count;

            if (rows == 0)
            {
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                return;
            }

            List<int> removeRows = new List<int>();
            for (int i = 0; i < rows; i++)
            {
                int selectedRow = this.grid.SelectedRows.RowIndex(i);
                string code = this.grid.GetValue("Code", selectedRow);
                // A fresh DTO is loaded by code, marked Deleted and queued in deleteList. The
                // entry in dtoList is left in place.
                UtilityDTO deleteRow = new UtilityDTO(code);
                deleteRow.Load();
                deleteRow.Deleted = true;
                deleteList.Add(deleteRow);
                // maxRowIndex drops by one per removed row, keeping it equal to the grid row count
                // for AddRow.
                this.maxRowIndex--;
                removeRows.Add(selectedRow);
            }

            // when multiple rows are deleted, the selecting rows indexes are not sorted
            removeRows.Sort();

            // when multiple rows are deleted, it should be reversed
            for (int i = removeRows.Count -1; i >= 0; i--)
            {
                // Removing the highest index first keeps the lower indexes valid. With rows 2 and
                // 5 selected, row 5 is removed first, then row 2.
                this.grid.DataTable.Rows.Remove(removeRows[i]);
            }

            // Update mode marks the form as having unsaved changes.
            this.form.Mode = ModeComponent.FormModes.Update;
        }

        /// <summary>
        /// Updates the entire CUSTOMOptimizerHandler object so the newly made rules are actually triggered.
        /// </summary>
        /// <param name="optimizerRules">The rules you want to update with.</param>
        public static void RefreshUserRules(Dictionary<string, UtilityDTO> optimizerRules)
        {
            // The shared handler instance is fetched even when no rules are passed in.
            OptimizerEventHandler handler = OptimizerEventHandler.GetOptimizerEventHandler();

            // A null dictionary leaves the handler untouched.
            if (optimizerRules != null)
            {
                List<IType> newEntries = new List<IType>();
                foreach (UtilityDTO entry in optimizerRules.Values)
                {
                    // Only active rules are turned into IType objects, so an inactive rule is
                    // simply left out of the new entries.
                    if (entry.IsActive)
                    {
                        // GetType throws for an unknown expression type. That aborts the loop
                        // before AddNewEntries runs.
                        IType type = OptimizerForm.GetType(entry.ExpressionType);
                        type.SetParameters(OptimizerForm.GetSettings(entry));
                        newEntries.Add(type);
                    }
                }

                // The handler receives the list of active rules built above.
                handler.AddNewEntries(newEntries);
            }
        }

        /// <summary>
        /// Add a DTO to the updatelist.
        /// </summary>
        /// <param name="dto">The DTO you want to add to the list.</param>
        private void AddDTO(UtilityDTO dto)
        {
            // Stamps the DTO with the current user id and local time on every edit, even if it is
            // already queued.
            dto.LastModifiedBy = SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString();
            dto.LastModified = DateTime.Now.ToString();
            // A DTO already in updateList is not added again, so edits to one rule leave a single
            // pending entry.
            if (!updateList.Contains(dto))
            {
                this.updateList.Add(dto);
            }
        }

        /// <summary>
        /// Switch to the old form.
        /// </summary>
        /// <param name="e">The event.</param>
        private void ButtonSwitchClicked(Click e)
        {
            // Confirmation is asked only when the form is not in OK mode, that is, when it holds
            // changes.
            if (e.Form.Mode != ModeComponent.FormModes.OK)
            {
                // Button2, the "No" answer, is the default.
                MessageBox.Buttons val = MessageBox.Show(
                    LanguageManager.T("EVVILIX", "You will lose your changes if you switch forms. Continue?"),
                    LanguageManager.T("EVVILIX", "Yes"),
                    LanguageManager.T("EVVILIX", "No"),
                    MessageBox.Buttons.Button2);
                
                // Any answer other than Yes cancels the switch and leaves this form open.
                if (val != MessageBox.Buttons.Button1)
                {
                    e.ExecuteSAPAction = false;
                    return;
                }
            }

            // This form is closed before OptimizerForm2 opens. The new form is shown and set to
            // Add mode.
            e.Form.Close();
            OptimizerForm2 oOptimizerForm2 = new OptimizerForm2();
            oOptimizerForm2.Show();
            oOptimizerForm2.SetFormMode(ModeComponent.FormModes.Add);
        }

        /// <summary>
        /// Opens a form where the permissions for this rule can be set.
        /// </summary>
        /// <param name="row">The clicked row.</param>
        protected override void OpenPermissionForm(int row)
        {
            string code = grid.GetValue("Code", row);
            // The rule's current permission string and name are passed along with this form and
            // the code.
            PermissionForm.GetForm(this, code, dtoList[code].Permission, dtoList[code].RuleName);
        }

        /// <summary>
        /// Reloads the active rules into the optimizer event handler.
        /// </summary>
        protected override void RefreshRules()
        {
            // Rules are reloaded from the database rather than taken from dtoList, so only stored
            // values reach the handler.
            OptimizerForm.RefreshUserRules(UtilityDTO.GetUtilities());
        }

        /// <summary>
        /// Is triggered returning from the PermissionForm with the resulting permissions.
        /// </summary>
        /// <param name="dtoCode">The DTO to set the permissions for.</param>
        /// <param name="value">The permissions string.</param>
        public override void PermissionUpdate(string dtoCode, string value)
        {
            // The returned permission string is stored, the DTO is queued, and the form is marked
            // as changed.
            this.dtoList[dtoCode].Permission = value;
            this.AddDTO(this.dtoList[dtoCode]);
            this.form.Mode = ModeComponent.FormModes.Update;
        }

        /// <summary>
        /// Gets the namespace for this form.
        /// Namespace is a combination of prefix of the module and form number(1 or 2) that we ignore.
        /// Example: Namespace could be "COR_CUSTOM_CA".
        /// </summary>
        /// <returns>Custom Form Namespace.</returns>
        protected override string NameSpace()
        {
            // IsNewOptimizerFormOpen checks forms of type COR_CUSTOM_FO2.
            return "COR_CUSTOM_FO";
        }
    }
}
