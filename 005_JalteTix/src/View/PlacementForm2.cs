/*
 * Edits item placement rules in a grid that is filled from the [@COR_CUSTOM_PLACE] table, showing
 * only rows not flagged as deleted, ordered by rule name. Loaded rules are kept in dtoList, keyed
 * by their Code. Each cell handler uses the row's hidden Code value to find its DTO, copies the
 * edited value into it and queues it in updateList through AddDTO. Deleted rows are queued in
 * deleteList instead. New and duplicated rows are saved to the table at once. RefreshUserRules
 * passes every active rule to PlacementHandler2. A static pForm holds the open instance, so
 * GetObject can show the existing form again instead of building a new one.
 */
namespace JalteTix.View
{
    using JalteTix.Logic.ItemPlacement;
    using System;
    using System.Collections.Generic;
    using SwissAddonFramework.UI.Components;
    using SwissAddonFramework.UI.EventHandling.ItemEvents;
    using SwissAddonFramework.UI.EventHandling.MenuEvents;

    using SwissAddonFramework.DI;
    using DTO = JalteTix.Logic.PlacementDTO;
    using SwissAddonFramework.Language;
    using SwissAddonFramework.Messaging;
    using Dialogs = SwissAddonFramework.UI.Dialogs;
    using JalteTix.Data;

    /// <summary>
    /// Grid rows and dtoList entries are linked only through the hidden Code column, so every
    /// handler looks up its DTO by that column's value in the row.
    /// </summary>
    internal class PlacementForm2 : ACustomizeForm
    {
        #region Singleton

        /// <summary>
        /// Created in the constructor with this form and switched on or off by ButtonWizardClicked.
        /// </summary>
        public JalteTix.Logic.ItemWizard wizard;
        /// <summary>
        /// Kept so the wizard click handler can change the button caption.
        /// </summary>
        public Button buttonWizard;
        /// <summary>
        /// Set by the constructor, cleared when the layout fails to load and cleared by the
        /// callback given to RegisterRowMenus.
        /// </summary>
        public static PlacementForm2 pForm;

        /// <summary>
        /// With no live instance, the constructor runs and assigns pForm itself; otherwise the
        /// existing form is made visible again. A failed load leaves pForm null, so the next call
        /// builds a new form again.
        /// </summary>
        public static PlacementForm2 GetObject()
        {
            if (pForm == null)
            {
                return new PlacementForm2();
            }
            else
            {
                pForm.form.Visible = true;
            }
            return pForm;
        }

        #endregion Singleton

        /// <summary>
        /// DTO Objects of Rules to Handle Updates and Deletions Locally
        /// </summary>
        public Dictionary<string, DTO> dtoList = new Dictionary<string, DTO>();

        /// <summary>
        /// pForm is assigned before ShowForm, so ShowForm can clear it on failure. FillList runs
        /// only after the layout has loaded, because it reads the CHB_Event item from the form.
        /// </summary>
        private PlacementForm2()
        {
            try
            {
                wizard = new JalteTix.Logic.ItemWizard(this);
                pForm = this;
                if (!ShowForm()) { return; }
                FillList();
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
                // On a failed load pForm is cleared, so GetObject will not return a form without a
                // layout.
                if (!ShowForm(JalteTix.Logic.Constants.XMLPATH + "Placement.xml")) { pForm = null; return false; }

                // set color legend
                Label blue = (Label)form.Items["L_Blue"];
                blue.BackgroundColor = JalteTix.Logic.Constants.COLOR_BLUE;
                Label red = (Label)form.Items["L_Red"];
                red.BackgroundColor = JalteTix.Logic.Constants.COLOR_RED;
                Label lightgrey = (Label)form.Items["L_Dark"];
                lightgrey.BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                Label green = (Label)form.Items["L_Green"];
                green.BackgroundColor = JalteTix.Logic.Constants.COLOR_GREEN;
                return true;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                pForm = null;
                return false;
            }
        }

