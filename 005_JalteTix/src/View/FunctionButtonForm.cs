/*
 * Edits the custom function button rules stored in the [@COR_CUSTOM_FUNCB] table through a grid,
 * with one DTO per row held in dtoList and keyed by the hidden Code column. The constructor shows
 * the form and then calls FillList, which loads the DTOs and sets maxRowIndex to their count;
 * AddRow and DeleteRow keep that counter equal to the grid's row count. Cell, button and menu
 * handlers copy each change into the row's DTO and queue it through AddDTO in the inherited
 * updateList, while deleted rows go into the inherited deleteList. RefreshUserRules turns the
 * active rules into FunctionButton objects for the handler returned by
 * FunctionButtonHandler2.GetHandler.
 */
using System;
using System.Collections.Generic;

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

namespace JalteTix.View
{
    class FunctionButtonForm : ACustomizeForm
    {
        /// <summary>
        /// Maps each row's Code value to its DTO. Handlers find the DTO by reading the row's "Code"
        /// cell and indexing this dictionary, so a row whose Code is missing throws
        /// KeyNotFoundException, which the handlers catch.
        /// </summary>
        Dictionary<string, Logic.FunctionButtonDTO> dtoList;

        #region Form methodes

        /// <summary>
        /// The single instance reused by GetForm. The constructor sets it, ShowForm clears it when
        /// the layout cannot be shown, and the last callback passed to RegisterRowMenus clears it
        /// as well.
        /// </summary>
        static FunctionButtonForm fbForm;

        /// <summary>
        /// When no instance is stored, the constructor runs and stores the new form in fbForm
        /// itself. Otherwise the stored form is made visible again and returned without reloading
        /// its data.
        /// </summary>
        public static FunctionButtonForm GetForm()
        {
            // Returns null while a visible form of type RENROLOR_CUSTOM_FB2 exists, so callers must
            // handle null. A hidden form of that type does not block.
            if (IsNewFunctionButtonFormOpen())
            {
                MessageBox.Show("Please close the existing FunctionButton form first.", "OK");
                return null;
            } 
            
            if (fbForm == null)
            {
                return new FunctionButtonForm();
            }
            else
            {
                fbForm.form.Visible = true;
            }
            
            return fbForm;
        }

