/*
 * Maintains the records of the [@COR_CUSTOM_NEWMENU] table that define custom menu entries. A grid
 * lists every record not flagged as deleted, and cell handlers copy each edit into a NewMenuDTO in
 * dtoList, keyed by the record's hidden Code. Edited DTOs collect in updateList and rows removed
 * from the grid in deleteList, and FillList resets both. New and duplicated rows work differently:
 * AddRow writes a fresh record to the database at once, and duplication saves both the source and
 * the copy and then reloads the grid. The Function column shows only a placeholder, so code is
 * edited through ShowCodeEditor and kept in the DTO. RefreshUserRules turns every active DTO into
 * a NewMenu item and hands the list to NewMenuHandler.
 */
using RenvaTia;
using JalteTix.Logic;
using JalteTix.Logic.NewMenu;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalteTix.View
{
    /// <summary>
    /// Keeps at most one cached instance in nmForm. GetForm reuses it while it is set, and it is
    /// cleared when ShowForm fails or when the callback passed to RegisterRowMenus runs.
    /// </summary>
    class NewMenuForm : ACustomizeForm
    {
        /// <summary>
        /// Every record loaded by FillList, keyed by its Code. The grid's hidden Code column links
        /// a row to its entry here, and AddRow adds new records under the Code they get once loaded
        /// back.
        /// </summary>
        private Dictionary<string, JalteTix.Logic.NewMenuDTO> dtoList;

        /// <summary>
        /// The instance GetForm hands out. The constructor stores itself here before showing, and
        /// ShowForm sets it back to null if the form cannot be built, so the next GetForm call
        /// starts over.
        /// </summary>
        private static NewMenuForm nmForm;
        /**
         * Returns an Instance of this Form.
         */
        public static NewMenuForm GetForm()
        {
            // With no cached form a new one is built, and the constructor stores it in nmForm
            // itself. Otherwise the existing form is only made visible again, so its grid, dtoList
            // and queued DTOs are kept as they were.
            if (nmForm == null)
            {
                return new NewMenuForm();
            }
            else
            {
                nmForm.form.Visible = true;
            }
            return nmForm;
        }

        private NewMenuForm()
        {
            try
            {
                // Stored before ShowForm runs, so ShowForm can clear it again if the layout cannot
                // be loaded.
                nmForm = this;
                // FillList runs only after the form and its grid exist, because it may clear the
                // grid's table.
                if (!ShowForm()) { return; }
                this.FillList();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        protected override bool ShowForm()
        {
            try
            {
                // The base class loads the layout from NewMenu.xml under Constants.XMLPATH. A
                // false result drops the cached instance, so GetForm will try again next time.
                if (!base.ShowForm(Constants.XMLPATH + "NewMenu.xml"))
                {
                    nmForm = null;
                    return false;
                }
                //set buttons' colours
                Label l_Blue = (Label)form.Items["L_Blue"];
                // The three legend labels use the same colours that SetColumns gives the columns:
                // blue for Active and Description, red for the columns that define the menu entry,
                // and light grey for FunctionType and Function.
                l_Blue.BackgroundColor = Constants.COLOR_BLUE;
                Label l_Red = (Label)form.Items["L_Red"];
                l_Red.BackgroundColor = Constants.COLOR_RED;
                Label l_White = (Label)form.Items["L_White"];
                l_White.BackgroundColor = Constants.COLOR_LIGHTGREY;
                return true;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                nmForm = null;
                return false;
            }
        }

        protected override void SetGrid()
        {
            // Reads every record whose U_DeletedF is not 'Y', with NULL counted as not deleted,
            // sorted by description. Function and Permission are not stored columns but constant
            // texts, so each row shows a label to click. The real code and permission value stay
            // in the DTOs.
            string queryString = QueryUtils.FormatQuery(@"
                SELECT 
                    [Code] AS [Code],
                    [U_Active] AS [Active],
                    [U_Description] AS [Description],
                    [U_MenuName] AS [MenuName],
                    [U_MenuUID] AS [MenuUID],
                    [U_Parent] AS [Parent],
                    [U_Position] AS [Position],
                    [U_PicturePath] AS [PicturePath],
                    [U_MenuType] AS [MenuType],  
                    [U_FunctionType] AS [FunctionType],
                    '" + Constants.EDITTEXT + @"' AS [Function],
                    '" + Constants.PERMISSIONTEXT + @"' AS [Permission]                           
                FROM [@COR_CUSTOM_NEWMENU] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_Description]");
            SetGrid(queryString);
            
        }

        protected override void SetColumns()
        {
            try
            {
                base.SetColumnTitle("Active");
                base.SetColumnTitle("Description");
                base.SetColumnTitle("MenuName");
                base.SetColumnTitle("MenuUID");
                base.SetColumnTitle("Parent");
                base.SetColumnTitle("PicturePath");
                base.SetColumnTitle("MenuType");
                base.SetColumnTitle("FunctionType");
                base.SetColumnTitle("Function");
                base.SetColumnTitle("Permission");
                // Function and Permission get a link object type so their cells offer a link
                // button. Pressing it reaches the LinkPressed handlers registered in
                // RegisterHandler.
                TextEditGridColumn cel_Code = ((TextEditGridColumn)grid.Columns["Function"].SpecificGridColumn);
                cel_Code.LinkObjectType = "13";
                grid.Columns["Function"].Width = 30;
                TextEditGridColumn cel_Code1 = ((TextEditGridColumn)grid.Columns["Permission"].SpecificGridColumn);
                cel_Code1.LinkObjectType = "13";
                grid.Columns["Permission"].Width = 30;
                grid.Columns["Permission"].Editable = false;
                
                // Columns are sized to their content first. Code is hidden afterwards, and the
                // width of 300 set for Function further down is applied after this resize and so
                // is the width that stays.
                grid.AutoResizeColumns();
                grid.Columns["Code"].Visible = false;

                // The combo stores each enum value's integer as text and displays its name.
                // FunctionType_Selected parses that integer back, and ShowCodeEditor compares
                // against the same text form.
                grid.Columns["FunctionType"].Type = GridColumn.Types.ComboBox;
                ComboBoxGridColumn functionTypeColumn = (ComboBoxGridColumn)grid.Columns["FunctionType"].SpecificGridColumn;
                functionTypeColumn.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] functionnames = Enum.GetNames(typeof(Logic.FunctionButton.FunctionType));
                // The cast to int[] requires int as the enum's underlying type. GetNames and
                // GetValues are both ordered by value, so index i pairs a name with its value.
                int[] functionvalues = (int[])Enum.GetValues(typeof(Logic.FunctionButton.FunctionType));
                for (int i = 0; i < functionnames.Length; i++)
                {
                    // EVENT, EASYFUNCTION and ROWFUNCTION are left out as choices: NewMenuHandler runs
                    // only SHELL, C# and VB entries, and ShowCodeEditor opens an editor for those.
                    if (functionvalues[i] != (int)Logic.FunctionButton.FunctionType.EVENT &&
                       functionvalues[i] != (int)Logic.FunctionButton.FunctionType.EASYFUNCTION &&
                       functionvalues[i] != (int)Logic.FunctionButton.FunctionType.ROWFUNCTION)
                    {
                        functionTypeColumn.ValidValues.Add(functionvalues[i].ToString(), functionnames[i]);
                    }
                }
                // MenuType offers every member of MenuItem.MenuType and stores it the same way as
                // FunctionType. ShowCodeEditor opens an editor only for the mt_STRING key.
                grid.Columns["MenuType"].Type = GridColumn.Types.ComboBox;
                ComboBoxGridColumn menuTypeColumn = (ComboBoxGridColumn)grid.Columns["MenuType"].SpecificGridColumn;
                menuTypeColumn.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] menuTypenames = Enum.GetNames(typeof(MenuItem.MenuType));
                int[] menuTypevalues = (int[])Enum.GetValues(typeof(MenuItem.MenuType));
                for (int i = 0; i < menuTypenames.Length; i++)
                {
                    menuTypeColumn.ValidValues.Add(menuTypevalues[i].ToString(), menuTypenames[i]);
                }

                // Active holds "Y" or "N", which Active_Validate and Active_Clicked read.
                grid.Columns["Active"].Type = GridColumn.Types.CheckBox;

                //set background color
                grid.Columns["Active"].BackgroundColor = Constants.COLOR_BLUE;
                grid.Columns["FunctionType"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Description"].BackgroundColor = Constants.COLOR_BLUE;

                // Red marks the columns that define the menu item itself, matching the red legend
                // label set in ShowForm.
                grid.Columns["MenuName"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["MenuUID"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["Parent"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["Position"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["PicturePath"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["MenuType"].BackgroundColor = Constants.COLOR_RED;
                
                grid.Columns["Function"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Function"].Width = 300;
                // Function stays read-only. Its content changes only through the code editor,
                // opened by double-click or by the link button.
                grid.Columns["Function"].Editable = false;

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        protected override bool FillList()
        {
            try
            {
                // Both queues start empty on each load, so anything queued before a reload is
                // dropped.
                deleteList = new List<ILogicDTO>();
                updateList = new List<ILogicDTO>();
                maxRowIndex = 0;
                // dtoList is replaced by a fresh load. maxRowIndex then equals the number of
                // records, which is also the grid's row count and the index at which AddRow writes
                // its new row.
                dtoList = NewMenuDTO.GetDTOs();
                maxRowIndex = dtoList.Count;
                // With no records the table is emptied, so the row count matches a maxRowIndex of
                // 0 and the first AddRow lands on index 0.
                if (maxRowIndex == 0)
                {
                    grid.DataTable.Rows.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                return false;
            }
        }

        /// <summary>
        /// Registers the handlers of the grid columns, the buttons and the row menu entries.
        /// </summary>
        protected override void RegisterHandler()
        {
            // Active gets a before handler, which may cancel the click, and an after handler,
            // which records the new state in the DTO.
            this.grid.Columns["Active"].AddHandler_Click(ModeComponent.FormModes.All, this.Active_Validate, this.Active_Clicked);
            // Text columns are copied into their DTO on validate. Each of these handlers returns
            // early when the cell did not change.
            this.grid.Columns["Description"].AddHandler_Validate(ModeComponent.FormModes.All, this.Description_Validate, null);
            this.grid.Columns["MenuName"].AddHandler_Validate(ModeComponent.FormModes.All, this.MenuName_Validate, null);
            this.grid.Columns["MenuUID"].AddHandler_Validate(ModeComponent.FormModes.All, this.MenuUID_Validate, null);
            this.grid.Columns["Parent"].AddHandler_Validate(ModeComponent.FormModes.All, this.Parent_Validate, null);
            this.grid.Columns["Position"].AddHandler_Validate(ModeComponent.FormModes.All, this.Position_Validate, null);
            this.grid.Columns["PicturePath"].AddHandler_Validate(ModeComponent.FormModes.All, this.PicturePath_Validate, null);
            this.grid.Columns["Function"].AddHandler_Validate(ModeComponent.FormModes.All, this.Function_Validate, null);
            // Combo columns react to a selection rather than to validate.
            this.grid.Columns["MenuType"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.MenuType_Selected);
            this.grid.Columns["FunctionType"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.FunctionType_Selected);
            // Double-click and link press on Function both open the code editor for that row. The
            // Permission handlers registered below are inherited from the base class.
            this.grid.Columns["Function"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridFunctionColumnClicked, null);
            this.grid.Columns["Function"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.LinkPressedBefore, null);
            this.grid.Columns["Permission"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridPermissionColumnClicked, null);
            this.grid.Columns["Permission"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.PermissionLinkPressedBefore, null);

            this.form.AddHandler_Resize(ModeComponent.FormModes.All, this.FormResizeAfter);
            // Button UID "1" is wired to the inherited ButtonUpdateClicked. B_ADD and B_DEL call
            // the same AddRow and DeleteRow as the row menu entries.
            Button.GetFromUID(this.form, "1").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonUpdateClicked, null);
            Button.GetFromUID(this.form, "B_ADD").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonAddClicked);
            Button.GetFromUID(this.form, "B_DEL").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonDelClicked);

            // The last callback clears nmForm, so once it has run the next GetForm builds a new
            // form instead of showing this one.
            this.RegisterRowMenus(this.RowAddClicked, this.RowDelClicked, this.RowDuplicateClicked, () => nmForm = null);
        }

        #region Item Events
        /*
         * Item Events
         */
        private void Active_Validate(Click eventVal)
        {
            // Runs before the checkbox changes, and only a switch from off to on is checked. If
            // the record's U_Dependency names a module that is not among the loaded modules, the
            // click is cancelled and the rule stays inactive.
            try
            {
                // The cell still holds its old value here, so anything other than "Y" means this
                // click would activate the row.
                bool active = grid.GetValue("Active", eventVal.Row) != "Y";

                if (active)
                {                    
                    string code = grid.GetValue("Code", eventVal.Row);
                    // Single quotes are doubled because the code is placed inside a quoted SQL
                    // literal. A null code passes through unchanged.
                    string safeCode = code != null ? code.Replace("'", "''") : code;
                    string queryString = QueryUtils.FormatQuery(string.Format(@"SELECT ISNULL([U_Dependency],'') FROM [@COR_CUSTOM_NEWMENU] WHERE [Code] = '{0}'", safeCode));
                    object dependency = SQL.ExecuteScalar(queryString);
                    // When the query returns no row, the dependency counts as empty and activation
                    // is allowed.
                    string dependencyStr = dependency != null ? (string)dependency : string.Empty;
                   
                    if (!String.IsNullOrEmpty(dependencyStr) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(dependencyStr))
                    {
                        string message = String.Format("Rule cannot be activated because a dependent module has not been loaded: {0}", dependencyStr);
                        StatusBar.WriteError(message);
                        eventVal.ExecuteSAPAction = false;
                    }
                   
                }
            }
            catch (Exception ex)
            {
                HandleError("Error while clicking Active", ex);
            }
        }

        private void Active_Clicked(Click eventVal)
        {
            try
            {

                // The form is frozen while rows are updated. The finally block releases it on
                // every path, including the early return of the mark-all branch.
                form.Freeze(true);
                //mark all
                if (eventVal.Row < 0)
                {
                    // A negative row means the column header was clicked. Every row then gets the
                    // opposite of row 0's current value: if row 0 is "Y", all rows become "N",
                    // including rows that were already "N".
                    bool isActive = grid.GetValue("Active", 0) != "Y";
                    string isActiveString = isActive ? "Y" : "N";
                    for (int i = 0; i < grid.Rows.Count; i++)
                    {
                        grid.SetValue("Active", i, isActiveString);
                        dtoList[grid.GetValue("Code", i)].IsActive = isActive;
                        this.AddDTO(dtoList[grid.GetValue("Code", i)]);
                    }
                    form.Mode = ModeComponent.FormModes.Update;
                    return;
                }
                //mark or unmark
                string value = grid.GetValue("Active", eventVal.Row);
                // For a single row the cell already holds the new value after the click, so it is
                // copied as it is.
                dtoList[grid.GetValue("Code", eventVal.Row)].IsActive = value == "Y";
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while clicking Active", ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void Description_Validate(Validate eventVal)
        {
            // Validate also fires when a cell is left unchanged. Those cases are ignored so that
            // untouched rows are not queued for update.
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Description", eventVal.Row);
                // Descriptions over 50 characters are refused: validation is cancelled and the DTO
                // keeps its previous value.
                if (value.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }
                // The DTO is found through the row's hidden Code and queued through AddDTO, which
                // also stamps who changed it and when.
                dtoList[grid.GetValue("Code", eventVal.Row)].Description = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating Description", ex);
            }
        }

        private void MenuName_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("MenuName", eventVal.Row);
                // Same 50-character limit as Description.
                if (value.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }
                dtoList[grid.GetValue("Code", eventVal.Row)].MenuName = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating MenuName", ex);
            }
        }

        private void MenuUID_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("MenuUID", eventVal.Row);
                // MenuUID is limited to 10 characters.
                if (value.Length > 10)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 10 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                //Check if UID is unique
                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    if (i != eventVal.Row)
                    {
                        string uId = grid.GetValue("MenuUID", i);
                        if (uId.ToLower() == value.ToLower())
                        {
                            StatusBar.WriteError(LanguageManager.T("EVVILIX", "Menu UID must be unique."));
                            eventVal.ExecuteSAPAction = false;
                            return;
                        }
                    }
                }

                dtoList[grid.GetValue("Code", eventVal.Row)].MenuUID = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating MenuUID", ex);
            }
        }

        private void Parent_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                // Parent, Position, PicturePath and Function are copied into the DTO without any
                // check, and Position stays text rather than a number.
                string value = grid.GetValue("Parent", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Parent = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating Parent", ex);
            }
        }

        private void Position_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Position", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Position = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating Position", ex);
            }
        }

        private void PicturePath_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("PicturePath", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].PicturePath = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating PicturePath", ex);
            }
        }

        private void Function_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Function", eventVal.Row);
                // The grid column is read-only, so code normally reaches the DTO through the
                // editor's Save callback rather than through this handler.
                dtoList[grid.GetValue("Code", eventVal.Row)].Function = value;
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while validating Function", ex);
            }
        }

        private void MenuType_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string str_value = grid.GetValue("MenuType", eventVal.Row);
                // The combo key is the enum's integer as text, as set up in SetColumns. int.Parse
                // turns it back, and a non-numeric value throws into HandleError.
                dtoList[grid.GetValue("Code", eventVal.Row)].MenuType = (MenuItem.MenuType)int.Parse(str_value);
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleError("Error while selecting MenuTyp", ex);
            }
        }

        private void FunctionType_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string str_value = grid.GetValue("FunctionType", eventVal.Row);
                // Same conversion as for MenuType, but a failure here is only logged and no
                // message is shown to the user.
                dtoList[grid.GetValue("Code", eventVal.Row)].FunctionType = (Logic.FunctionButton.FunctionType)int.Parse(str_value);
                this.AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void GridFunctionColumnClicked(DoubleClick eventVal)
        {
            // Cancels the grid's own handling so that only the editor opens. LinkPressedBefore
            // does the same for the link button.
            eventVal.ExecuteSAPAction = false;
            this.ShowCodeEditor(eventVal.Row);
        }


        /*
         *  LinkButton Events
         */
        private void LinkPressedBefore(LinkPressed eventVal)
        {
            eventVal.ExecuteSAPAction = false;
            this.ShowCodeEditor(eventVal.Row);
        }
        
        /*
         * Shows the CodeEditor 
         */
        private void ShowCodeEditor(int row)
        {
            // Only string menu entries carry code, and other menu types get a warning and no
            // editor. Both sides are compared in the combo's integer-text form.
            if (grid.GetValue("MenuType", row) != ((int)MenuItem.MenuType.mt_STRING).ToString())
            {
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "MenuType has to be 'String' to code."));
                return;
            }
            string code;
            // The code is read from the DTO, not from the cell, because the grid shows only the
            // placeholder text.
            code = dtoList[grid.GetValue("Code", row)].Function;
            // The key is captured for the Save callback, so saved code always goes to this
            // record's DTO.
            string key = grid.GetValue("Code", row);

            if (grid.GetValue("FunctionType", row) == ((int)Logic.FunctionButton.FunctionType.CSCODE).ToString())
            {                
                // An empty entry starts from the language skeleton. The shell branch below
                // gets no skeleton and opens with whatever is stored, possibly nothing.
                if (String.IsNullOrEmpty(code))
                {
                    code = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.NewMenu, RuleSkeleton.Language.CS);
                }
                // C# and VB are both parsed as a method, under a name built from the record's
                // Code, so each record gets its own name.
                CodeEditor.ShowCodeEditor(
                    CodeEditor.Language.CS,
                    CodeEditor.ParseType.METHOD,
                    "Run_NM_RENROLOR_CUS_" + key,
                    code,
                    (editor) =>
                    {
                        // Save switches the form to Update mode, writes the source into the DTO
                        // and queues it through AddDTO, as the cell handlers do.
                        editor.Save += (string sourcecode) =>
                        {
                            form.Mode = ModeComponent.FormModes.Update;
                            dtoList[key].Function = sourcecode;
                            this.AddDTO(dtoList[key]);
                        };
                        // The editor's title is extended with the entry's menu name.
                        editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].MenuName);
                    }
                );
            }
            else if (grid.GetValue("FunctionType", row) == ((int)Logic.FunctionButton.FunctionType.VBCODE).ToString())
            {                
                // VB follows the C# branch, using the VB skeleton and the VBNET editor language.
                if (String.IsNullOrEmpty(code))
                {
                    code = RuleSkeleton.GetSkeleton(RuleSkeleton.RuleType.NewMenu, RuleSkeleton.Language.VB);
                }
                CodeEditor.ShowCodeEditor(
                    CodeEditor.Language.VBNET,
                    CodeEditor.ParseType.METHOD,
                    "Run_NM_RENROLOR_CUS_" + key,
                    code,
                    (editor) =>
                    {
                        editor.Save += (string sourcecode) =>
                        {
                            form.Mode = ModeComponent.FormModes.Update;
                            dtoList[key].Function = sourcecode;
                            this.AddDTO(dtoList[key]);
                        };
                        editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].MenuName);
                    }
                );

            }
            else if (grid.GetValue("FunctionType", row) == ((int)Logic.FunctionButton.FunctionType.SHELL).ToString())
            {                
                // Shell code is parsed as ALL rather than METHOD. A function type matching none of
                // the three branches opens nothing and shows no message.
                CodeEditor.ShowCodeEditor(
                    CodeEditor.Language.SHELL,
                    CodeEditor.ParseType.ALL,
                    "Run_NM_RENROLOR_CUS_" + key,
                    code,
                    (editor) =>
                    {
                        editor.Save += (string sourcecode) =>
                        {
                            form.Mode = ModeComponent.FormModes.Update;
                            dtoList[key].Function = sourcecode;
                            this.AddDTO(dtoList[key]);
                        };
                        editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].MenuName);
                    }
                );
            }
        }
        #endregion

        #region Form Events
        /*
         * Form Events
         */
        private void FormResizeAfter(FormResize eventVal)
        {
            try
            {
                // Column widths are recomputed on every resize. The finally block unfreezes the
                // form even if resizing throws.
                this.grid.AutoResizeColumns();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                eventVal.Form.Freeze(false);
            }
        }

        private void RowAddClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    // The row menu click is acted on only while this form is the selected one.
                    if (!form.Selected)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return; //Returns exception when multiple forms of same type are open, can be ignored
                }
                // The default menu action is cancelled and replaced by AddRow.
                eventVal.ExecuteSAPAction = false;
                this.AddRow();
            }
            catch (Exception ex)
            {
                HandleError("Error while trying to add Row", ex);
            }
        }

        private void RowDelClicked(MenuClick eventVal)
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
                    return; //Returns exception when multiple forms of same type are open, can be ignored
                }
                // The default row deletion is cancelled. DeleteRow queues the selected rows
                // instead.
                eventVal.ExecuteSAPAction = false;
                this.DeleteRow();
            }
            catch (Exception ex)
            {
                HandleError("Error while trying to delete Row", ex);
            }
        }

        /*
         * Buttons Clicked
         */
        private void ButtonAddClicked(Click eventVal)
        {
            try
            {
                this.AddRow();
            }
            catch (Exception ex)
            {
                HandleError("Error while trying to add Row", ex);
            }
        }

        private void ButtonDelClicked(Click eventVal)
        {
            try
            {
                this.DeleteRow();
            }
            catch (Exception ex)
            {
                HandleError("Error while trying to delete Row", ex);
            }
        }

        /*
         * Clones the selected Row
         */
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
                    return; //Returns exception when multiple forms of same type are open, can be ignored
                }
                eventVal.ExecuteSAPAction = false;
                // Only the first selected row is copied, even when several are selected.
                if (grid.SelectedRows.Count == 0)
                {
                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                    return;
                }

                //get selected row
                string oldKey = grid.GetValue("Code", grid.SelectedRows.RowIndex(0));
                //actual DTO
                NewMenuDTO tempOldListDTO = dtoList[oldKey];
                // The source is saved first, so its current in-memory values are written to the
                // database before the copy is made.
                tempOldListDTO.Save();
                //new DTO
                NewMenuDTO tempNewListDTO = this.AddRow();
                // AddRow inserts an empty record. FillDTOValues copies the source fields into it
                // and saves it, and the copy is also queued for update.
                this.AddDTO(this.FillDTOValues(tempOldListDTO, tempNewListDTO));

                //reset grid
                form.Freeze(true);
                // The grid is rebuilt from the table because the row AddRow appended holds only
                // Code and the placeholder. After reloading, the copy shows its values in
                // description order, and titles, combos and colours are applied again.
                this.SetGrid();
                this.SetColumns();
                form.Mode = ModeComponent.FormModes.Update;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                form.Freeze(false);
            }
        }
        #endregion

        #region Grid Modification
        /**
         * Add row method
         */
        private NewMenuDTO AddRow()
        {
            //add a row
            grid.DataTable.Rows.Add();
            // The record is written to the database at once, with the current user as creator,
            // then loaded back so that its Code is filled in before it is used as a key.
            NewMenuDTO newListDTO = new NewMenuDTO();
            //set the creator, it's the current user
            newListDTO.Creator = B1Connector.GetB1Connector().UserId.ToString();
            //save it to the database
            newListDTO.Save();
            //get the whole dto again
            newListDTO.Load();
            //set the value on the grid
            grid.SetValue("Code", maxRowIndex, newListDTO.Code);
            // The row was appended at the end and maxRowIndex equals the old row count, so Code
            // and Function go to the new row. With 3 rows (0 to 2) the counter is 3, the values go
            // to row 3 and the counter becomes 4.
            grid.SetValue("Function", maxRowIndex, Constants.EDITTEXT);
            //raise the internal counter
            maxRowIndex++;
            //map the new dto
            dtoList.Add(newListDTO.Code, newListDTO);
            // The new DTO is not queued in updateList here. Callers that change it queue it
            // themselves, as RowDuplicateClicked does.
            return newListDTO;
        }

        private NewMenuDTO FillDTOValues(NewMenuDTO oldDTO, NewMenuDTO newDTO)
        {
            // Copies every field a user can edit, including Function and Permission. Code and
            // Creator stay those of the new record.
            newDTO.IsActive = oldDTO.IsActive;
            newDTO.Description = oldDTO.Description;
            newDTO.MenuName = oldDTO.MenuName;
            newDTO.MenuUID = oldDTO.MenuUID;
            newDTO.Parent = oldDTO.Parent;
            newDTO.Position = oldDTO.Position;
            newDTO.PicturePath = oldDTO.PicturePath;
            newDTO.MenuType = oldDTO.MenuType;
            newDTO.Function = oldDTO.Function;
            newDTO.Permission = oldDTO.Permission;
            newDTO.FunctionType = oldDTO.FunctionType;
            // The copy is saved to the database straight away.
            newDTO.Save();
            return newDTO;
        }

        /**
         * Delete row method
         */
        private void DeleteRow()
        {
            // Selected rows are only marked and queued for deletion; this method writes nothing to
            // the database.
            int selRowCount = grid.SelectedRows.Count;
            if (selRowCount == 0)
            {
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                return;
            }
            List<int> row = new List<int>();
            //get the DTO
            for (int i = 0; i < selRowCount; i++)
            {
                //grid index
                int gridRowIndex = grid.SelectedRows.RowIndex(i);
                string key = grid.GetValue("Code", gridRowIndex);

                // A separate DTO is loaded for each code and flagged Deleted. The entry in dtoList
                // is left in place.
                NewMenuDTO customerDTO = new NewMenuDTO(key);
                customerDTO.Load(); //!!!!!!!!! !IMPORTANT
                customerDTO.Deleted = true;
                this.deleteList.Add(customerDTO);

                //lower the counter
                maxRowIndex--;
                // maxRowIndex drops by one for each removed row, so it keeps matching the grid's
                // row count that AddRow relies on.
                row.Add(gridRowIndex);
            }

            // Rows are removed from the highest index down so that earlier removals do not shift
            // the rest. For selected rows 1 and 3, row 3 goes first; removing row 1 first would
            // move the old row 3 to index 2.
            row.Sort();
            for (int i = row.Count - 1; i >= 0; i--)
            {
                grid.DataTable.Rows.Remove(row[i]);
            }
            form.Mode = ModeComponent.FormModes.Update;
        }

        #endregion

        #region Public Methods
        /**
        * Public static method -> nessecery for interaction with SAP
        */
        public static void RefreshUserRules(Dictionary<string,JalteTix.Logic.NewMenuDTO> rules)
        {
            try
            {
                // A null dictionary does nothing. Otherwise only active DTOs become NewMenu items,
                // and the whole list, possibly empty, is passed to the handler in one call.
                NewMenuHandler handler = NewMenuHandler.GetHandler();
                if (rules != null)
                {
                    List<NewMenu> items = new List<NewMenu>();
                    foreach (NewMenuDTO listDTO in rules.Values)
                    {
                        if (listDTO.IsActive)
                        {
                            NewMenu nm = new NewMenu();
                            SetValues(nm, listDTO.Code, listDTO);
                            items.Add(nm);
                        }
                    }
                    handler.AddItems(items);
                }
            }
            catch (Exception ex)
            {
                HandleError("Error while refreshing the new menu rules: ", ex);
            }
        }

        private static void SetValues(NewMenu newMenu, string key, NewMenuDTO dto)
        {
            // Each item's key is Constants.PREFIX followed by the record's Code, and the DTO
            // fields follow in the order SetItem takes them.
            newMenu.SetItem(
                Constants.PREFIX + key,
                dto.Description,
                dto.FunctionType,
                dto.MenuName,
                dto.MenuUID,
                dto.Parent,
                dto.Position,
                dto.PicturePath,
                dto.MenuType,
                dto.Function,
                dto.Permission);
        }

        private void AddDTO(NewMenuDTO dto)
        {
            // Every change stamps the current user and the local time as text. The DTO is added to
            // updateList only if List.Contains does not already find it, so repeated edits of a
            // row queue it once.
            dto.LastModifiedBy = B1Connector.GetB1Connector().UserId.ToString();
            dto.LastModified = DateTime.Now.ToString();
            if (!this.updateList.Contains(dto))
            {
                updateList.Add(dto);
            }
        }
        #endregion

        protected override void OpenPermissionForm(int row)
        {
            // Opens the permission form for the row's record, passing its current permission value
            // and menu name.
            string key = grid.GetValue("Code", row);
            PermissionForm.GetForm(this, key, dtoList[key].Permission, dtoList[key].MenuName);
        }

        protected override void RefreshRules()
        {
            // Rules are rebuilt from a fresh NewMenuDTO.GetDTOs() load, not from the DTOs held by
            // this form.
            NewMenuForm.RefreshUserRules(NewMenuDTO.GetDTOs());
        }

        public override void PermissionUpdate(string dtoCode, string value)
        {
            // Stores a new permission value for the record with the given code, queues it and
            // switches to Update mode. A code missing from dtoList makes the dictionary indexer
            // throw KeyNotFoundException.
            dtoList[dtoCode].Permission = value;
            this.AddDTO(dtoList[dtoCode]);
            form.Mode = ModeComponent.FormModes.Update;
        }

        protected override string NameSpace()
        {
            return "RENROLOR_CUSTOM_NM";
        }
    }
}
