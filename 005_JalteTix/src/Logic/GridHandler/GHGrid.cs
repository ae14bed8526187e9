/*
 * Builds a grid for a grid configuration, fills it from the configuration's parsed query and
 * copies selected rows back into the base form passed in. The constructor creates the grid item at
 * once. The caller positions it and adds it to a host form with AddToForm, which also records that
 * form as the target of link commands. ExecuteQuery runs the query and only then applies the
 * per-column settings, because the query decides which columns exist. WriteBackSelected turns each
 * configured write-back target into a placeholder and writes cell values through the form-data
 * helper while the base form is frozen.
 */
using System;
using System.Linq;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using System.Diagnostics;
using JalteTix.Logic.EasyFunction;

namespace JalteTix.Logic.GridHandler
{
    /// <summary>
    /// Handles generic Grid view
    /// </summary>
    class GHGrid
    {
        #region CONSTRUCTOR AND PROPERTIES
        public string UniqueId { get; protected set; }
        public Grid Grid { get; protected set; }
        public GridConfig Config { get; protected set; }
        /// <summary>
        /// Form the grid was created for; write-back reads its items and writes into them.
        /// </summary>
        private Form baseForm;
        /// <summary>
        /// Host form recorded by AddToForm and handed to link commands as the form they act on.
        /// </summary>
        private Form gridForm;
        #endregion

        public GHGrid(GridConfig config, Form baseForm, string uid)
        {
            Config = config;
            UniqueId = uid;
            this.baseForm = baseForm;
            // The grid item exists from construction on, so position, size and pane setters can be
            // called before AddToForm.
            CreateGrid();
        }

        // sets the pane level of the click item
        public void SetPaneLevel(int fromPane, int toPane)
        {
            Grid.FromPane = fromPane;
            Grid.ToPane = toPane;
        }

        public void SetPosition(int left, int top)
        {
            Grid.SetPosition(left, top);
        }

        public void SetSize(int width, int height)
        {
            Grid.SetSize(width, height);
        }

        public void AddToForm(Form form)
        {
            gridForm = form;
            form.AddItem(Grid);
            form.Update();
        }

        public void Clear()
        {
            // A grid with no data table is left untouched.
            if (Grid.DataTable != null)
            {
                Grid.DataTable.Clear();
                Grid.Refresh();
            }
        }

        public void ExecuteQuery()
        {
            string query = Config.GetParsedQuery();
            query = QueryUtils.FormatQuery(query);
            Grid.ExecuteQuery(query);
            // Columns are configured after every query because the query result defines which
            // columns the grid has.
            SetColumns();

            // Zero or a negative value leaves the grid's collapse level unchanged; a value of "2"
            // sets level 2.
            int collapseLevel = Convert.ToInt32(Config.CollapseLevel);
            if (collapseLevel > 0)
            {
                Grid.CollapseLevel = collapseLevel;
            }
        }