        /// <summary>
        /// fbForm is set before ShowForm runs, so a failed ShowForm can reset it to null. FillList
        /// runs only after the layout is loaded, because it clears rows in the grid. Exceptions are
        /// logged and not rethrown, so the caller still receives the object.
        /// </summary>
        FunctionButtonForm()
        {
            try
            {
                fbForm = this;
                if (!ShowForm())
                {
                    return;
                }

                FillList();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Loads the form layout from FunctionButton.xml under Constants.XMLPATH through the base
        /// class overload. The three labels get the same blue, red and light grey colors that
        /// SetColumns gives the grid's column groups.
        /// </summary>
        protected override bool ShowForm()
        {
            try
            {
                string formString = Logic.Constants.XMLPATH + "FunctionButton.xml";

                if (!ShowForm(formString))
                {
                    fbForm = null;
                    return false;
                }
                
                ((Label) form.Items["L_Blue"]).BackgroundColor = Logic.Constants.COLOR_BLUE;
                ((Label) form.Items["L_Red"]).BackgroundColor = Logic.Constants.COLOR_RED;
                ((Label) form.Items["L_White"]).BackgroundColor = Logic.Constants.COLOR_LIGHTGREY;

                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);

                return false;
            }
        }

        /// <summary>
        /// Matches only the exact type string and only visible forms. GetForm relies on this check,
        /// so a hidden form of that type never blocks opening.
        /// </summary>
        static bool IsNewFunctionButtonFormOpen()
        {
            return Form.GetAllForms().Exists(delegate(Form formToCompare)
            {
                return formToCompare.Type == "RENROLOR_CUSTOM_FB2" && formToCompare.Visible;
            });
        }

        /// <summary>
        /// Each alias is the column name that SetColumns and every handler use to look the column
        /// up, for example U_NoButton becomes "No Button", so renaming an alias breaks those
        /// lookups. Rows whose U_DeletedF is NULL count as not deleted and stay in the list. The
        /// Function and Permission columns are filled with constant texts so that every row shows
        /// something to double-click or follow.
        /// </summary>
        protected override void SetGrid()
        {
            string query = QueryUtils.FormatQuery($@"
                SELECT 
                    [Code] AS [Code],
                    [U_Active] AS [Active],
                    [U_Description] AS [Description],
                    [U_Type] AS [Type],
                    [U_FunctionName] AS [Name],
                    [U_FormType] AS [FormType],
                    [U_PicturePath] AS [PicturePath],
                    [U_NoButton] AS [No Button],
                    [U_Position] AS [Position],
                    [U_DisplayOnSide] AS [DisplayOnSide],
                    '{Logic.Constants.EDITTEXT}' AS [Function],
                    '{Logic.Constants.PERMISSIONTEXT}' AS [Permission]                            
                FROM [@COR_CUSTOM_FUNCB] WHERE ISNULL([U_DeletedF], 'N') != 'Y'  ORDER BY [U_Description]");
            
            SetGrid(query);
        }

        /// <summary>
        /// Must run after SetGrid, because every column it configures comes from that query's
        /// aliases.
        /// </summary>
        protected override void SetColumns()
        {
            try
            {
                //Columntitle Names
                SetColumnTitle("Active");
                SetColumnTitle("Description");
                SetColumnTitle("Type");
                SetColumnTitle("Name");
                SetColumnTitle("FormType");
                SetColumnTitle("PicturePath");
                SetColumnTitle("Position");
                SetColumnTitle("DisplayOnSide");
                SetColumnTitle("No Button");
                SetColumnTitle("Function");
                SetColumnTitle("Permission");

                //Gridsettings Button Columns
                ((TextEditGridColumn) grid.Columns["Function"].SpecificGridColumn).LinkObjectType = "13";
                // Setting LinkObjectType turns these text cells into link cells, which raise the
                // LinkPressed handlers registered in RegisterHandler. The columns are not
                // editable, so they are only used to open dialogs.
                grid.Columns["Function"].Width = 30;
                grid.Columns["Function"].Editable = false;
                
                ((TextEditGridColumn) grid.Columns["Permission"].SpecificGridColumn).LinkObjectType = "13";
                grid.Columns["Permission"].Width = 50;
                grid.Columns["Permission"].Editable = false;

                // The columns are resized again at the end, after their types and colors have
                // changed.
                grid.AutoResizeColumns();
                
                //Grid settings ComboBox Columns
                grid.Columns["Code"].Visible = false;
                
                // Checkbox cells hold "Y" or "N". The click handlers compare against "Y" when they
                // copy the value into the DTO.
                grid.Columns["Active"].Type = GridColumn.Types.CheckBox;
                grid.Columns["No Button"].Type = GridColumn.Types.CheckBox;
                grid.Columns["DisplayOnSide"].Type = GridColumn.Types.CheckBox;
                
                
                grid.Columns["Type"].Type = GridColumn.Types.ComboBox;
                // Combo entries use the numeric enum value as the stored key and the enum name as
                // the visible text. A member with value 2 is stored as "2", which Type_Selected
                // parses back with int.Parse. EVENT is left out, so it cannot be picked in the
                // grid.
                ComboBoxGridColumn cbgc = (ComboBoxGridColumn) grid.Columns["Type"].SpecificGridColumn;
                cbgc.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] typeNames = Enum.GetNames(typeof(Logic.FunctionButton.FunctionType));
                // GetNames and GetValues both return members in value order, so index i refers to
                // the same member in both arrays. The int[] cast requires the enum's underlying
                // type to be int.
                int[] typeValues = (int[]) Enum.GetValues(typeof(Logic.FunctionButton.FunctionType));
                for (int i = 0; i < typeNames.Length; i++)
                {
                    if (typeValues[i] != ((int) Logic.FunctionButton.FunctionType.EVENT))
                        cbgc.ValidValues.Add(typeValues[i].ToString(), typeNames[i]);
                }
                
                
                //Set column colors
                grid.Columns["Active"].BackgroundColor = Logic.Constants.COLOR_BLUE;
                grid.Columns["Description"].BackgroundColor = Logic.Constants.COLOR_BLUE;
                grid.Columns["Type"].BackgroundColor = Logic.Constants.COLOR_BLUE;
                
                grid.Columns["Name"].BackgroundColor = Logic.Constants.COLOR_RED;
                grid.Columns["PicturePath"].BackgroundColor = Logic.Constants.COLOR_RED;
                grid.Columns["No Button"].BackgroundColor = Logic.Constants.COLOR_RED;
                grid.Columns["FormType"].BackgroundColor = Logic.Constants.COLOR_RED;
                grid.Columns["Position"].BackgroundColor = Logic.Constants.COLOR_RED;
                grid.Columns["DisplayOnSide"].BackgroundColor = Logic.Constants.COLOR_RED;
                
                
                
                grid.Columns["Function"].BackgroundColor = Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Permission"].BackgroundColor = Logic.Constants.COLOR_DARKGREY;
                
                grid.AutoResizeColumns();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Resets the inherited change lists and reloads dtoList from the database. The grid rows
        /// themselves come from the SetGrid query, so AddRow depends on maxRowIndex matching the
        /// grid's row count. Example: 4 stored rules give maxRowIndex 4, so the next added row is
        /// written at index 4. The method returns true even when loading throws.
        /// </summary>
        protected override bool FillList()
        {
            try
            {
                deleteList = new List<ILogicDTO>();
                updateList = new List<ILogicDTO>();
                maxRowIndex = 0;

                dtoList = Logic.FunctionButtonDTO.GetFunctionButtons();
                maxRowIndex = dtoList.Count;
                
                // Special case: AddRow must be called when no rows exist so we have to 
                // Clear the existing query result
                if (maxRowIndex == 0)
                {
                    grid.DataTable.Rows.Clear();
                }
                
                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);

                return true;
            }
        }
        
        #endregion Form methodes
        
        /// <summary>
        /// Registers the handlers of the grid columns, the buttons and the row menu entries.
        /// </summary>
        protected override void RegisterHandler()
        {
            // The Active click has a before handler that can cancel the toggle and an after
            // handler that copies the new value into the DTO.
            this.grid.Columns["Active"].AddHandler_Click(ModeComponent.FormModes.All, this.Active_Validate, this.Active_Clicked);
            this.grid.Columns["Description"].AddHandler_Validate(ModeComponent.FormModes.All, this.Description_Validate, null);
            this.grid.Columns["Name"].AddHandler_Validate(ModeComponent.FormModes.All, this.Name_Validate, null);
            // The before handler reads the old Type value and can block the change. The after
            // handler stores the new value.
            this.grid.Columns["Type"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.Type_SelectedBefore, this.Type_Selected);
            this.grid.Columns["FormType"].AddHandler_Validate(ModeComponent.FormModes.All, this.FormType_Validate, null);
            this.grid.Columns["Function"].AddHandler_Validate(ModeComponent.FormModes.All, this.Function_Validate, null);
            this.grid.Columns["PicturePath"].AddHandler_Validate(ModeComponent.FormModes.All, this.PicturePath_Validate, null);
            this.grid.Columns["No Button"].AddHandler_Click(ModeComponent.FormModes.All, this.NoButton_Clicked);
            this.grid.Columns["DisplayOnSide"].AddHandler_Click(ModeComponent.FormModes.All, this.DisplayOnSide_Clicked);
            this.grid.Columns["Position"].AddHandler_Validate(ModeComponent.FormModes.All, this.Position_Validate, null);
            // A double-click and a link press on Function both end in ShowCodeEditor, and both
            // handlers cancel the default action first.
            this.grid.Columns["Function"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridFunctionColumnClicked, null);
            this.grid.Columns["Function"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.LinkPressedBefore, null);
            this.grid.Columns["Permission"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridPermissionColumnClicked, null);
            this.grid.Columns["Permission"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.PermissionLinkPressedBefore, null);

            this.form.AddHandler_Resize(ModeComponent.FormModes.All, this.FormResizeAfter);
            Button.GetFromUID(this.form, "1").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonUpdateClicked, null);
            Button.GetFromUID(this.form, "B_ADD").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonAddClicked);
            Button.GetFromUID(this.form, "B_DEL").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonDelClicked);
            Button.GetFromUID(this.form, "B_SWITCH").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonSwitchClicked, null);

