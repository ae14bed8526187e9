/*
 * Shows the stored new-item rules in an editable grid and keeps each row in step with a rule DTO.
 * The grid rows come from the query in SetGrid. The DTOs are loaded separately by FillList into
 * dtoList, keyed by the hidden Code column, and that column is the only link between a row and its
 * DTO. Every cell handler copies the edited value into the row's DTO and passes it to AddDTO,
 * which stamps it and queues it in the inherited updateList. Deleted rows go into the inherited
 * deleteList instead, while added and duplicated rows are saved at once. The static niForm holds
 * the single open instance, and the static RefreshUserRules turns active DTOs into NewItem objects
 * for the item handler.
 */
using System;
using System.Collections.Generic;

using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using ItemEvents = SwissAddonFramework.UI.EventHandling.ItemEvents;
using MenuEvents = SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.Dialogs;

using QWhale.Editor;
using QWhale.Common;

using JalteTix.Logic;
using NewItem = JalteTix.Logic.NewItem;
using JalteTix.Data;

using Button = SwissAddonFramework.UI.Components.Button;
using Grid = SwissAddonFramework.UI.Components.Grid;
using Item = SwissAddonFramework.UI.Components.Item;
using Label = SwissAddonFramework.UI.Components.Label;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;

namespace JalteTix.View
{
    internal class NewItemForm2 : ACustomizeForm
    {
        #region class attributes
        /// <summary>
        /// Maps each rule's Code to its DTO. Handlers find the edited row's DTO by reading that
        /// row's hidden Code cell, so a row whose Code is not in the map throws
        /// KeyNotFoundException, which the handler's catch then reports.
        /// </summary>
        Dictionary<string, NewItemDTO> dtoList;

        /// <summary>
        /// Kept as a field so ButtonWizardClicked can change its caption after registration.
        /// </summary>
        public Button buttonWizard;

        /// <summary>
        /// The one open instance. The constructor sets it, and it is cleared when ShowForm fails or
        /// through the callback passed to RegisterRowMenus, so that the next GetForm builds a new
        /// form.
        /// </summary>
        public static NewItemForm2 niForm;

        /// <summary>
        /// Created first in the constructor. Its WizardMode is switched by ButtonWizardClicked.
        /// </summary>
        public ItemWizard wizard;
        #endregion

        #region myMethods

        ///<summary>
        /// Singleton
        ///</summary>
        public static NewItemForm2 GetForm()
        {
            // With no instance, this constructs one, and the constructor itself stores it in
            // niForm. With an existing instance, the form is made visible again rather than loaded
            // a second time.
            if (niForm == null)
            {
                return new NewItemForm2();
            }
            else
            {
                niForm.form.Visible = true;
            }

            return niForm;
        }

        ///<summary>
        /// Singleton constructor
        ///</summary>
        private NewItemForm2()
        {
            try
            {
                wizard = new ItemWizard();
                // niForm is assigned before ShowForm on purpose: ShowForm sets it back to null on
                // failure, so a form that never opened is not kept as the instance.
                niForm = this;
                if (!ShowForm())
                {
                    return;
                }

                // Runs only after the form has loaded, because FillList touches grid.DataTable
                // when there are no rules.
                FillList();
            }
            catch (Exception e)
            {
                HandleError("Error in  NewItemForm: ", e);
            }
        }

        ///<summary>
        /// Opens the form
        ///</summary>
        protected override bool ShowForm()
        {
            try
            {
                // The base overload loads the form layout from the XML file under
                // Constants.XMLPATH. If it returns false there is no form to use, so the instance
                // is cleared and false is returned to the constructor, which then skips FillList.
                if (!ShowForm(Constants.XMLPATH + "NewItems.xml"))
                {
                    niForm = null;
                    return false;
                }

                // The four legend labels get the same four colours that SetColumns gives to column
                // groups, so they act as a key. Blue marks Active, ItemType and Name. Red marks
                // FormType and ItemUID. Light grey marks the layout and text fields. Green marks
                // Golden Arrow and Query.
                var labelBlue = (Label)form.Items["L_Blue"];
                labelBlue.BackgroundColor = Constants.COLOR_BLUE;

                var labelRed = (Label)form.Items["L_Red"];
                labelRed.BackgroundColor = Constants.COLOR_RED;

                var labelWhite = (Label)form.Items["L_White"];
                labelWhite.BackgroundColor = Constants.COLOR_LIGHTGREY;

                var labelGreen = (Label)form.Items["L_Green"];
                labelGreen.BackgroundColor = Constants.COLOR_GREEN;

                return true;
            }
            catch (Exception e)
            {
                HandleError("Error in NewItemForm: ", e);
                // A failure while colouring the labels also counts as a failed open, so the
                // instance is cleared here as well.
                niForm = null;
                return false;
            }
        }

