// Stand-in for the ERP client's UI API (SAPbouiCOM): the matrix item, its columns and cells (rows count
// from 1 as in the client). A cell holds the specific object of its column's type (edit text, combo box,
// check box); a column bound to a DB data source takes its cells from it (LoadFromDataSource) and gives
// them back (FlushToDataSource). A visible matrix prints its rows when they change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SAPbouiCOM
{
    public enum BoMatrixXmlSelect
    {
        mxs_All = 0,
        mxs_VisibleOnly = 1
    }

    public class Matrix : ItemSpecific
    {
        private readonly Columns columns;
        internal readonly List<int> selected = new List<int>();
        internal int rowCount;

        internal Matrix(Item item) : base(item)
        {
            columns = new Columns(this);
            SelectionMode = BoMatrixSelect.ms_Auto;
        }

        public Columns Columns { get { return columns; } }
        public int RowCount { get { return rowCount; } }
        public BoMatrixSelect SelectionMode { get; set; }

        /// <summary>The client's own action on a click on a row (from 1) of this matrix, e.g. the query manager's tree.</summary>
        internal Action<int> RowClicked;

        /// <summary>Adds empty rows at the end (or after the row position).</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            for (int i = 0; i < RowCount; i++)
            {
                int at = Position < 0 || Position > rowCount ? rowCount : Position + i;
                foreach (Column c in columns.list)
                    c.cells.Insert(at, c.NewCell());
                rowCount++;
            }
            Renumber();
            Shown_Changed();
        }

        public void DeleteRow(int Row)
        {
            if (Row < 1 || Row > rowCount)
                throw new System.Runtime.InteropServices.COMException("Row - Invalid row", -7020);
            foreach (Column c in columns.list)
                c.cells.RemoveAt(Row - 1);
            rowCount--;
            selected.Remove(Row);
            Renumber();
            Shown_Changed();
        }

        public void Clear()
        {
            foreach (Column c in columns.list)
                c.cells.Clear();
            rowCount = 0;
            selected.Clear();
            Shown_Changed();
        }

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            if (!MultiSelect)
                selected.Clear();
            selected.Remove(Row);
            if (Select)
                selected.Add(Row);
            item.Changed("selected row", Row.ToString());
        }

        public bool IsRowSelected(int Row)
        {
            return selected.Contains(Row);
        }

        /// <summary>The next selected row after the row (0 = from the start), -1 when there is none.</summary>
        public int GetNextSelectedRow(int AfterRow = 0, BoOrderType OrderType = BoOrderType.ot_SelectionOrder)
        {
            IEnumerable<int> rows = OrderType == BoOrderType.ot_RowOrder ? selected.OrderBy(r => r) : (IEnumerable<int>)selected;
            if (AfterRow <= 0)
                return rows.DefaultIfEmpty(-1).First();
            List<int> l = rows.ToList();
            int i = l.IndexOf(AfterRow);
            return i >= 0 && i + 1 < l.Count ? l[i + 1] : -1;
        }

        /// <summary>The rows of the DB data source the columns are bound to become the matrix rows.</summary>
        public void LoadFromDataSource()
        {
            DBDataSource source = columns.list.Select(c => c.DataBind.DBSource).FirstOrDefault(s => s != null);
            foreach (Column c in columns.list)
                c.cells.Clear();
            rowCount = source != null ? source.Size : 0;
            foreach (Column c in columns.list)
                for (int r = 0; r < rowCount; r++)
                {
                    ItemSpecific cell = c.NewCell();
                    c.cells.Add(cell);
                    DBDataSource s = c.DataBind.DBSource;
                    if (s != null)
                        Column.SetCellValue(cell, s.GetValue(c.DataBind.Alias, r));
                }
            Renumber();
            Shown_Changed();
        }

        /// <summary>The cells go back into the bound DB data source, one record per row.</summary>
        public void FlushToDataSource()
        {
            foreach (Column c in columns.list)
            {
                DBDataSource s = c.DataBind.DBSource;
                if (s == null)
                    continue;
                while (s.Size < rowCount)
                    s.InsertRecord(s.Size);
                for (int r = 0; r < rowCount; r++)
                    s.SetValue(c.DataBind.Alias, r, Column.CellValue(c.cells[r]));
            }
        }

        public string SerializeAsXML(BoMatrixXmlSelect XmlSelect)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement m = doc.CreateElement("Matrix");
            doc.AppendChild(m);
            m.AppendChild(doc.CreateElement("UniqueID")).InnerText = item.UniqueID;
            XmlElement cols = (XmlElement)m.AppendChild(doc.CreateElement("ColumnsInfo"));
            foreach (Column c in columns.list.Where(c => XmlSelect == BoMatrixXmlSelect.mxs_All || c.Visible))
            {
                XmlElement ci = (XmlElement)cols.AppendChild(doc.CreateElement("ColumnInfo"));
                ci.AppendChild(doc.CreateElement("UniqueID")).InnerText = c.UniqueID;
                ci.AppendChild(doc.CreateElement("Title")).InnerText = c.TitleObject.Caption;
            }
            XmlElement rows = (XmlElement)m.AppendChild(doc.CreateElement("Rows"));
            for (int r = 0; r < rowCount; r++)
            {
                XmlElement row = (XmlElement)rows.AppendChild(doc.CreateElement("Row"));
                XmlElement cs = (XmlElement)row.AppendChild(doc.CreateElement("Columns"));
                foreach (Column c in columns.list.Where(c => XmlSelect == BoMatrixXmlSelect.mxs_All || c.Visible))
                {
                    XmlElement col = (XmlElement)cs.AppendChild(doc.CreateElement("Column"));
                    col.AppendChild(doc.CreateElement("ID")).InnerText = c.UniqueID;
                    col.AppendChild(doc.CreateElement("Value")).InnerText = Column.CellValue(c.cells[r]);
                }
            }
            return doc.OuterXml;
        }

        public void AutoResizeColumns()
        {
        }

        private void Renumber()
        {
            foreach (Column c in columns.list)
                for (int r = 0; r < c.cells.Count; r++)
                    c.cells[r].cell = c.UniqueID + " " + (r + 1);
        }

        private void Shown_Changed()
        {
            if (item.form.Visible)
            {
                StandIn.Print("item " + item.form.UniqueID + " " + item.UniqueID + " matrix " + Shown);
                PrintDetail("  ");
            }
        }

        internal override string Shown { get { return "rows=" + rowCount; } }

        internal override void PrintDetail(string prefix)
        {
            List<Column> shown = columns.list.Where(c => c.Visible).ToList();
            if (shown.Count == 0)
                return;
            StandIn.Print(prefix + "columns " + string.Join(" | ", shown.Select(c => c.UniqueID + "=" + c.TitleObject.Caption)));
            for (int r = 0; r < rowCount; r++)
                StandIn.Print(prefix + "row " + (r + 1) + ": " + string.Join(" | ", shown.Select(c => Column.CellValue(c.cells[r]))) + (selected.Contains(r + 1) ? " (selected)" : ""));
        }
    }

    public class Columns
    {
        private readonly Matrix matrix;
        internal readonly List<Column> list = new List<Column>();

        internal Columns(Matrix matrix)
        {
            this.matrix = matrix;
        }

        public int Count { get { return list.Count; } }

        public System.Collections.IEnumerator GetEnumerator() { return list.GetEnumerator(); }

        internal Column Find(string uid)
        {
            return list.FirstOrDefault(c => c.UniqueID == uid);
        }

        public Column Item(object Index)
        {
            if (Index is int)
                return list[(int)Index];
            Column c = Find(Convert.ToString(Index));
            if (c == null)
                throw new System.Runtime.InteropServices.COMException("Column - Invalid column", -7020);
            return c;
        }

        public Column Add(string UniqueID, BoFormItemTypes Type)
        {
            Column c = new Column(matrix, UniqueID, Type);
            for (int r = 0; r < matrix.rowCount; r++)
            {
                ItemSpecific cell = c.NewCell();
                cell.cell = UniqueID + " " + (r + 1);
                c.cells.Add(cell);
            }
            list.Add(c);
            return c;
        }
    }

    /// <summary>The column interface of the UI API (its title).</summary>
    public interface IColumn
    {
        string Title { get; set; }
    }

    public class Column : IColumn
    {
        internal readonly Matrix matrix;
        internal readonly List<ItemSpecific> cells = new List<ItemSpecific>();

        internal Column(Matrix matrix, string uid, BoFormItemTypes type)
        {
            this.matrix = matrix;
            UniqueID = uid;
            Type = type;
            TitleObject = new ColumnTitle { Caption = uid };
            Visible = true;
            Editable = true;
            Width = 80;
            DataBind = new DataBind(matrix.item);
            ValidValues = new ValidValues();
            Cells = new Cells(this);
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; set; }
        public ColumnTitle TitleObject { get; private set; }
        public string Title { get { return TitleObject.Caption; } set { TitleObject.Caption = value; } }
        public string Description { get; set; }
        public bool Visible { get; set; }
        public bool Editable { get; set; }
        public int Width { get; set; }
        public bool AffectsFormMode { get; set; }
        public DataBind DataBind { get; private set; }
        public ValidValues ValidValues { get; private set; }
        public Cells Cells { get; private set; }

        internal ItemSpecific NewCell()
        {
            ItemSpecific cell;
            if (Type == BoFormItemTypes.it_COMBO_BOX)
                cell = new ComboBox(matrix.item) { ValidValues = ValidValues };
            else if (Type == BoFormItemTypes.it_CHECK_BOX)
                cell = new CheckBox(matrix.item);
            else
                cell = new EditText(matrix.item);
            return cell;
        }

        internal static string CellValue(ItemSpecific cell)
        {
            if (cell is EditText) return ((EditText)cell).Value;
            if (cell is ComboBox) return ((ComboBox)cell).Value;
            if (cell is CheckBox) return ((CheckBox)cell).Checked ? ((CheckBox)cell).ValOn : ((CheckBox)cell).ValOff;
            return "";
        }

        internal static void SetCellValue(ItemSpecific cell, string value)
        {
            if (cell is EditText)
                ((EditText)cell).Value = value;
            else if (cell is ComboBox)
            {
                ComboBox combo = (ComboBox)cell;
                if (combo.ValidValues.list.Any(v => v.Value == value))
                    combo.Select(value, BoSearchKey.psk_ByValue);
            }
            else if (cell is CheckBox)
                ((CheckBox)cell).Checked = value == ((CheckBox)cell).ValOn;
        }
    }

    public class Cells
    {
        private readonly Column column;

        internal Cells(Column column)
        {
            this.column = column;
        }

        public int Count { get { return column.cells.Count; } }

        /// <summary>The cell of the row (from 1).</summary>
        public Cell Item(object Index)
        {
            int row = Convert.ToInt32(Index);
            if (row < 1 || row > column.cells.Count)
                throw new System.Runtime.InteropServices.COMException("Row - Invalid row", -7020);
            return new Cell(column, row);
        }
    }

    public class Cell
    {
        private readonly Column column;
        private readonly int row;

        internal Cell(Column column, int row)
        {
            this.column = column;
            this.row = row;
        }

        public object Specific { get { return column.cells[row - 1]; } }

        /// <summary>A click on the cell, as the user's click raises it; selects the row.</summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular, int modifiers = 0)
        {
            Matrix m = column.matrix;
            m.item.form.app.Forms.Click(m.item, column.UniqueID, row, () =>
            {
                if (m.SelectionMode != BoMatrixSelect.ms_None)
                    m.SelectRow(row, true, false);
                if (column.Type == BoFormItemTypes.it_CHECK_BOX && column.Editable)
                    ((CheckBox)column.cells[row - 1]).Press();
                if (m.RowClicked != null)
                    m.RowClicked(row);
            });
        }
    }
}