            // The first three callbacks handle the row menu's add, delete and duplicate entries.
            // The last one drops the stored instance, so the next GetForm builds a new form.
            this.RegisterRowMenus(this.RowAddClicked, this.RowDelClicked, this.RowDuplicateClicked, () => fbForm = null);
        }

        #region In Formevents

        /// <summary>
        /// Runs before the checkbox changes, so a cell value other than "Y" means this click would
        /// activate the rule. Only activation checks the rule's dependency, and deactivating is
        /// never blocked. The Code is put into the SQL literal with each single quote doubled, so
        /// "A'B" becomes 'A''B'.
        /// </summary>
        void Active_Validate(Click eventVal)
        {
            try
            {
                bool toggleValue = grid.GetValue("Active", eventVal.Row) != "Y";

                if (toggleValue)
                {
                    //Check Dependent Modules
                    string code = grid.GetValue("Code", eventVal.Row);
                    string query = QueryUtils.FormatQuery($@"SELECT ISNULL([U_Dependency],'') FROM [@COR_CUSTOM_FUNCB] WHERE [Code] = '{(code ?? string.Empty).Replace("'", "''")}'");
                    object sqlResult = SQL.ExecuteScalar(query);

                    // A null scalar means no row or no value and counts as no dependency. A
                    // dependency listed but not found in SwissAddonFramework.Global.LoadedModules cancels the click.
                    string dependency = sqlResult != null ? (string) sqlResult : string.Empty;
                    if (!string.IsNullOrEmpty(dependency) && !SwissAddonFramework.Global.LoadedModules.ContainsKey(dependency))
                    {
                        string message = $@"Rule cannot be activated because a dependent module has not been loaded: {dependency}";
                        StatusBar.WriteError(message);
                        // Cancelling here leaves the checkbox unchanged, so Active_Clicked does
                        // not run for this click.
                        eventVal.ExecuteSAPAction = false;
                    }
                }
            }
            catch (Exception e)
            {
                HandleError("Error while clicking Active", e);
            }
        }

        /// <summary>
        /// Runs after the toggle, so the cell already holds the new value. The outer finally
        /// unfreezes the form even after the early return of the header branch.
        /// </summary>
        void Active_Clicked(Click eventVal)
        {
            try
            {
                try
                {
                    form.Freeze(true);
                    // A negative row is handled as a header click. Every row is set to the
                    // opposite of row 0's current value, so a "Y" in row 0 turns all rows to "N".
                    // Every row's DTO is queued, and the form is switched to Update mode.
                    if (eventVal.Row < 0)
                    {
                        bool toggleValue = grid.GetValue("Active", 0) != "Y";
                        string newValue = toggleValue ? "Y" : "N";
                        
                        for (int i = 0; i < grid.Rows.Count; i++)
                        {
                            grid.SetValue("Active", i, newValue);
                            dtoList[grid.GetValue("Code", i)].IsActive = toggleValue;
                            AddDTO(dtoList[grid.GetValue("Code", i)]);
                        }
                        
                        form.Mode = Form.FormModes.Update;
                       
                        return;
                    }
                    
                    string text = grid.GetValue("Active", eventVal.Row);
                    dtoList[grid.GetValue("Code", eventVal.Row)].IsActive = text == "Y";
                    AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
                }
                catch (Exception e)
                {
                    HandleError("Error while clicking Active", e);
                }
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Unedited cells are skipped. A text longer than 50 characters is rejected: a 51-character
        /// description shows the message and cancels the change, while 50 characters are accepted.
        /// Only accepted text reaches the DTO and the update queue.
        /// </summary>
        void Description_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("Description", eventVal.Row);

                if (text.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                dtoList[grid.GetValue("Code", eventVal.Row)].Description = text;

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Applies the same 50-character rule as Description_Validate, but to FunctionName.
        /// </summary>
        void Name_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("Name", eventVal.Row);

                if (text.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                dtoList[grid.GetValue("Code", eventVal.Row)].FunctionName = text;

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Reads the Type value from before the selection. A row already set to EASYFUNCTION or
        /// ROWFUNCTION keeps its type. An empty or non-numeric value, such as on a freshly added
        /// row, fails TryParse, so any first type is allowed.
        /// </summary>
        void Type_SelectedBefore(ComboSelected eventVal)
        {
            if (eventVal.ItemChanged)
            {
                var currentType = -1;
                var currentTypeValue = grid.GetValue("Type", eventVal.Row);
                if (int.TryParse(currentTypeValue, out currentType))
                {
                    if (currentType == (int)Logic.FunctionButton.FunctionType.EASYFUNCTION)
                    {
                        eventVal.ExecuteSAPAction = false;
                        MessageBox.Show("You cannot change from EasyFunction.", "OK");
                    }
                    else if (currentType == (int)Logic.FunctionButton.FunctionType.ROWFUNCTION)
                    {
                        eventVal.ExecuteSAPAction = false;
                        MessageBox.Show("You cannot change from RowFunction.", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Converts the selected numeric key back into the enum. An empty or non-numeric value
        /// makes int.Parse throw; the exception is logged and the DTO keeps its previous type.
        /// </summary>
        void Type_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("Type", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].Type = (Logic.FunctionButton.FunctionType) int.Parse(text);

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Copies the FormType text into the DTO as entered, without further checks.
        /// </summary>
        void FormType_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("FormType", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].FormType = text;

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Copies the cell text into the DTO's Function field. Code saved from the editor reaches
        /// that field through ShowCodeEditor instead.
        /// </summary>
        void Function_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("Function", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].Function = text;

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Copies the picture path text as entered. Whether the path exists is not checked here.
        /// </summary>
        void PicturePath_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("PicturePath", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].PicturePath = text;

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// A click handler without an ItemChanged check: every click copies the cell's current
        /// "Y"/"N" state into DisplNoButton and queues the DTO.
        /// </summary>
        void NoButton_Clicked(Click eventVal)
        {
            try
            {
                string text = grid.GetValue("No Button", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].DisplNoButton = text == "Y";

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Works like NoButton_Clicked, but for the DisplayOnSide flag.
        /// </summary>
        void DisplayOnSide_Clicked(Click eventVal)
        {
            try
            {
                string text = grid.GetValue("DisplayOnSide", eventVal.Row);

                dtoList[grid.GetValue("Code", eventVal.Row)].DisplayOnSide = text == "Y";

                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Parses the position as an integer, so "3" stores 3. Text such as "3a" or an empty cell
        /// throws; the error is logged and shown in the status bar, and the DTO keeps its previous
        /// Position.
        /// </summary>
        void Position_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string text = grid.GetValue("Position", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Position = int.Parse(text);
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception exception)
            {
                ModuleUtils.Log(exception);
                StatusBar.WriteError(exception.Message);
            }
        }

        void GridFunctionColumnClicked(DoubleClick eventVal)
        {
            // Cancelling the default action keeps the double-click from doing anything besides
            // opening the editor.
            eventVal.ExecuteSAPAction = false;

            ShowCodeEditor(eventVal.Row);
        }

        void LinkPressedBefore(LinkPressed eventVal)
        {
            // Cancelling stops the default link action, so the link opens the editor.
            eventVal.ExecuteSAPAction = false;

            ShowCodeEditor(eventVal.Row);
        }

        /// <summary>
        /// Chooses an editor from the row's Type cell, compared as the enum's numeric string.
        /// dtoKey is captured when the editor opens, so the Save callbacks write back to that row's
        /// DTO. Each callback sets Update mode and queues the DTO through AddDTO.
        /// </summary>
        void ShowCodeEditor(int row)
        {
            var code = dtoList[grid.GetValue("Code", row)].Function;
            var dtoKey = grid.GetValue("Code", row);

            if (grid.GetValue("Type", row) == ((int) Logic.FunctionButton.FunctionType.CSCODE).ToString())
            {
                // An empty function starts from the generated skeleton for C# and VB. A shell command opens
                // with the stored text as it is. A type not listed here, such as EVENT, opens
                // nothing.
                if (string.IsNullOrEmpty(code))
                {
                    code = Logic.RuleSkeleton.GetSkeleton(Logic.RuleSkeleton.RuleType.FunctionButton, Logic.RuleSkeleton.Language.CS);
                }

                // The code is handled as a single method named after the row's Code; for Code "5"
                // the name is Run_FB_RENROLOR_CUS_5.
                CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, CodeEditor.ParseType.METHOD, $@"Run_FB_RENROLOR_CUS_{dtoKey}", code, (CodeEditor editor) =>
                {
                    editor.Save += delegate (string sourcecode)
                    {
                        form.Mode = Form.FormModes.Update;
                        dtoList[dtoKey].Function = sourcecode;
                        AddDTO(dtoList[dtoKey]);
                    };
                    editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].FunctionName);
                });
            }
            else if (grid.GetValue("Type", row) == ((int) Logic.FunctionButton.FunctionType.VBCODE).ToString())
            {
                if (string.IsNullOrEmpty(code))
                {
                    code = Logic.RuleSkeleton.GetSkeleton(Logic.RuleSkeleton.RuleType.FunctionButton, Logic.RuleSkeleton.Language.VB);
                }

                CodeEditor.ShowCodeEditor(CodeEditor.Language.VBNET, CodeEditor.ParseType.METHOD, $@"Run_FB_RENROLOR_CUS_{dtoKey}", code, (CodeEditor editor) =>
                {
                    editor.Save += delegate (string sourcecode)
                    {
                        form.Mode = Form.FormModes.Update;
                        dtoList[dtoKey].Function = sourcecode;
                        AddDTO(dtoList[dtoKey]);
                    };
                    editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].FunctionName);
                });
            }
            else if (grid.GetValue("Type", row) == ((int) Logic.FunctionButton.FunctionType.SHELL).ToString())
            {
                // Shell commands use SQL highlighting with ParseType.ALL and no method name, so
                // the stored text is edited as a whole.
                CodeEditor.ShowCodeEditor(CodeEditor.Language.SQL, CodeEditor.ParseType.ALL, "", code, (CodeEditor editor) =>
                {
                    editor.Save += delegate (string sourcecode)
                    {
                        form.Mode = Form.FormModes.Update;
                        dtoList[dtoKey].Function = sourcecode;
                        AddDTO(dtoList[dtoKey]);
                    };
                    editor.AppendFormTitle(dtoList[grid.GetValue("Code", row)].FunctionName);
                });
            }
            else if (grid.GetValue("Type", row) == ((int) Logic.FunctionButton.FunctionType.EASYFUNCTION).ToString())
            {
                // On save, the chosen rule name is stored in EasyFunctionRule, and Function is
                // regenerated from that name by CustomizeCodeGenerator. Function therefore holds
                // generated code, not code edited by the user.
                var easyFunctionsForm = new EasyFunctionsForm();
                easyFunctionsForm.Save += delegate (string ruleName)
                    {
                        form.Mode = Form.FormModes.Update;
                        dtoList[dtoKey].EasyFunctionRule = ruleName;
                        dtoList[dtoKey].Function = Logic.EasyFunction.CustomizeCodeGenerator.CreateFunctionButtonCode(Logic.EasyFunction.CustomizeCodeGenerator.RuleType.EasyFunction, ruleName);
                        AddDTO(dtoList[dtoKey]);
                    };
                var existingRuleName = dtoList[dtoKey].EasyFunctionRule;
                // A stored rule name that no longer exists falls through to Add mode, the same as
                // an empty name.
                if (!string.IsNullOrEmpty(existingRuleName)
                    && Logic.EasyFunction.EasyFunctionRule.RuleExists(existingRuleName))
                {
                    easyFunctionsForm.Show(Logic.EasyFunction.EasyFunctionRule.GetByName(existingRuleName));
                }
                else
                {
                    easyFunctionsForm.Show(Form.FormModes.Add);
                }
            }
            else if (grid.GetValue("Type", row) == ((int)Logic.FunctionButton.FunctionType.ROWFUNCTION).ToString())
            {
                // Mirrors the EasyFunction branch but uses the RowFunction rule type and
                // RowFunctionRule. The rule name is still stored in the EasyFunctionRule field.
                var rowFunctionsForm = new RowFunctionsForm();
                rowFunctionsForm.Save += delegate (string ruleName)
                {
                    form.Mode = Form.FormModes.Update;
                    dtoList[dtoKey].EasyFunctionRule = ruleName;
                    dtoList[dtoKey].Function = Logic.EasyFunction.CustomizeCodeGenerator.CreateFunctionButtonCode(Logic.EasyFunction.CustomizeCodeGenerator.RuleType.RowFunction, ruleName);
                    AddDTO(dtoList[dtoKey]);
                };
                var existingRuleName = dtoList[dtoKey].EasyFunctionRule;
                if (!string.IsNullOrEmpty(existingRuleName)
                    && Logic.RowFunction.RowFunctionRule.RuleExists(existingRuleName))
                {
                    rowFunctionsForm.Show(Logic.RowFunction.RowFunctionRule.GetByName(existingRuleName));
                }
				else
				{
					rowFunctionsForm.Show(Form.FormModes.Add);
				}
			}
        }

        /// <summary>
        /// The finally block unfreezes the form even when the column resize throws.
        /// </summary>
        void FormResizeAfter(FormResize eventVal)
        {
            try
            {
                try
                {
                    grid.AutoResizeColumns();
                }
                catch (Exception exception)
                {
                    ModuleUtils.Log(exception);
                }
            }
            finally
            {
                eventVal.Form.Freeze(false);
            }
        }

        /// <summary>
        /// Opens the permission dialog with this form, the row's Code, and the DTO's current
        /// permission and description. The Code must be present in dtoList.
        /// </summary>
        protected override void OpenPermissionForm(int row)
        {
            string id = grid.GetValue("Code", row);
            PermissionForm.GetForm(this, id, dtoList[id].Permission, dtoList[id].Description);
        }
        #endregion
        
        #region Menu Events
        /// <summary>
        /// Menu clicks while this form is not selected, or when reading Selected throws, are left
        /// to the default action untouched. The default action is cancelled only when this handler
        /// adds the row itself.
        /// </summary>
        void RowAddClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    if (!form.Selected)
                        return;
                }
                catch (Exception)
                {
                    return;
                }

                eventVal.ExecuteSAPAction = false;
                AddRow();
            }
            catch (Exception exception)
            {
                ModuleUtils.Log(exception);
                StatusBar.WriteWarning("Error while trying to add Row: " + exception.Message);
            }
        }

        /// <summary>
        /// Uses the same selected-form guard as RowAddClicked before deleting the selected rows.
        /// </summary>
        void RowDelClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    if (!form.Selected)
                        return;
                }
                catch (Exception)
                {
                    return;
                }

                eventVal.ExecuteSAPAction = false;
                DeleteRow();
            }
            catch (Exception exception)
            {
                ModuleUtils.Log(exception);
                StatusBar.WriteWarning("Error while trying to delete Row: " + exception.Message);
            }
        }
        #endregion
        
        #region Button Events

        /// <summary>
        /// The button belongs to this form, so unlike the menu handlers no selected-form check is
        /// needed.
        /// </summary>
        void ButtonAddClicked(Click eventVal)
        {
            try
            {
                AddRow();
            }
            catch (Exception exception)
            {
                ModuleUtils.Log(exception);
                StatusBar.WriteWarning("Error while trying to add Row: " + exception.Message);
            }
        }

        void ButtonDelClicked(Click eventVal)
        {
            try
            {
                DeleteRow();
            }
            catch (Exception exception)
            {
                ModuleUtils.Log(exception);
                StatusBar.WriteWarning("Error while trying to delete Row: " + exception.Message);
            }
        }

        /// <summary>
        /// Only the first selected row is duplicated. The source DTO is saved first, so edits held
        /// in memory are stored. AddRow then creates and stores a new rule, and FillDTOValues
        /// copies the fields into it and saves it.
        /// </summary>
        void RowDuplicateClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    try
                    {
                        if (!form.Selected)
                            return;
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    eventVal.ExecuteSAPAction = false;

                    if (grid.SelectedRows.Count == 0)
                    {
                        StatusBar.WriteWarning("Please Select A Row");
                        return;
                    }

                    string key = grid.GetValue("Code", grid.SelectedRows.RowIndex(0));
                    Logic.FunctionButtonDTO oldDTO = dtoList[key];
                    oldDTO.Save();

                    Logic.FunctionButtonDTO newDTO = AddRow();

                    AddDTO(FillDTOValues(oldDTO, newDTO));
                    
                    // SetGrid reloads the rows from the database in Description order, so the copy
                    // shows its stored values. SetColumns must follow to set up the reloaded
                    // columns again. dtoList is not reloaded.
                    form.Freeze(true);
                    SetGrid();
                    SetColumns();
                    form.Mode = Form.FormModes.Update;
                }
                catch (Exception exception)
                {
                    ModuleUtils.Log(exception);
                }
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// The new rule is saved before the user confirms, so the database can assign its Code;
        /// Load then reads that Code back. The Code and the Function link text are written into row
        /// maxRowIndex, which must be the row just appended. Adding a Code that is already in
        /// dtoList throws.
        /// </summary>
        Logic.FunctionButtonDTO AddRow()
        {
            grid.DataTable.Rows.Add();
            var dto = new Logic.FunctionButtonDTO
            {
                Creator = B1Connector.GetB1Connector().UserId.ToString()
            };

            dto.Save(); //save to get the ID set by SAP
            dto.Load(); // reload DTO


            grid.SetValue("Code", maxRowIndex, dto.Code);
            grid.SetValue("Function", maxRowIndex, Logic.Constants.EDITTEXT);

            maxRowIndex++;

            dtoList.Add(dto.Code, dto);

            return dto;
        }

        /// <summary>
        /// Copies the rule fields and saves the new DTO right away. Position, DisplayOnSide and
        /// EasyFunctionRule are not copied, so they keep the new DTO's values.
        /// </summary>
        Logic.FunctionButtonDTO FillDTOValues(Logic.FunctionButtonDTO oldDTO, Logic.FunctionButtonDTO newDTO)
        {
            newDTO.IsActive = oldDTO.IsActive;
            newDTO.Description = oldDTO.Description;
            newDTO.FunctionName = oldDTO.FunctionName;
            newDTO.Type = oldDTO.Type;
            newDTO.FormType = oldDTO.FormType;
            newDTO.Function = oldDTO.Function;
            newDTO.PicturePath = oldDTO.PicturePath;
            newDTO.DisplNoButton = oldDTO.DisplNoButton;
            newDTO.Permission = oldDTO.Permission;
            newDTO.Save();

            return newDTO;
        }

        /// <summary>
        /// Each selected row's DTO is loaded fresh from the database by its Code, marked Deleted,
        /// and queued in deleteList. Unsaved edits held in dtoList are not part of that object.
        /// maxRowIndex drops by one for each row, keeping it equal to the grid's row count.
        /// </summary>
        void DeleteRow()
        {
            int rows = grid.SelectedRows.Count;

            if (rows == 0)
            {
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                return;
            }

            List<int> rowsToRemove = new List<int>();

            for (int i = 0; i < rows; i++)
            {
                int rowToDelete = grid.SelectedRows.RowIndex(i);
                string key = grid.GetValue("Code", rowToDelete);
                var dto = new Logic.FunctionButtonDTO(key);
                dto.Load();
                dto.Deleted = true;
                deleteList.Add(dto);
                maxRowIndex--;
                rowsToRemove.Add(rowToDelete);
            }

            // Rows are removed from the highest index down, so earlier removals do not shift the
            // rows still to be removed. For selected rows 1 and 3, row 3 is removed first, then
            // row 1.
            rowsToRemove.Sort();

            for (int i = rowsToRemove.Count - 1; i >= 0; i--)
            {
                grid.DataTable.Rows.Remove(rowsToRemove[i]);
            }

            form.Mode = Form.FormModes.Update;
        }

        /// <summary>
        /// Any mode other than OK means there are pending changes. Only Button1 ("Yes") continues;
        /// otherwise the click is cancelled and the form stays open. After confirming, the form
        /// closes and FunctionButtonForm2 opens in Find mode.
        /// </summary>
        void ButtonSwitchClicked(Click e)
        {
            if (e.Form.Mode != Form.FormModes.OK)
            {
                MessageBox.Buttons messageBox = MessageBox.Show(LanguageManager.T("EVVILIX", "You will lose your changes if you switch forms. Continue?"), LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), MessageBox.Buttons.Button2);

                if (messageBox != MessageBox.Buttons.Button1)
                {
                    e.ExecuteSAPAction = false;
                    return;
                }
            }

            e.Form.Close();
            FunctionButtonForm2 newFB2 = new FunctionButtonForm2();
            newFB2.Show();
            newFB2.SetFormMode(Form.FormModes.Find);
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Only active rules are passed to the handler. A null dictionary adds nothing, although
        /// the handler is still fetched. RefreshRules passes a fresh load from the database, so the
        /// buttons reflect stored data, not unsaved edits in the grid.
        /// </summary>
        public static void RefreshUserRules(Dictionary<string, Logic.FunctionButtonDTO> rules)
        {
            Logic.FunctionButton.FunctionButtonHandler2 handler = Logic.FunctionButton.FunctionButtonHandler2.GetHandler();

            if (rules != null)
            {
                List<Logic.FunctionButton.FunctionButton> fBs = new List<Logic.FunctionButton.FunctionButton>();

                foreach (Logic.FunctionButtonDTO dto in rules.Values)
                {
                    if (dto.IsActive)
                    {
                        Logic.FunctionButton.FunctionButton fb = new Logic.FunctionButton.FunctionButton();
                        SetValues(fb, dto.Code, dto);
                        fBs.Add(fb);
                    }
                }

                handler.AddItems(fBs);
            }
        }
        

        /// <summary>
        /// The button's identifier is Constants.PREFIX followed by the rule's Code. The remaining
        /// arguments come straight from the DTO, in the order SetFunctionButton takes them.
        /// </summary>
        static void SetValues(Logic.FunctionButton.FunctionButton fb, string key, Logic.FunctionButtonDTO entry)
        {
            fb.SetFunctionButton(Logic.Constants.PREFIX + key, entry.Description, entry.FunctionName, entry.Type,
            entry.FormType, entry.Function, null, entry.PicturePath, entry.DisplNoButton,
             entry.Permission, entry.Position, entry.ErrorBox, entry.ErrorStatus, entry.DisplayOnSide);
        }

        /// <summary>
        /// Stamps the current user and local time on each call. A DTO already in updateList is not
        /// added again, so several edits to one row still queue it only once.
        /// </summary>
        void AddDTO(Logic.FunctionButtonDTO dto)
        {
            dto.LastModifiedBy = B1Connector.GetB1Connector().UserId.ToString();
            dto.LastModified = System.DateTime.Now.ToString();
            if (!updateList.Contains(dto))
            {
                updateList.Add(dto);
            }
        }

        /// <summary>
        /// Takes a Code that must be a key in dtoList. It stores the permission text, queues the
        /// DTO, and switches to Update mode so the change can be saved.
        /// </summary>
        public override void PermissionUpdate(string dtoCode, string value)
        {
            dtoList[dtoCode].Permission = value;

            AddDTO(dtoList[dtoCode]);
            form.Mode = Form.FormModes.Update;
        }
        protected override void RefreshRules()
        {
            // Loads the rules again from the database rather than using dtoList, so only stored
            // values take effect.
            RefreshUserRules(Logic.FunctionButtonDTO.GetFunctionButtons());
        }

        protected override string NameSpace()
        {
            return "RENROLOR_CUSTOM_FB";
        }
        #endregion
    }
}
