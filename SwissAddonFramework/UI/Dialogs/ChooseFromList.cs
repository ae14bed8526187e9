using System.Collections.Generic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace SwissAddonFramework.UI.Dialogs
{
    /// <summary>
    /// A choose-from-list dialog: a form with a grid of the query's rows, filtered by the value typed so
    /// far; the user picks one row (or several) and presses Choose. ChooseFromListEvent then gets the picked
    /// rows, and a target item (text field, grid or matrix column) gets the primary field's value. Attached
    /// to a target, the dialog opens when the user leaves the target with a value that names no single row.
    /// </summary>
    public class ChooseFromList
    {
        /// <summary>The query of the list (T-SQL; converted when the company database is HANA).</summary>
        public class SQLQuery
        {
            public SQLQuery(string query)
            {
                Query = query;
            }

            public string Query { get; set; }

            /// <summary>The statement run for the list.</summary>
            internal virtual string Statement(string primaryFieldName)
            {
                return Query;
            }
        }

        /// <summary>A query with the placeholders [%constraint], [%ordercolumn] and [%order]: no constraint, ordered by the primary field.</summary>
        public class DefaultSQLQuery : SQLQuery
        {
            public DefaultSQLQuery(string query) : base(query)
            {
            }

            internal override string Statement(string primaryFieldName)
            {
                return Query.Replace("[%constraint]", "1 = 1").Replace("[%ordercolumn]", string.IsNullOrEmpty(primaryFieldName) ? "1" : "[" + primaryFieldName + "]").Replace("[%order]", "ASC");
            }
        }

        public delegate void ChooseFromListHandler(ChooseFromListEvent e);
        public delegate void ChooseFromListShowInstanceHandler(ChooseFromListShowInstanceEvent e);
        public delegate void ChooseFromListNewButtonHandler(ChooseFromListNewButtonEvent e);

        public event ChooseFromListHandler ChooseFromListEvent;
        public event ChooseFromListShowInstanceHandler ChooseFromListShowInstanceEvent;
        public event ChooseFromListNewButtonHandler ChooseFromListNewButtonEvent;

        private readonly bool multiSelection;
        private readonly bool newButton;
        private readonly Item targetItem;
        private readonly string targetColumn;
        private Form form;
        private int targetRow = -1;

        public ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton)
        {
            Query = query;
            PrimaryFieldName = primaryFieldName;
            this.multiSelection = multiSelection;
            this.newButton = newButton;
            Title = Language.LanguageManager.T("SAF", "Choose from list");
        }

        public ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton, TextEdit target)
            : this(query, primaryFieldName, multiSelection, newButton, target, null)
        {
        }

        public ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton, bool deactivatedInSearchMode, TextEdit target)
            : this(query, primaryFieldName, multiSelection, newButton, target, null)
        {
            DeactivatedInSearchMode = deactivatedInSearchMode;
        }

        public ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton, bool deactivatedInSearchMode, Grid target, string column)
            : this(query, primaryFieldName, multiSelection, newButton, target, column)
        {
            DeactivatedInSearchMode = deactivatedInSearchMode;
        }

        public ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton, Matrix target, string column)
            : this(query, primaryFieldName, multiSelection, newButton, (Item)target, column)
        {
        }

        private ChooseFromList(SQLQuery query, string primaryFieldName, bool multiSelection, bool newButton, Item target, string column)
            : this(query, primaryFieldName, multiSelection, newButton)
        {
            targetItem = target;
            targetColumn = column;
            if (target is Matrix)
                ((Matrix)target).Columns[column].AddHandler_Validate(ModeComponent.FormModes.All, TargetValidate, null);
            else if (target is Grid)
                ((Grid)target).Columns[column].AddHandler_Validate(ModeComponent.FormModes.All, TargetValidate, null);
            else
                target.AddHandler_Validate(ModeComponent.FormModes.All, TargetValidate, null);
        }

        public SQLQuery Query { get; set; }
        public string PrimaryFieldName { get; set; }
        public string Title { get; set; }
        public object Tag { get; set; }

        /// <summary>When set, the list does not open while the target's form is in find mode.</summary>
        public bool DeactivatedInSearchMode { get; set; }

        /// <summary>The user leaves the target with a new value: the list opens unless the value names one row.</summary>
        private void TargetValidate(Validate e)
        {
            if (!e.ItemChanged || (DeactivatedInSearchMode && e.Form.Mode == ModeComponent.FormModes.Find))
                return;
            string value = targetItem is TextEdit ? ((TextEdit)targetItem).Value : "";
            if (ShowInstance(false, value, targetItem is Matrix ? e.Row - 1 : e.Row))
                e.ExecuteSAPAction = false;
        }

        public bool ShowInstance(bool alwaysShow)
        {
            return ShowInstance(alwaysShow, "", -1);
        }

        public bool ShowInstance(bool alwaysShow, string value)
        {
            return ShowInstance(alwaysShow, value, -1);
        }

        /// <summary>
        /// Opens the list on the rows whose primary field starts with the value (all rows for an empty value);
        /// unless alwaysShow, a value that names exactly one row is chosen without opening the list. Returns
        /// whether the list opened. targetRow (from 0) is the row of the target column that gets the choice.
        /// </summary>
        public bool ShowInstance(bool alwaysShow, string value, int targetRow)
        {
            this.targetRow = targetRow;
            ChooseFromListShowInstanceEvent show = new ChooseFromListShowInstanceEvent(this, targetItem, targetRow);
            if (ChooseFromListShowInstanceEvent != null)
                ChooseFromListShowInstanceEvent(show);
            if (show.Cancel)
                return false;
            form = Form.CreateNewForm("SAF_CFL", Utils.UniqueStringGenerator.Next());
            form.Value = Title;
            form.Visible = false;
            Grid grid = Grid.CreateNew("G_CFL");
            Place(grid, 10, 10, 380, 400);
            form.AddItem(grid);
            Button choose = Button.CreateNew("1");
            choose.Value = Language.LanguageManager.T("SAF", "Choose");
            Place(choose, 10, 420, 65, 19);
            form.AddItem(choose);
            Button cancel = Button.CreateNew("2");
            cancel.Value = Language.LanguageManager.T("SAF", "Cancel");
            Place(cancel, 80, 420, 65, 19);
            form.AddItem(cancel);
            if (newButton)
            {
                Button add = Button.CreateNew("3");
                add.Value = Language.LanguageManager.T("SAF", "New");
                Place(add, 150, 420, 65, 19);
                form.AddItem(add);
            }
            form.Load();
            grid.SelectionMode = multiSelection ? Grid.SelectionModes.Rows : Grid.SelectionModes.RowOnly;
            grid.ExecuteQuery(Query.Statement(PrimaryFieldName));
            DataTable table = grid.DataTable;
            string field = PrimaryField(table);
            List<int> exact = new List<int>();
            for (int r = table.Rows.Count - 1; value != null && value != "" && field != null && r >= 0; r--)
            {
                string v = System.Convert.ToString(table.GetValue(field, r));
                if (!v.StartsWith(value, System.StringComparison.OrdinalIgnoreCase))
                    table.Rows.Remove(r);
                else if (v == value)
                    exact.Add(r);
            }
            if (!alwaysShow && value != "" && exact.Count == 1 && table.Rows.Count == 1)
            {
                Choose(new List<int> { 0 });
                form.Close();
                return false;
            }
            form.AddHandler_ItemPressed(ModeComponent.FormModes.All, null, Pressed);
            form.Visible = true;
            return true;
        }

        private static void Place(Item item, int left, int top, int width, int height)
        {
            item.Left = left;
            item.Top = top;
            item.Width = width;
            item.Height = height;
        }

        /// <summary>The primary field of the rows (the first column when none or an unknown one is named).</summary>
        private string PrimaryField(DataTable table)
        {
            DataColumns columns = table.Columns;
            if (!string.IsNullOrEmpty(PrimaryFieldName) && columns.ContainsKey(PrimaryFieldName))
                return PrimaryFieldName;
            foreach (string key in columns.Keys)
                return key;
            return null;
        }

        private void Pressed(ItemPressed e)
        {
            Grid grid = Grid.GetFromUID(e.Form, "G_CFL");
            if (e.ItemUID == "1")
            {
                List<int> rows = new List<int>();
                SelectedRows selected = grid.SelectedRows;
                for (int i = 0; i < selected.Count; i++)
                    rows.Add(selected.RowIndex(i));
                if (rows.Count == 0 && grid.DataTable.Rows.Count == 1)
                    rows.Add(0);
                Choose(rows);
                e.Form.Close();
            }
            else if (e.ItemUID == "2")
                e.Form.Close();
            else if (e.ItemUID == "3" && ChooseFromListNewButtonEvent != null)
            {
                ChooseFromListNewButtonEvent(new ChooseFromListNewButtonEvent(this, new List<Dictionary<string, string>>()));
                e.Form.Close();
            }
        }

        /// <summary>Hands the rows to ChooseFromListEvent and writes the primary field's value into the target.</summary>
        private void Choose(List<int> rows)
        {
            DataTable table = Grid.GetFromUID(form, "G_CFL").DataTable;
            List<Dictionary<string, string>> results = new List<Dictionary<string, string>>();
            foreach (int r in rows)
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (string column in table.Columns.Keys)
                    row[column] = System.Convert.ToString(table.GetValue(column, r));
                results.Add(row);
            }
            string field = PrimaryField(table);
            string value = results.Count > 0 && field != null ? results[0][field] : "";
            ChooseFromListEvent e = new ChooseFromListEvent(this, results, value, targetItem, targetRow);
            if (ChooseFromListEvent != null)
                ChooseFromListEvent(e);
            if (e.Cancel || results.Count == 0 || targetItem == null)
                return;
            if (targetItem is TextEdit)
                ((TextEdit)targetItem).Value = value;
            else if (targetItem is Grid && targetRow >= 0)
                ((Grid)targetItem).SetValue(targetColumn, targetRow, value);
            else if (targetItem is Matrix && targetRow >= 0)
                ((Matrix)targetItem).SetValue(targetColumn, targetRow, value);
        }

        /// <summary>Closes the list when it is open.</summary>
        public void Close()
        {
            if (form != null)
                form.Close();
        }
    }
}