        #region grid methods
        /// <summary>
        /// Sets SQL Statement for Grid and defines Query
        /// </summary>
        protected override void SetGrid()
        {
            // Selects one row per rule and renames the table fields to display names. Those names
            // are the grid column keys used throughout this class ("Description Length", "From
            // Pane", "Golden Arrow" and so on), so changing an alias means changing every matching
            // grid.Columns and GetValue key. Rows whose U_DeletedF is 'Y' are left out, and a null
            // flag counts as not deleted. Permission is constant text, not stored data; it is the
            // clickable cell for the permission form. Rows are ordered by rule name.
            string query = QueryUtils.FormatQuery(@"
                SELECT 
                    [Code] AS [Code],
                    [U_Active] AS [Active],
                    [U_ItemType] AS [ItemType],
                    [U_RuleName] AS [Name],
                    [U_FormType] AS [FormType],
                    [U_ItemUID] AS [ItemUID],
                    [U_Source] AS [Source],
                    [U_Alias] AS [Alias],
                    [U_RefItem] AS [RefItem],
                    [U_Description] AS [Description],
                    [U_DescLength] AS [Description Length],  
                    [U_Left] AS [Left],
                    [U_Top] AS [Top],
                    [U_Width] AS [Width],
                    [U_Height] AS [Height],
                    [U_From_pane] AS [From Pane],
                    [U_To_pane] AS [To Pane],
                    [U_TabOrder] AS [TabOrder],
                    [U_AffFormMode] AS [AffectsFormMode],
                    [U_Invisible] AS [Invisible],
                    [U_Disabled] AS [Disabled],
                    [U_LinkedObjType] AS [Golden Arrow],
                    [U_Query] AS [Query],
                    '" + Constants.PERMISSIONTEXT + @"' AS [Permission]                            
                FROM [@COR_CUSTOM_NEWITEMS] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_RuleName]");

            SetGrid(query);
        }

        /// <summary>
        /// Sets the style of the columns
        /// </summary>
        protected override void SetColumns()
        {
            try
            {
                //		format all columns
                foreach (string key in grid.Columns.Keys)
                {
                    // Each column key is passed to SetColumnTitle, so titles are set for every
                    // column before the individual ones are styled below.
                    SetColumnTitle(key);
                }

                ((TextEditGridColumn)(grid.Columns["Permission"].SpecificGridColumn)).LinkObjectType =
                                                                    "13";
                // The Permission column is kept narrow and read-only. Its double-click and
                // link-pressed handlers, registered in RegisterHandler, react to it instead of
                // cell editing.
                grid.Columns["Permission"].Width = 30;
                grid.Columns["Permission"].Editable = false;

                grid.AutoResizeColumns();

                //hide code
                grid.Columns["Code"].Visible = false;

                //	Set item typs
                grid.Columns["ItemType"].Type = GridColumn.Types.ComboBox;
                // The ItemType combo shows descriptions. Each valid value pairs the enum member's
                // numeric value, as a string, with its name. So a member with value 2 is stored as
                // "2" and shown by its name, and Type_Selected later parses that "2" back with
                // Int32.Parse.
                var comboItemType = (ComboBoxGridColumn)grid.Columns["ItemType"].SpecificGridColumn;
                comboItemType.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                string[] names = Enum.GetNames(typeof(NewItem.ItemType));
                // Enum.GetNames and Enum.GetValues return members in the same value order, so
                // index i refers to the same member in both arrays. The int[] cast only succeeds
                // when the enum's underlying type is int; otherwise InvalidCastException ends the
                // method in the catch below.
                int[] values = (int[])Enum.GetValues(typeof(NewItem.ItemType));
                for (int i = 0; i < names.Length; i++)
                {
                    comboItemType.ValidValues.Add(values[i].ToString(), names[i]);
                }

                //	 Set golden arrow types
                grid.Columns["Golden Arrow"].Type = GridColumn.Types.ComboBox;
                var comboGoldenArrowType = (ComboBoxGridColumn)grid.Columns["Golden Arrow"].SpecificGridColumn;
                comboGoldenArrowType.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                // Same pairing for Constants.ObjectType. Here the stored key string is copied into
                // the DTO unparsed by LinkedObjType_Selected.
                string[] names2 = Enum.GetNames(typeof(Constants.ObjectType));
                int[] values2 = (int[])Enum.GetValues(typeof(Constants.ObjectType));
                for (int i = 0; i < names2.Length; i++)
                {
                    comboGoldenArrowType.ValidValues.Add(values2[i].ToString(), names2[i]);
                }

                //	Set ChekcBox columns
                grid.Columns["Active"].Type = GridColumn.Types.CheckBox;
                grid.Columns["Invisible"].Type = GridColumn.Types.CheckBox;
                grid.Columns["Disabled"].Type = GridColumn.Types.CheckBox;
                grid.Columns["AffectsFormMode"].Type = GridColumn.Types.CheckBox;

                //	set background colors
                grid.Columns["Active"].BackgroundColor = Constants.COLOR_BLUE;
                grid.Columns["ItemType"].BackgroundColor = Constants.COLOR_BLUE;
                grid.Columns["Name"].BackgroundColor = Constants.COLOR_BLUE;

                grid.Columns["FormType"].BackgroundColor = Constants.COLOR_RED;
                grid.Columns["ItemUID"].BackgroundColor = Constants.COLOR_RED;

                grid.Columns["Source"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Alias"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["RefItem"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Description"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Description Length"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Left"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Top"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Width"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Height"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["From Pane"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["To Pane"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["TabOrder"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["AffectsFormMode"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Invisible"].BackgroundColor = Constants.COLOR_LIGHTGREY;
                grid.Columns["Disabled"].BackgroundColor = Constants.COLOR_LIGHTGREY;

                grid.Columns["Golden Arrow"].BackgroundColor = Constants.COLOR_GREEN;
                grid.Columns["Query"].BackgroundColor = Constants.COLOR_GREEN;
            }
            catch (Exception e)
            {
                // A missing column key throws at the first access and skips all later styling;
                // HandleError reports it.
                HandleError("Error while setting the columns of the Grid: ", e);
            }

        }

