// Stand-in for the ERP client's UI API (SAPbouiCOM): the grid item over a data table, its columns,
// rows and row selection. A filled grid prints its rows; a changed cell prints one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public class Grid : ItemSpecific
    {
        private DataTable dataTable;
        private readonly GridColumns columns;

        internal Grid(Item item) : base(item)
        {
            columns = new GridColumns(this);
            Rows = new GridRows(this);
            SelectionMode = BoMatrixSelect.ms_Auto;
        }

        /// <summary>One column per data column, also for columns added to the data table after it was bound.</summary>
        public GridColumns Columns
        {
            get
            {
                if (dataTable != null && columns.Count != dataTable.Columns.Count)
                    columns.Reset(dataTable);
                return columns;
            }
        }
        public GridRows Rows { get; private set; }
        public BoMatrixSelect SelectionMode { get; set; }
        public int CollapseLevel { get; set; }
        public CommonSetting CommonSetting { get; } = new CommonSetting();

        public DataTable DataTable
        {
            get { return dataTable; }
            set
            {
                if (dataTable != null)
                    dataTable.grids.Remove(this);
                dataTable = value;
                if (dataTable != null)
                    dataTable.grids.Add(this);
                Refill();
            }
        }

        public void AutoResizeColumns()
        {
        }

        internal int RowCount { get { return dataTable != null ? dataTable.Rows.Count : 0; } }

        /// <summary>The data table got new rows and columns: the grid shows one column per data column.</summary>
        internal void Refill()
        {
            columns.Reset(dataTable);
            Rows.SelectedRows.Clear();
            if (item.form.Visible)
            {
                StandIn.Print("item " + item.form.UniqueID + " " + item.UniqueID + " grid " + Shown);
                PrintDetail("  ");
            }
        }

        internal void SetCell(string colUID, int row, string value)
        {
            dataTable.SetValue(colUID, row, value);
        }

        internal void CellChanged(string colUID, int row, object value)
        {
            item.Changed("cell " + Q(colUID) + " " + row, Q(Convert.ToString(value)));
        }

        internal override string Shown { get { return "rows=" + RowCount; } }

        internal override void PrintDetail(string prefix)
        {
            if (dataTable == null)
                return;
            List<GridColumn> shown = columns.list.Where(c => c.Visible).ToList();
            StandIn.Print(prefix + "columns " + string.Join(" | ", shown.Select(c => c.TitleObject.Caption + (c.Type == BoGridColumnType.gct_CheckBox ? "[x]" : ""))));
            for (int r = 0; r < RowCount; r++)
                StandIn.Print(prefix + "row " + r + ": " + string.Join(" | ", shown.Select(c => Convert.ToString(dataTable.GetValue(c.UniqueID, r)))) + (Rows.SelectedRows.IsSelected(r) ? " (selected)" : ""));
        }
    }

    public class GridColumns : System.Collections.IEnumerable
    {
        private readonly Grid grid;
        internal readonly List<GridColumn> list = new List<GridColumn>();
        private GridColumn rowsHeader;

        internal GridColumns(Grid grid)
        {
            this.grid = grid;
        }

        public int Count { get { return list.Count; } }

        internal GridColumn Find(string uid)
        {
            return list.FirstOrDefault(c => c.UniqueID == uid);
        }

        public GridColumn Item(object index)
        {
            if (index is int)
                return list[(int)index];
            GridColumn c = Find(Convert.ToString(index));
            // The client's grids also answer to "RowsHeader", their row header column (not one of the data columns).
            if (c == null && Convert.ToString(index) == "RowsHeader")
                return rowsHeader ?? (rowsHeader = new GridColumn(grid, "RowsHeader"));
            if (c == null)
                throw new System.Runtime.InteropServices.COMException("Column - Invalid column", -7020);
            return c;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }

        internal void Reset(DataTable dt)
        {
            List<GridColumn> old = list.ToList();
            list.Clear();
            if (dt == null)
                return;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                string name = dt.Columns.Item(i).Name;
                list.Add(old.FirstOrDefault(c => c.UniqueID == name) ?? new GridColumn(grid, name));
            }
        }
    }

    public interface IColumnTitle
    {
        string Caption { get; set; }
        bool Sortable { get; set; }
    }

    /// <summary>Back colors of a grid's rows and cells (rows and columns from 1); not drawn here.</summary>
    public class CommonSetting
    {
        private readonly Dictionary<string, int> colors = new Dictionary<string, int>();

        public void SetRowBackColor(int Row, int Color)
        {
            colors[Row + ""] = Color;
        }

        public void SetCellBackColor(int Row, int Column, int Color)
        {
            colors[Row + "/" + Column] = Color;
        }
    }

    public class ColumnTitle : IColumnTitle
    {
        internal GridColumn column;

        public string Caption { get; set; }
        public bool Sortable { get; set; } = true;

        /// <summary>A click on the title, as the user's: the click events (row -1), then a sortable column sorts the rows by it.</summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular, int modifiers = 0)
        {
            column.grid.item.form.app.Forms.Click(column.grid.item, column.UniqueID, -1, () =>
            {
                if (Sortable && column.grid.DataTable != null)
                    column.grid.DataTable.Sort(column.UniqueID);
            });
        }
    }

    public class GridColumn
    {
        internal readonly Grid grid;

        internal GridColumn(Grid grid, string uid)
        {
            this.grid = grid;
            UniqueID = uid;
            TitleObject = new ColumnTitle { Caption = uid, column = this };
            Visible = true;
            Editable = true;
            Width = 80;
        }

        public string UniqueID { get; private set; }
        public ColumnTitle TitleObject { get; private set; }
        public BoGridColumnType Type { get; set; }
        public bool Visible { get; set; }
        public bool Editable { get; set; }
        public int Width { get; set; }
        public int BackColor { get; set; }
        public bool RightJustified { get; set; }
        public int TextStyle { get; set; }
        public bool AffectsFormMode { get; set; }

        /// <summary>Of a combo box column: the values and whether the description is shown.</summary>
        public ValidValues ValidValues { get; } = new ValidValues();
        public BoComboDisplayType DisplayType { get; set; }

        /// <summary>Of an edit text column: the object type its link arrow opens.</summary>
        public string LinkedObjectType { get; set; }

        /// <summary>A click on one cell of the column, as the user's click raises it; selects the row.</summary>
        public void Click(int row, bool doubleClick = false, int modifiers = 0)
        {
            Click(row, null);
        }

        internal void Click(int row, Action change)
        {
            // A click on an editable check box cell ticks or unticks it.
            if (change == null && Type == BoGridColumnType.gct_CheckBox && Editable && row >= 0)
                change = () => grid.SetCell(UniqueID, row, Convert.ToString(grid.DataTable.GetValue(UniqueID, row)) == "Y" ? "N" : "Y");
            // As in the client, a check box cell shows its new value to the click's after event already.
            bool box = Type == BoGridColumnType.gct_CheckBox && Editable && row >= 0;
            grid.item.form.app.Forms.Click(grid.item, UniqueID, row, () =>
            {
                if (grid.SelectionMode != BoMatrixSelect.ms_None && row >= 0)
                    grid.Rows.SelectedRows.Add(row);
                if (change != null)
                    change();
            }, box);
        }
    }

    public enum BoComboDisplayType
    {
        cdt_Value = 0,
        cdt_Description = 1,
        cdt_both = 2
    }

    public class GridRows
    {
        private readonly Grid grid;

        internal GridRows(Grid grid)
        {
            this.grid = grid;
            SelectedRows = new SelectedRows(grid);
        }

        public int Count { get { return grid.RowCount; } }
        public SelectedRows SelectedRows { get; private set; }

        public bool IsSelected(int RowIndex)
        {
            return SelectedRows.IsSelected(RowIndex);
        }

        /// <summary>Grouped rows (CollapseLevel) are not drawn here: every row is shown, as if expanded.</summary>
        public bool IsExpanded(int RowIndex)
        {
            return true;
        }

        public bool IsLeaf(int RowIndex)
        {
            return true;
        }

        public void CollapseAll()
        {
        }

        public void ExpandAll()
        {
        }
    }

    public class SelectedRows
    {
        private readonly Grid grid;
        private readonly List<int> rows = new List<int>();

        internal SelectedRows(Grid grid)
        {
            this.grid = grid;
        }

        public int Count { get { return rows.Count; } }

        internal bool IsSelected(int row)
        {
            return rows.Contains(row);
        }

        /// <summary>Selects a row; a single-selection grid lets go of the row selected before.</summary>
        public void Add(int row)
        {
            if (row < 0 || row >= grid.RowCount)
                throw new System.Runtime.InteropServices.COMException("Row - Invalid row", -7020);
            if (grid.SelectionMode == BoMatrixSelect.ms_Single)
                rows.Clear();
            if (!rows.Contains(row))
                rows.Add(row);
            grid.item.Changed("selected row", row.ToString());
        }

        public void Remove(int row)
        {
            rows.Remove(row);
        }

        public void Clear()
        {
            rows.Clear();
        }

        internal void RowRemoved(int row)
        {
            rows.Remove(row);
            for (int i = 0; i < rows.Count; i++)
                if (rows[i] > row)
                    rows[i]--;
        }

        /// <summary>The row of the selection at index, in selection order or in row order.</summary>
        public int Item(object index, BoOrderType orderType = BoOrderType.ot_SelectionOrder)
        {
            List<int> l = orderType == BoOrderType.ot_RowOrder ? rows.OrderBy(r => r).ToList() : rows;
            return l[Convert.ToInt32(index)];
        }
    }
}