        protected override void SetGrid()
        {
            // ISNULL treats a missing U_DeletedF as 'N', so rows never flagged still appear.
            // Permission is constant text from PERMISSIONTEXT on every row, not a stored value.
            // The column aliases become the grid column keys used by SetColumns and
            // RegisterHandler, so renaming an alias breaks those lookups.
            string qStr = QueryUtils.FormatQuery(
                @"
                SELECT
                    [Code] AS [Code],
                    [U_Active] AS [Active],
                    [U_RuleName] AS [Description],
                    [U_FormType] AS [FormType],
                    [U_ItemUID] AS [ItemUID],
                    [U_RefItem] AS [RefItem],
                    [U_Left] AS [Left],
                    [U_Top] AS [Top],
                    [U_Width] AS [Width],
                    [U_Height] AS [Height],
                    [U_From_pane] AS [From Pane],
                    [U_To_pane] AS [To Pane],
                    [U_TabOrder] AS [TabOrder],
                    [U_FontSize] AS [FontSize],
                    [U_FontStyle] AS [FontStyle],
                    [U_Invisible] AS [Invisible],
                    [U_Disabled] AS [Disabled],
                    [U_CodeXML] AS [RunAsCode],
                    '" + JalteTix.Logic.Constants.PERMISSIONTEXT + @"' AS [Permission]
                FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_DeletedF], 'N') != 'Y'  ORDER BY [U_RuleName]");
            SetGrid(qStr);
        }