        ///<summary>
        ///Fills the list of row data with the query and sets the maximum number of rows
        ///</summary>
        protected override bool FillList()
        {
            try
            {
                // New lists are created for every fill, so edits and deletions queued from an
                // earlier load are dropped when the list is refilled.
                deleteList = new List<ILogicDTO>();
                updateList = new List<ILogicDTO>();
                maxRowIndex = 0;
                // maxRowIndex is set to the DTO count and used as the row count: AddRow writes the
                // new Code into row maxRowIndex, and DeleteRow lowers it by one per deleted row.
                dtoList = NewItemDTO.GetAllDTOs();
                maxRowIndex = dtoList.Count;
                if (maxRowIndex == 0)
                {
                    // With no rules the grid's data table is emptied, so it shows no rows while
                    // dtoList is empty.
                    grid.DataTable.Rows.Clear();
                }
                return true;
            }
            catch (Exception e)
            {
                HandleError("Error while filling the list for the new items form: ", e);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Registers the handlers of the grid columns, the buttons and the row menu entries.
        /// </summary>
        protected override void RegisterHandler()
        {
            // Each handler is bound by column key, so these keys must match the aliases in
            // SetGrid. Check-box columns use click events, combo columns use combo-select events,
            // and text cells use validate events.
            this.grid.Columns["Active"].AddHandler_Click(ModeComponent.FormModes.All, this.Active_Clicked);
            this.grid.Columns["ItemType"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.Type_Selected);
            this.grid.Columns["Name"].AddHandler_Validate(ModeComponent.FormModes.All, this.Name_Validate, null);
            this.grid.Columns["FormType"].AddHandler_Validate(ModeComponent.FormModes.All, this.FormType_Validate, null);
            this.grid.Columns["ItemUID"].AddHandler_Validate(ModeComponent.FormModes.All, this.ItemUID_Validate, null);
            this.grid.Columns["Left"].AddHandler_Validate(ModeComponent.FormModes.All, this.Left_Validate, null);
            this.grid.Columns["Top"].AddHandler_Validate(ModeComponent.FormModes.All, this.Top_Validate, null);
            this.grid.Columns["Width"].AddHandler_Validate(ModeComponent.FormModes.All, this.Width_Validate, null);
            this.grid.Columns["Height"].AddHandler_Validate(ModeComponent.FormModes.All, this.Height_Validate, null);
            this.grid.Columns["From Pane"].AddHandler_Validate(ModeComponent.FormModes.All, this.FromPane_Validate, null);
            this.grid.Columns["To Pane"].AddHandler_Validate(ModeComponent.FormModes.All, this.ToPane_Validate, null);
            this.grid.Columns["Invisible"].AddHandler_Click(ModeComponent.FormModes.All, this.Invisible_Clicked);
            this.grid.Columns["Disabled"].AddHandler_Click(ModeComponent.FormModes.All, this.Disabled_Clicked);
            this.grid.Columns["Description"].AddHandler_Validate(ModeComponent.FormModes.All, this.Description_Validate, null);
            this.grid.Columns["Description Length"].AddHandler_Validate(ModeComponent.FormModes.All, this.DescriptionLength_Validate, null);
            this.grid.Columns["Source"].AddHandler_Validate(ModeComponent.FormModes.All, this.Source_Validate, null);
            this.grid.Columns["Alias"].AddHandler_Validate(ModeComponent.FormModes.All, this.Alias_Validate, null);
            this.grid.Columns["AffectsFormMode"].AddHandler_Click(ModeComponent.FormModes.All, this.AffFormMode_Clicked);
            this.grid.Columns["Golden Arrow"].AddHandler_ComboSelect(ModeComponent.FormModes.All, this.LinkedObjType_Selected);
            this.grid.Columns["Query"].AddHandler_Validate(ModeComponent.FormModes.All, this.Query_Validate, null);
            this.grid.Columns["TabOrder"].AddHandler_Validate(ModeComponent.FormModes.All, this.TabOrder_Validate, null);
            this.grid.Columns["RefItem"].AddHandler_Validate(ModeComponent.FormModes.All, this.RefItem_Validate, null);
            this.grid.Columns["Permission"].AddHandler_DoubleClick(ModeComponent.FormModes.All, this.GridPermissionColumnClicked, null);
            this.grid.Columns["Permission"].AddHandler_LinkPressed(ModeComponent.FormModes.All, this.PermissionLinkPressedBefore, null);

            this.form.AddHandler_Resize(ModeComponent.FormModes.All, this.FormResizeAfter);
            // The button with UID "1" is bound to the inherited ButtonUpdateClicked. "B_ADD" and
            // "B_DEL" go to the same AddRow and DeleteRow paths that the row menu uses.
            Button.GetFromUID(this.form, "1").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonUpdateClicked, null);
            Button.GetFromUID(this.form, "B_ADD").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonAddClicked);
            Button.GetFromUID(this.form, "B_DEL").AddHandler_Click(ModeComponent.FormModes.All, this.ButtonDelClicked);
            this.buttonWizard = Button.GetFromUID(this.form, "B_WIZARD");
            this.buttonWizard.AddHandler_Click(ModeComponent.FormModes.All, this.ButtonWizardClicked);

            // The row menu gets the add, delete and duplicate handlers, plus a callback that
            // clears niForm so that a later GetForm builds a new instance.
            this.RegisterRowMenus(this.RowAddClicked, this.RowDelClicked, this.RowDuplicateClicked, () => niForm = null);
        }