        public void WriteBackSelected()
        {
            // Saved so that the pane switches made for each target item can be undone in the
            // finally block.
            int currentPane = baseForm.PaneLevel;

            try
            {
                baseForm.Freeze(true);
                for (int i = 0; i < Grid.SelectedRows.Count; i++)
                {
                    int row = Grid.SelectedRows.RowIndex(i);
                    // Reset for each selected row; it marks whether this row has already started a
                    // new matrix line.
                    bool writeBack = false;
                    // loop through columns and create new undelivered rows in target matrix
                    foreach (GridConfig.GridColumn gridCol in Config.Columns)
                    {
                        string placeHolder = string.Empty;
                        // Designer syntax resolves a stored parameter code into a placeholder.
                        // EasyFunction syntax uses the configured text as it is. A column with
                        // neither set is skipped.
                        if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer
                            && !string.IsNullOrEmpty(gridCol.WriteBackDesigner))
                        {
                            DesignerParameter p = DesignerParameter.GetParameter(gridCol.WriteBackDesigner);
                            if (p != null)
                            {
                                placeHolder = p.ConvertToEasyFunctionPlaceholder();
                            }
                        }
                        else if (Config.ParamSyntax == GridConfig.ParamSyntaxType.EasyFunction
                            && !string.IsNullOrEmpty(gridCol.WriteBackEasyFunction))
                        {
                            placeHolder = gridCol.WriteBackEasyFunction;
                        }

                        if (!string.IsNullOrEmpty(placeHolder))
                        {
                            string value = Grid.GetValue(gridCol.ColumnName, row);
                            int newRow = -1; // new row in matrix, if negative the current row is used

                            // check if new row is really required
                            PlaceHolderParser.FormInfo info = PlaceHolderParser.GetFormInfo(placeHolder);
                            // The placeholder's field index names the target item on the base
                            // form, and that item's type decides whether a new line is used.
                            Item item = Item.GetFromUID(baseForm, info.FieldIndex);
                            if (Config.WriteBackToNewLine && item.Type == Item.ItemType.MATRIX)
                            {
                                if (!writeBack)
                                {
                                    // The first matrix target of a selected row writes at
                                    // Rows.Count, one past the last row, for example 3 for a
                                    // matrix with rows 0 to 2. Later targets of the same row use
                                    // Rows.Count - 1, the last row, so every column of one grid
                                    // row lands on the line the first write started.
                                    newRow = ((Matrix)item).Rows.Count;
                                    writeBack = true;
                                }
                                else
                                {
                                    newRow = ((Matrix)item).Rows.Count - 1;
                                }
                            }

                            baseForm.PaneLevel = item.FromPane; // very crucial, though somewhat hacky. SAP still messes up sometimes. Does not work 100%
                            FormDataHelper.SetFormData(baseForm, newRow, placeHolder, value);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when a write throws, so a failed write does not leave the base form
                // frozen or on another pane.
                baseForm.PaneLevel = currentPane;
                baseForm.Freeze(false);
            }
        }

        #region PRIVATE METHODS
        private void SetColumns()
        {
            foreach (GridConfig.GridColumn col in Config.Columns)
            {
                GridColumn gridColumn = null;
                try
                {
                    // Configured columns that the query did not return throw on lookup and are
                    // skipped.
                    gridColumn = Grid.Columns[col.ColumnName];
                }
                catch
                {
                    continue;
                }

                // Edits in the grid do not change the host form's mode.
                gridColumn.AffectsFormMode = false;
                gridColumn.Editable = col.Editable;
                gridColumn.RightJustified = col.RightAlign;
                gridColumn.Visible = col.Visible;

                if (!string.IsNullOrEmpty(col.LinkTo))
                {
                    // The values -1 and -2 mark command columns: they get link object type "2" and
                    // a handler that runs the configured command. Any other value is used directly
                    // as the link object type.
                    if (col.LinkTo == "-1" || col.LinkTo == "-2")
                    {
                        ((TextEditGridColumn)gridColumn.SpecificGridColumn).LinkObjectType = "2";
                        ((TextEditGridColumn)gridColumn.SpecificGridColumn).AddHandler_LinkPressed(
                            SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, Grid_LinkPressed);
                    }
                    else
                    {
                        ((TextEditGridColumn)gridColumn.SpecificGridColumn).LinkObjectType = col.LinkTo;
                    }
                }
            }

            // hide columns that are not part of the configuration
            foreach(string key in Grid.Columns.Keys)
            {
                // Query columns that are absent from the configuration are hidden, not removed.
                if (!Config.ColumnExists(key))
                    Grid.Columns[key].Visible = false;
            }
        }

        private void Grid_LinkPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.LinkPressed e)
        {
            try
            {
                // Clicks on columns outside the configuration run nothing, but the default link
                // action is still suppressed.
                if (Config.ColumnExists(e.ColUID))
                {
                    GridConfig.GridColumn gridCol = Config.GetColumn(e.ColUID);
                    CommandExecutor.ExecuteCommand(gridCol, gridForm, e.Row);
                }
            }
            catch (Exception exc)
            {
                ModuleUtils.Log(exc);
                // Errors are logged and swallowed so a failing command does not escape the UI
                // event; with a debugger attached, execution stops here.
                if (Debugger.IsAttached) Debugger.Break();
            }
            finally
            {
                e.ExecuteSAPAction = false; // always prevent link SAP screen
            }
        }

        private void CreateGrid()
        {
            if (string.IsNullOrEmpty(UniqueId))
            {
                // An empty uid is replaced by a generated one before the grid item is created.
                UniqueId = UniqueStringGenerator.Next();
            }
            Grid = Grid.CreateNew(UniqueId);

            // Multi-selection is used only when writing back into new lines. Writing into the
            // existing line and no write-back allow one row at a time.
            if (Config.EnableWriteBack && Config.WriteBackToNewLine)
            {
                Grid.SelectionMode = Grid.SelectionModes.Rows;
            }
            else
            {
                Grid.SelectionMode = Grid.SelectionModes.RowOnly;
            }
        }
        #endregion
    }
}