        protected override void SetColumns()
        {
            try
            {
                // Titles are set before AutoResizeColumns, so the widths are computed with the new
                // titles in place.
                foreach (string col in grid.Columns.Keys)
                {
                    SetColumnTitle(col);
                }
                grid.AutoResizeColumns();
                // The column is hidden but must stay in the grid, because every handler reads it
                // to find the DTO.
                grid.Columns["Code"].Visible = false;
                // These checkbox columns hold "Y"/"N" strings, which the click handlers compare
                // with "Y".
                grid.Columns["Active"].Type = GridColumn.Types.CheckBox;
                grid.Columns["Invisible"].Type = GridColumn.Types.CheckBox;
                grid.Columns["Disabled"].Type = GridColumn.Types.CheckBox;
                grid.Columns["RunAsCode"].Type = GridColumn.Types.CheckBox;
                grid.Columns["FontStyle"].Type = GridColumn.Types.ComboBox;

                grid.Columns["Active"].BackgroundColor = JalteTix.Logic.Constants.COLOR_BLUE;
                grid.Columns["Description"].BackgroundColor = JalteTix.Logic.Constants.COLOR_BLUE;
                grid.Columns["FormType"].BackgroundColor = JalteTix.Logic.Constants.COLOR_RED;
                grid.Columns["ItemUID"].BackgroundColor = JalteTix.Logic.Constants.COLOR_RED;
                grid.Columns["RefItem"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Left"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Top"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Width"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Height"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["From Pane"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["To Pane"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["TabOrder"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["FontSize"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["FontStyle"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Invisible"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["Disabled"].BackgroundColor = JalteTix.Logic.Constants.COLOR_LIGHTGREY;
                grid.Columns["RunAsCode"].BackgroundColor = JalteTix.Logic.Constants.COLOR_GREEN;
                grid.Columns["Permission"].BackgroundColor = JalteTix.Logic.Constants.COLOR_DARKGREY;

                ((TextEditGridColumn)grid.Columns["Permission"].SpecificGridColumn).LinkObjectType = "13";
                grid.Columns["Permission"].Width = 30;
                grid.Columns["Permission"].Editable = false;

                ((ComboBoxGridColumn)grid.Columns["FontStyle"].SpecificGridColumn).DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                foreach (string fStyle in Enum.GetNames(typeof(SwissAddonFramework.UI.Components.Item.FontStyles)))
                {
                    // Enum.Parse turns the name back into its member, and the cast gives the
                    // number stored as the combo key.
                    int value = (int)Enum.Parse(typeof(SwissAddonFramework.UI.Components.Item.FontStyles), fStyle);
                    ((ComboBoxGridColumn)grid.Columns["FontStyle"].SpecificGridColumn).ValidValues.Add(value.ToString(), fStyle);
                }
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
                // Pending updates and deletions are discarded on each reload, because the DTOs are
                // rebuilt from the table.
                deleteList = new List<ILogicDTO>();
                updateList = new List<ILogicDTO>();
                maxRowIndex = 0;

                dtoList = JalteTix.Logic.PlacementDTO.GetPlacements();

                // AddRow uses this as the grid index of the next new row. With 5 rules loaded, the
                // first added row is index 5.
                maxRowIndex = dtoList.Count;

                // With no stored rules, the grid's rows are cleared explicitly.
                if (maxRowIndex == 0)
                {
                    grid.DataTable.Rows.Clear();
                }

                CheckBox chkEvent = CheckBox.GetFromUID(form, "CHB_Event");
                // The checkbox shows the saved configuration value that Refresh has just read.
                chkEvent.Checked = CustomizeConfigDTO.Refresh().UseResizeEvent;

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
            // Each handler is bound by the column alias from the query in SetGrid.
            this.grid.Columns["Active"].AddHandler_Click(ModeComponent.FormModes.All, this.Active_Clicked);
            this.grid.Columns["Description"].AddHandler_Validate(ModeComponent.FormModes.All, this.Name_Validate, null);
            this.grid.Columns["FormType"].AddHandler_Validate(ModeComponent.FormModes.All, this.FormType_Validate, null);
            this.grid.Columns["ItemUID"].AddHandler_Validate(ModeComponent.FormModes.All, this.ItemUID_Validate, null);
            this.grid.Columns["Left"].AddHandler_Validate(ModeComponent.FormModes.All, this.Left_Validate, null);
            this.grid.Columns["Top"].AddHandler_Validate(ModeComponent.FormModes.All, this.Top_Validate, null);
            this.grid.Columns["Width"].AddHandler_Validate(ModeComponent.FormModes.All, this.Width_Validate, null);
            this.grid.Columns["Height"].AddHandler_Validate(ModeComponent.FormModes.All, this.Height_Validate, null);
            this.grid.Columns["From Pane"].AddHandler_Validate(ModeComponent.FormModes.All, this.FromPane_Validate, null);
            this.grid.Columns["To Pane"].AddHandler_Validate(ModeComponent.FormModes.All, this.ToPane_Validate, null);
            this.grid.Columns["TabOrder"].AddHandler_Validate(ModeComponent.FormModes.All, this.TabOrder_Validate, null);
            this.grid.Columns["Invisible"].AddHandler_Click(ModeComponent.FormModes.All, this.Invisible_Clicked);
            this.grid.Columns["Disabled"].AddHandler_Click(ModeComponent.FormModes.All, this.Disabled_Clicked);
            this.grid.Columns["RunAsCode"].AddHandler_Click(ModeComponent.FormModes.All, this.Code_Clicked);
            this.grid.Columns["RefItem"].AddHandler_Validate(ModeComponent.FormModes.All, this.RefItem_Validate, null);
            this.grid.Columns["FontSize"].AddHandler_Validate(ModeComponent.FormModes.All, this.FontSize_Validate, null);
            this.grid.Columns["FontStyle"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.FontStyle_Selected);
            this.grid.Columns["Permission"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridPermissionColumnClicked, null);
            this.grid.Columns["Permission"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.PermissionLinkPressedBefore, null);

            this.form.AddHandler_Resize(ModeComponent.FormModes.All, this.FormResizeAfter);
            Button.GetFromUID(this.form, "1").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonUpdateClicked, null);
            Button.GetFromUID(this.form, "B_ADD").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonAddClicked);
            Button.GetFromUID(this.form, "B_DEL").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonDelClicked);
            this.buttonWizard = Button.GetFromUID(this.form, "B_WIZARD");
            this.buttonWizard.AddHandler_Click(ModeComponent.FormModes.All, this.ButtonWizardClicked);
            CheckBox.GetFromUID(this.form, "CHB_Event").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, this.CheckBoxClicked);

            // These are the add, delete and duplicate row menu handlers; the last callback clears
            // pForm, so GetObject builds a new form afterwards.
            this.RegisterRowMenus(this.RowAddClicked, this.RowDelClicked, this.RowDuplicateClicked, () => pForm = null);
        }

        #region Itemevents

        /// <summary>
        /// A header click (Row &lt; 0) sets every row to the opposite of row 0. For example, if row
        /// 0 is "N" and row 1 is "Y", both become "Y". The form is frozen during the bulk update
        /// and unfrozen in finally.
        /// </summary>
        private void Active_Clicked(Click eventVal)
        {
            try
            {
                form.Freeze(true);
                if (eventVal.Row < 0)
                { //clicked on header
                    bool val = grid.GetValue("Active", 0) != "Y";
                    string newVal = val ? "Y" : "N";
                    for (int i = 0; i < grid.Rows.Count; i++)
                    {
                        grid.SetValue("Active", i, newVal);
                        dtoList[grid.GetValue("Code", i)].IsActive = val;
                        AddDTO(dtoList[grid.GetValue("Code", i)]);
                    }
                    // Only the header path switches the form to Update mode before returning.
                    form.Mode = ModeComponent.FormModes.Update;
                    return;
                }
                // On a row click, the cell already holds the toggled value, so the DTO takes it as
                // it is.
                string active = grid.GetValue("Active", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].IsActive = active == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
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

        private void Name_Validate(Validate eventVal)
        {
            // Leaving a cell without changing it triggers no DTO update.
            if (!eventVal.ItemChanged) return;
            try
            {
                string name = grid.GetValue("Description", eventVal.Row);
                // A 51-character name is rejected and a 50-character name is accepted. Clearing
                // ExecuteSAPAction stops the grid from accepting the text, and the DTO is left
                // unchanged.
                if (name.Length > 50)
                {
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!"), "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }
                dtoList[grid.GetValue("Code", eventVal.Row)].RuleName = name;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void FormType_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("FormType", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].FormType = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void ItemUID_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("ItemUID", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].ItemUID = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        /// <summary>
        /// Left, Top, Width, Height, the pane fields and TabOrder are copied as raw strings without
        /// any numeric check.
        /// </summary>
        private void Left_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("Left", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Left = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        private void Top_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("Top", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Top = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void Width_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("Width", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Width = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        private void Height_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("Height", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Height = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        private void FromPane_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("From Pane", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].From_pane = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        private void ToPane_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("To Pane", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].To_pane = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
        private void TabOrder_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string val = grid.GetValue("TabOrder", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].TabOrder = val;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        /// <summary>
        /// There is no ItemChanged guard here; any cell value other than "Y" sets the flag to
        /// false.
        /// </summary>
        private void Invisible_Clicked(Click eventVal)
        {
            try
            {
                string invisible = grid.GetValue("Invisible", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Invisible = invisible == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void Disabled_Clicked(Click eventVal)
        {
            try
            {
                string disabled = grid.GetValue("Disabled", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Disabled = disabled == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        /// <summary>
        /// The RunAsCode column maps to the DTO's CodeXML flag.
        /// </summary>
        private void Code_Clicked(Click eventVal)
        {
            try
            {
                string code = grid.GetValue("RunAsCode", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].CodeXML = code == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void RefItem_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string refItem = grid.GetValue("RefItem", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].RefItem = refItem;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                // Errors go to HandleValidateError with a message, not only to the log.
                HandleValidateError("Error while validating RefItem", ex);
            }
        }

        private void FontSize_Validate(Validate eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string fSizeString = grid.GetValue("FontSize", eventVal.Row);
                int fSizeVal = 0;
                // "12" becomes 12, while "12pt" fails TryParse, shows a message and leaves the
                // DTO's font size unchanged.
                if (! int.TryParse(fSizeString, out fSizeVal))
                {
                    Dialogs.MessageBox.Show("Please enter a number!", "OK");
                    return;
                }
                dtoList[grid.GetValue("Code", eventVal.Row)].FontSize = fSizeVal;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                HandleValidateError("Error while validating FontSize", ex);
            }
        }

        private void FontStyle_Selected(ComboSelected eventVal)
        {
            if (!eventVal.ItemChanged) return;
            try
            {
                string fStyleString = grid.GetValue("FontStyle", eventVal.Row);

                // The selected value is the integer string added in SetColumns, so for example "1"
                // becomes the FontStyles member whose value is 1.
                dtoList[grid.GetValue("Code", eventVal.Row)].FontStyleSAP = (SwissAddonFramework.UI.Components.Item.FontStyles)int.Parse(fStyleString);
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void FormResizeAfter(FormResize eventVal)
        {
            try
            {
                grid.AutoResizeColumns();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                // The event's form is unfrozen whether or not the resize succeeded.
                eventVal.Form.Freeze(false);
            }
        }

        /// <summary>
        /// Inner events are skipped. The checkbox state is saved to the configuration at once,
        /// apart from the grid's update queue.
        /// </summary>
        private void CheckBoxClicked(ItemPressed eventVal)
        {
            if (eventVal.InnerEvent) { return; }
            
            CheckBox chkEvent = CheckBox.GetFromUID(form, "CHB_Event");
            CustomizeConfigDTO cfg = CustomizeConfigDTO.GetConfigDTO();
            cfg.UseResizeEvent = chkEvent.Checked;
            cfg.Save();
        }

        #endregion Itemevents

        #region Menuevents

        private void RowAddClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    // Menu events are handled only while this form is selected. If reading
                    // Selected throws, the handler returns silently.
                    if (!form.Selected) { return; }
                }
                catch (Exception)
                {
                    return;
                }
                // Clearing ExecuteSAPAction stops the default menu action from running in addition
                // to AddRow.
                eventVal.ExecuteSAPAction = false;
                AddRow();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void RowDelClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    if (!form.Selected) { return; }
                }
                catch (Exception)
                {
                    return;
                }
                eventVal.ExecuteSAPAction = false;
                DeleteRow();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                // Any failure, including having no selected row, ends in this warning.
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
            }
        }

        #endregion Menuevents

        #region Buttonevents

        private void ButtonAddClicked(Click eventVal)
        {
            try
            {
                // Unlike the menu handler, the buttons do not check form.Selected.
                AddRow();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void ButtonDelClicked(Click eventVal)
        {
            try
            {
                DeleteRow();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }

        private void ButtonWizardClicked(Click eventVal)
        {
            // The caption names the action of the next click, so while the wizard is on, the
            // button reads "Wizard Off".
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
        /// Only the first selected row is copied. The outer finally unfreezes the form on every
        /// path, including the early returns.
        /// </summary>
        private void RowDuplicateClicked(MenuClick eventVal)
        {
            try
            {
                try
                {
                    try
                    {
                        if (!form.Selected) { return; }
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    eventVal.ExecuteSAPAction = false;

                    if (grid.SelectedRows.Count == 0)
                    {
                        StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                        return;
                    }
                    string code = grid.GetValue("Code", grid.SelectedRows.RowIndex(0));
                    DTO oldDTO = dtoList[code];
                    // The source rule is saved first, because SetGrid below reloads the grid from
                    // the table. Without this, the source row would be shown without its pending
                    // edits.
                    oldDTO.Save();
                    // AddRow saves a new record at once, and FillDTOValues copies the source
                    // values into it and saves it again.
                    DTO newDTO = AddRow();
                    AddDTO(this.FillDTOValues(oldDTO, newDTO));

                    form.Freeze(true);
                    // The grid is reloaded, so the copied values appear in the new row; SetColumns
                    // then restores the column types and colors.
                    SetGrid();
                    SetColumns();
                    form.Mode = ModeComponent.FormModes.Update;
                }
                catch (Exception ex)
                {
                    ModuleUtils.Log(ex);
                }
            }
            finally
            {
                form.Freeze(false);
            }
        }
        #endregion Buttonevents

        #region Methodevents

        /// <summary>
        /// Save followed by Load gives the new DTO the Code read below. The Code is written at
        /// index maxRowIndex and the counter is then increased; for example, with 5 rows the Code
        /// goes into row 5 and the counter becomes 6. The record is stored at once rather than
        /// queued.
        /// </summary>
        private DTO AddRow()
        {
            grid.DataTable.Rows.Add();
            DTO dto = new DTO();
            dto.Creator = SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString();
            dto.Save();
            dto.Load();
            grid.SetValue("Code", maxRowIndex++, dto.Code);
            dtoList.Add(dto.Code, dto);
            return dto;
        }

        /// <summary>
        /// Code and Creator stay those of the new record, and every other setting is taken from the
        /// source. The new record is saved directly instead of through updateList.
        /// </summary>
        private DTO FillDTOValues(DTO oldDTO, DTO newDTO)
        {
            newDTO.IsActive = oldDTO.IsActive;
            newDTO.RuleName = oldDTO.RuleName;
            newDTO.UDF = oldDTO.UDF;
            newDTO.FormType = oldDTO.FormType;
            newDTO.ItemUID = oldDTO.ItemUID;
            newDTO.Left = oldDTO.Left;
            newDTO.Top = oldDTO.Top;
            newDTO.Width = oldDTO.Width;
            newDTO.Height = oldDTO.Height;
            newDTO.From_pane = oldDTO.From_pane;
            newDTO.To_pane = oldDTO.To_pane;
            newDTO.TabOrder = oldDTO.TabOrder;
            newDTO.Invisible = oldDTO.Invisible;
            newDTO.Disabled = oldDTO.Disabled;
            newDTO.CodeXML = oldDTO.CodeXML;
            newDTO.TabOrder = oldDTO.TabOrder;
            newDTO.Permission = oldDTO.Permission;
            newDTO.RefItem = oldDTO.RefItem;
            newDTO.FontSize = oldDTO.FontSize;
            newDTO.FontStyle = oldDTO.FontStyle;

            newDTO.Save();
            return newDTO;
        }

        /// <summary>
        /// Each selected rule is loaded fresh from the table by its Code, flagged Deleted and
        /// queued in deleteList; its entry in dtoList is kept.
        /// </summary>
        private void DeleteRow()
        {
            int count = grid.SelectedRows.Count;
            if (count == 0)
            {
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                return;
            }
            List<int> selRows = new List<int>();
            for (int i = 0; i < count; i++)
            {
                int ind = grid.SelectedRows.RowIndex(i);
                string code = grid.GetValue("Code", ind);
                DTO dto = new DTO(code);
                dto.Load();
                dto.Deleted = true;
                deleteList.Add(dto);
                this.maxRowIndex -= 1;
                selRows.Add(ind);
            }
            // Rows are removed from the highest index down, so one removal does not shift the rows
            // still to remove. For example, with rows 2 and 5 selected, row 5 is removed first,
            // then row 2.
            selRows.Sort();
            for (int i = selRows.Count - 1; i >= 0; i--)
            {
                grid.DataTable.Rows.Remove(selRows[i]);
            }
            form.Mode = ModeComponent.FormModes.Update;
        }

        protected override void RefreshRules()
        {
            // Rules are read again from the table rather than taken from dtoList, so unsaved grid
            // edits are not applied.
            RefreshUserRules(DTO.GetPlacements());
        }

        /// <summary>
        /// A static method, so it runs without an open form. A null dictionary adds nothing, and
        /// inactive rules are left out of the list given to the handler.
        /// </summary>
        public static void RefreshUserRules(Dictionary<string, DTO> items)
        {
            try
            {
                PlacementHandler2 ph = PlacementHandler2.GetHandler();
                if (items != null)
                {
                    List<ChangedItem> list = new List<ChangedItem>();
                    foreach (DTO entry in items.Values)
                    {
                        if (entry.IsActive)
                        {
                            ChangedItem ci = new ChangedItem();
                            SetValues(ci, entry);
                            list.Add(ci);
                        }
                    }
                    ph.AddItems(list);
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                // Failures are logged and also shown in the status bar with the exception message.
                StatusBar.WriteError("Error in Item Placement: " + ex.Message);
            }
        }

        private static void SetValues(ChangedItem ci, DTO entry)
        {
            ci.SetItem(entry);
        }

        private void AddDTO(DTO dto)
        {
            // Every edit stamps the current user id and the local time, formatted by ToString.
            dto.LastModifiedBy = SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString();
            dto.LastModified = DateTime.Now.ToString();
            // The Contains check stops the same DTO from being queued twice. Later edits change
            // the object that is already queued.
            if (!updateList.Contains(dto)) updateList.Add(dto);
        }

        public override void PermissionUpdate(string dtoCode, string value)
        {
            // The dictionary indexer throws if the code is not in dtoList.
            this.dtoList[dtoCode].Permission = value;
            this.AddDTO(dtoList[dtoCode]);
            form.Mode = ModeComponent.FormModes.Update;
        }

        protected override void OpenPermissionForm(int row)
        {
            string code = grid.GetValue("Code", row);
            // The PermissionForm is opened with this form, the row's Code, the rule's current
            // permission and its name.
            PermissionForm.GetForm(this, code, dtoList[code].Permission, dtoList[code].RuleName);
        }

        #endregion Methodevents

        protected override string NameSpace()
        {
            // Returns a fixed identifier for this form.
            return "RENROLOR_CUSTOM_PL";
        }

    }
}