        #region Events

        ///<summary>
        /// Sets all Active checkboxes to the same state as the header one
        ///</summary>
        private void Active_Clicked(ItemEvents.Click eventVal)
        {
            try
            {
                // The form is frozen during the possible bulk update; the finally block unfreezes
                // it even when an error occurs.
                form.Freeze(true);
                // A negative row means the header was clicked. The new state is the opposite of
                // the first row's value. For example, rows Y, N, Y all become "N", while rows N, Y
                // all become "Y". Every row's DTO is updated and queued, and the form is put into
                // Update mode. The single-row branch only reads the cell's current value and does
                // not change the mode.
                if (eventVal.Row < 0)
                {
                    bool isChecked = (grid.GetValue("Active", 0) != "Y");
                    string value = (isChecked) ? "Y" : "N";

                    for (int i = 0; i < grid.Rows.Count; i++)
                    {
                        grid.SetValue("Active", i, value);
                        dtoList[grid.GetValue("Code", i)].IsActive = isChecked;
                        AddDTO(dtoList[grid.GetValue("Code", i)]);
                    }
                    form.Mode = ModeComponent.FormModes.Update;
                }
                else
                {
                    string value = grid.GetValue("Active", eventVal.Row);
                    dtoList[grid.GetValue("Code", eventVal.Row)].IsActive = value == "Y";
                    AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
                }
            }
            catch (Exception e)
            {
                HandleError("Error while clicking Active", e);
            }
            finally
            {
                form.Freeze(false);
            }
        }

        ///<summary>
        /// Sets the Itemtype for a new item
        ///</summary>
        private void Type_Selected(ItemEvents.ComboSelected eventVal)
        {
            // A combo select that did not change the value queues nothing.
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("ItemType", eventVal.Row);
                // The cell holds the numeric key set up in SetColumns. An empty or non-numeric
                // value makes Int32.Parse throw FormatException, which HandleValidateError
                // reports, and the DTO keeps its old type.
                dtoList[grid.GetValue("Code", eventVal.Row)].ItemType = (NewItem.ItemType)Int32.Parse(value);
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);

            }
            catch (Exception e)
            {
                HandleValidateError("Error while selecting ItemType", e);
            }
        }

        ///<summary>
        /// Sets a new name for a new item field
        ///</summary>
        private void Name_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Name", eventVal.Row);
                // At most 50 characters: a 51-character name is refused and a 50-character one is
                // accepted. On refusal a message is shown, the host's default action for the event
                // is switched off, and the DTO is left unchanged.
                if (value.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!")
                        , "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                // The value reaches the DTO and update queue only after passing the length check.
                dtoList[grid.GetValue("Code", eventVal.Row)].RuleName = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Name", e);
            }
        }

        ///<summary>
        /// Sets the Formtype for a new item to be added
        ///</summary>
        private void FormType_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("FormType", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].FormType = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating FormType", e);
            }
        }

        ///<summary>
        /// Sets the ItemUID for a new item
        ///</summary>
        private void ItemUID_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("ItemUID", eventVal.Row);
                // ItemUID is limited to 8 characters. Longer input is refused in the same way as
                // an over-long name, and the DTO is not changed.
                if (value.Length > 8)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "ItemUID too long! Please do not use ItemUIDs longer than 8 characters!")
                        , "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                dtoList[grid.GetValue("Code", eventVal.Row)].ItemUID = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating ItemUID", e);
            }
        }

        ///<summary>
        /// Sets the Left Value for a new item
        ///</summary>
        private void Left_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Left", eventVal.Row);
                // Left, Top, Width, Height and the pane values are stored as the raw cell strings;
                // there is no numeric check at this point.
                dtoList[grid.GetValue("Code", eventVal.Row)].Left = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Left", e);
            }
        }

        ///<summary>
        /// Sets the Top value for a new item
        ///</summary>
        private void Top_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Top", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Top = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Top", e);
            }
        }

        ///<summary>
        /// Sets the width for a new Item
        ///</summary>
        private void Width_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Width", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Width = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating width", e);
            }
        }

        ///<summary>
        /// Sets the height for a new item
        ///</summary>
        private void Height_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("Height", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Height = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating height", e);
            }
        }

        ///<summary>
        /// Sets a new field from which pane the new field is copied from.
        ///</summary>
        private void FromPane_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("From Pane", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].From_pane = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating FromPane", e);
            }
        }

        ///<summary>
        /// Sets to which pane the new field will be copied at.
        ///</summary>
        private void ToPane_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }
            try
            {
                string value = grid.GetValue("To Pane", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].To_pane = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating ToPane", e);
            }
        }

        ///<summary>
        /// Sets if a item is invisible by default. If checked a item is invisible by default.
        ///</summary>
        private void Invisible_Clicked(ItemEvents.Click eventVal)
        {
            try
            {
                // Unlike the validate handlers there is no ItemChanged guard, so every click
                // re-reads the cell and re-queues the DTO.
                string value = grid.GetValue("Invisible", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Invisible = value == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while clicking Invisible", e);
            }
        }

        ///<summary>
        /// Sets if a item is disabled by default. If checked a item is disabled by default.
        ///</summary>
        private void Disabled_Clicked(ItemEvents.Click eventVal)
        {
            try
            {
                string value = grid.GetValue("Disabled", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Disabled = value == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while clicking Enable", e);
            }
        }

        ///<summary>
        /// Sets a new description for a new item to be added
        ///</summary>
        private void Description_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Description", eventVal.Row);
                // Description has the same 50-character limit as Name; the Description Length
                // column has no limit check of its own.
                if (value.Length > 50)
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Text is too long! Please do not use text longer than 50 characters!")
                        , "OK");
                    eventVal.ExecuteSAPAction = false;
                    return;
                }

                dtoList[grid.GetValue("Code", eventVal.Row)].Description = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Description", e);
            }
        }

        ///<summary>
        /// Sets the description length for a new item.
        ///</summary>
        private void DescriptionLength_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Description Length", eventVal.Row);
                // The length is stored as the cell's text and is not compared with the Description
                // value.
                dtoList[grid.GetValue("Code", eventVal.Row)].DescriptionLength = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating DescriptionLength", e);
            }
        }

        ///<summary>
        /// Sets the source of the new field for a new item to be added
        ///</summary>
        private void Source_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Source", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Source = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Source", e);
            }
        }

        ///<summary>
        /// Sets the Alias for a new item
        ///</summary>
        private void Alias_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Alias", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Alias = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Alias", e);
            }
        }

        ///<summary>
        /// Sets if changing the item, changes FormMode
        ///</summary>
        private void AffFormMode_Clicked(ItemEvents.Click eventVal)
        {
            try
            {
                string value = grid.GetValue("AffectsFormMode", eventVal.Row);
                // Any cell value other than "Y" counts as false.
                dtoList[grid.GetValue("Code", eventVal.Row)].AffectsFormMode = value == "Y";
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while clicking Active", e);
            }
        }
        
        ///<summary>
        /// Sets the LinkedObjType for the linked golden arrow
        ///</summary>
        private void LinkedObjType_Selected(ItemEvents.ComboSelected eventVal)
        {
            try
            {
                // There is no ItemChanged guard here, unlike Type_Selected, and the numeric key is
                // stored as a string without parsing.
                string value = grid.GetValue("Golden Arrow", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].LinkedObjType = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Golden Arrow", e);
            }
        }

        ///<summary>
        /// Sets the chooseFromList query
        ///</summary>
        private void Query_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("Query", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].Query = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating Query", e);
            }
        }

        ///<summary>
        /// Sets the TabOrder of the new item
        ///</summary>
        private void TabOrder_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("TabOrder", eventVal.Row);
                // TabOrder is kept as the raw cell text, like the layout fields.
                dtoList[grid.GetValue("Code", eventVal.Row)].TabOrder = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating TabOrder", e);
            }
        }

        ///<summary>
        /// Sets the RefItem of the new item
        ///</summary>
        private void RefItem_Validate(ItemEvents.Validate eventVal)
        {
            if (!eventVal.ItemChanged)
            {
                return;
            }

            try
            {
                string value = grid.GetValue("RefItem", eventVal.Row);
                dtoList[grid.GetValue("Code", eventVal.Row)].RefItem = value;
                AddDTO(dtoList[grid.GetValue("Code", eventVal.Row)]);
            }
            catch (Exception e)
            {
                HandleValidateError("Error while validating RefItem", e);
            }
        }
        #endregion

        #region Handlers

        ///<summary>
        /// Resizes the columns if the size of the grid is changed
        ///</summary>
        private void FormResizeAfter(ItemEvents.FormResize eventVal)
        {
            try
            {
                try
                {
                    // A resize failure is only logged, with no dialog. The finally block still
                    // unfreezes the form carried by the event, whatever happened.
                    grid.AutoResizeColumns();
                }
                catch (Exception e)
                {
                    ModuleUtils.Log(e);
                }
            }
            finally
            {
                eventVal.Form.Freeze(false);
            }
        }
        #endregion

        #region buttons
        /// <summary>
        /// Adds a new rule
        /// </summary>
        private void RowAddClicked(MenuEvents.MenuClick eventVal)
        {
            try
            {
                try
                {
                    // The menu handlers act only when this form is the selected one. If reading
                    // Selected throws, that counts as not selected. The host's default menu action
                    // is switched off only once the click is handled here.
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

                // AddRow saves the new rule right away, so the record exists even if the form is
                // later closed without saving.
                AddRow();
            }
            catch (Exception e)
            {
                HandleValidateError("Error while trying to add Row", e);
            }
        }

        /// <summary>
        /// Deletes selected rows
        /// </summary>
        private void RowDelClicked(MenuEvents.MenuClick eventVal)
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

                eventVal.ExecuteSAPAction = false;

                DeleteRow();
            }
            catch (Exception e)
            {
                HandleValidateError("Error while trying to delete Row", e);
            }
        }

        /// <summary>
        /// Adds a new rule
        /// </summary>
        private void ButtonAddClicked(ItemEvents.Click eventVal)
        {
            try
            {
                // The button belongs to this form, so no Selected check is needed before adding.
                AddRow();
            }
            catch (Exception e)
            {
                HandleValidateError("Error while trying to add Row", e);
            }
        }

        /// <summary>
        /// Deletes the selected rows
        /// </summary>
        private void ButtonDelClicked(ItemEvents.Click eventVal)
        {
            try
            {
                DeleteRow();
            }
            catch (Exception e)
            {
                HandleValidateError("Error while trying to delete Row", e);
            }
        }

        /// <summary>
        /// Duplicates the selected rules
        /// </summary>
        private void RowDuplicateClicked(MenuEvents.MenuClick eventVal)
        {
            try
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

                    eventVal.ExecuteSAPAction = false;

                    // Only the first selected row is duplicated, even when several rows are
                    // selected.
                    if (grid.SelectedRows.Count == 0)
                    {
                        StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                        return;
                    }

                    string code = grid.GetValue("Code", grid.SelectedRows.RowIndex(0));
                    NewItemDTO oldDto = dtoList[code];

                    // The source DTO is saved first so its pending edits are written. AddRow then
                    // creates and saves a new record, FillDTOValues copies 23 fields into it and
                    // saves again, and AddDTO queues the copy. Creator is not copied, so the copy
                    // keeps the current user set in AddRow.
                    oldDto.Save();

                    NewItemDTO newDto = AddRow();
                    AddDTO(FillDTOValues(oldDto, newDto));

                    form.Freeze(true);

                    // The grid is reloaded from the table so the copy shows its values. Row order
                    // then follows the query's ORDER BY rule name, not the order of insertion.
                    SetGrid();
                    SetColumns();
                    form.Mode = ModeComponent.FormModes.Update;
                }
                catch (Exception e)
                {
                    HandleError("Error while trying to duplicate Row: ", e);
                }
            }
            finally
            {
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Adds a new row to the grid and creates a new dto for this rule
        /// </summary>
        /// <returns>The created dto</returns>
        private NewItemDTO AddRow()
        {
            // A blank row is appended first. The DTO gets the current user as Creator, is saved at
            // once rather than queued, and is then loaded so that dto.Code holds the assigned
            // code. The code goes into row maxRowIndex, which equals the row count before the add.
            // For example, with 3 rules the rows are 0 to 2 and maxRowIndex is 3, so the new row 3
            // gets the code and maxRowIndex becomes 4. dtoList.Add throws on a code that is
            // already present.
            grid.DataTable.Rows.Add();
            var dto = new NewItemDTO { Creator = B1Connector.GetB1Connector().UserId.ToString() };
            dto.Save();
            dto.Load();
            grid.SetValue("Code", maxRowIndex++, dto.Code);
            dtoList.Add(dto.Code, dto);
            return dto;
        }

        /// <summary>
        /// Transfers the values from one NewItemDTO to another
        /// </summary>
        /// <param name="oldDTO">The NewItemdto from where the values are taken</param>
        /// <param name="newDTO">The NewItemdto which gets the new values</param>
        /// <returns></returns>
        private NewItemDTO FillDTOValues(NewItemDTO oldDTO, NewItemDTO newDTO)
        {
            // Every copied field must also be listed in SetValues and the query for a duplicate to
            // behave like its source; a field left out here keeps the new record's default.
            newDTO.IsActive = oldDTO.IsActive;
            newDTO.ItemType = oldDTO.ItemType;
            newDTO.RuleName = oldDTO.RuleName;
            newDTO.FormType = oldDTO.FormType;
            newDTO.ItemUID = oldDTO.ItemUID;
            newDTO.Description = oldDTO.Description;
            newDTO.DescriptionLength = oldDTO.DescriptionLength;
            newDTO.Source = oldDTO.Source;
            newDTO.Alias = oldDTO.Alias;
            newDTO.Left = oldDTO.Left;
            newDTO.Top = oldDTO.Top;
            newDTO.Width = oldDTO.Width;
            newDTO.Height = oldDTO.Height;
            newDTO.From_pane = oldDTO.From_pane;
            newDTO.To_pane = oldDTO.To_pane;
            newDTO.AffectsFormMode = oldDTO.AffectsFormMode;
            newDTO.Invisible = oldDTO.Invisible;
            newDTO.Disabled = oldDTO.Disabled;
            newDTO.Query = oldDTO.Query;
            newDTO.LinkedObjType = oldDTO.LinkedObjType;
            newDTO.TabOrder = oldDTO.TabOrder;
            newDTO.Permission = oldDTO.Permission;
            newDTO.RefItem = oldDTO.RefItem;

            // The copy is saved here as well as queued by the caller, so the duplicate is stored
            // even if the form is not saved afterwards.
            newDTO.Save();
            return newDTO;
        }

        /// <summary>
        /// Deletes a row from the grid and creates a new dto for this rule which is then deletet
        /// </summary>
        private void DeleteRow()
        {
            try
            {
                // For each selected row a fresh DTO is built from its Code and loaded. It is a
                // separate object from the one in dtoList. It is marked Deleted and queued in
                // deleteList, and maxRowIndex is lowered so it keeps matching the row count.
                int noSelectedRows = grid.SelectedRows.Count;
                if (noSelectedRows == 0)
                {
                    StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "Please select a row"));
                    return;
                }

                List<int> rows = new List<int>();
                for (int i = 0; i < noSelectedRows; i++)
                {
                    int rowIndex = grid.SelectedRows.RowIndex(i);
                    string code = grid.GetValue("Code", rowIndex);

                    NewItemDTO dto = new NewItemDTO(code);
                    dto.Load();
                    dto.Deleted = true;
                    deleteList.Add(dto);
                    maxRowIndex--;
                    rows.Add(rowIndex);
                }

                //delete rows from grid, need to order list
                rows.Sort();
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    grid.DataTable.Rows.Remove(rows[i]);
                }
                // Update mode is set only after all selected rows are queued and removed.
                form.Mode = ModeComponent.FormModes.Update;
            }
            catch (Exception e)
            {
                HandleError("Error while trying to delete row: ", e);
            }
        }

        ///<summary>
        /// Changes the state of the wizard from ON to OFF and vice versa
        ///</summary>
        private void ButtonWizardClicked(ItemEvents.Click eventVal)
        {
            // The caption names what the next click will do: while the wizard is on, the button
            // reads "Wizard Off".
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
        #endregion
        #endregion

        #region datamethods

        ///<summary>
        /// Refreshes ItemHandler
        ///</summary>
        public static void RefreshUserRules(Dictionary<string, NewItemDTO> rules)
        {
            try
            {
                // The handler is fetched before the null check. A null dictionary leaves the
                // handler untouched, while an empty one or one with only inactive rules still
                // calls AddItems with an empty list.
                var newItemHandler = NewItem.NewItemHandler2.GetNewItemHandler();
                if (rules == null)
                {
                    return;
                }

                List<NewItem.NewItem> newItems = new List<NewItem.NewItem>();
                foreach (NewItemDTO dto in rules.Values)
                {
                    // Inactive rules are skipped, which is why IsActive is not among the values
                    // passed to SetItem.
                    if (!dto.IsActive)
                    {
                        continue;
                    }
                    NewItem.NewItem newItem = new NewItem.NewItem();
                    SetValues(newItem, dto);
                    newItems.Add(newItem);
                }
                newItemHandler.AddItems(newItems);
            }
            catch (Exception e)
            {
                HandleError("Error while refreshing the rules: ", e);
            }
        }

        ///<summary>
        /// Sets the values of dto into ci
        ///</summary>
        private static void SetValues(NewItem.NewItem ci, NewItemDTO entry)
        {
            try
            {
                // The 22 values are passed by position, so their order must match the SetItem
                // parameter order. If SetItem throws, the error is reported, but the caller still
                // adds the item to its list.
                ci.SetItem(
                       entry.RuleName, entry.FormType, entry.ItemUID, entry.Left, entry.Top, entry.Width, entry.Height,
                       entry.From_pane, entry.To_pane, entry.Invisible, entry.Disabled, entry.Description,
                       entry.DescriptionLength, entry.Source, entry.Alias, entry.AffectsFormMode, entry.ItemType,
                       entry.LinkedObjType, entry.Query, entry.TabOrder, entry.Permission, entry.RefItem);
            }
            catch (Exception e)
            {
                HandleError("Error while setting the values of the dto: ", e);
            }
        }

        /// <summary>
        /// Adds an element to updateList
        /// </summary>
        /// <param name="dto">The objet to add to the updateList</param>
        private void AddDTO(NewItemDTO dto)
        {
            try
            {
                // Every call updates the user and time stamp, even for a DTO already queued. The
                // time comes from DateTime.Now.ToString, which uses the current culture's format.
                // The Contains check keeps one queue entry per DTO object, so ten edits to the
                // same row leave one entry carrying the latest stamp.
                dto.LastModifiedBy = B1Connector.GetB1Connector().UserId.ToString();
                dto.LastModified = DateTime.Now.ToString();

                if (!updateList.Contains(dto))
                {
                    updateList.Add(dto);
                }
            }
            catch (Exception e)
            {
                HandleError("Error while adding a new dto to the updateList: ", e);
            }
        }

        ///<summary>
        /// Opens the permission form
        ///</summary>
        protected override void OpenPermissionForm(int row)
        {
            // The current permission and rule name come from the row's DTO. PermissionUpdate is
            // the method on this form that stores a changed value.
            string code = grid.GetValue("Code", row);
            PermissionForm.GetForm(this, code, dtoList[code].Permission, dtoList[code].RuleName);
        }

        ///<summary>
        /// Refreshes Rules
        ///</summary>
        protected override void RefreshRules()
        {
            // All DTOs are reloaded from the table instead of using dtoList, so only saved state
            // reaches the item handler.
            RefreshUserRules(NewItemDTO.GetAllDTOs());
        }

        ///<summary>
        /// Updates Grid and Permissions after returning from PermissionForm
        ///</summary>
        public override void PermissionUpdate(string dtoCode, string value)
        {
            // The grid cell is not changed here because the Permission column shows constant text.
            // The new value lives only in the DTO, which is queued, and the form is put into
            // Update mode.
            dtoList[dtoCode].Permission = value;
            AddDTO(dtoList[dtoCode]);

            form.Mode = ModeComponent.FormModes.Update;
        }

        ///<summary>
        /// Gets Namespace of form
        ///</summary>
        protected override string NameSpace()
        {
            // Fixed key returned to the base class; it is used as is.
            return "LANVAVEL_NI";
        }
        #endregion
    }
}
