// Stand-in for the ERP client's UI API (SAPbouiCOM): the data sources of a form (user data sources
// and data tables). A data table runs its query on the company database through Application.RunQuery.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public class DataSources
    {
        internal DataSources(Form form)
        {
            UserDataSources = new UserDataSources();
            DataTables = new DataTables(form);
            DBDataSources = new DBDataSources(form);
        }

        public DBDataSources DBDataSources { get; private set; }

        public UserDataSources UserDataSources { get; private set; }
        public DataTables DataTables { get; private set; }
    }

    public class UserDataSource
    {
        internal UserDataSource(string uid, BoDataType type, int length)
        {
            UID = uid;
            DataType = type;
            Length = length;
            ValueEx = "";
        }

        public string UID { get; private set; }
        public BoDataType DataType { get; private set; }
        public int Length { get; private set; }
        public string ValueEx { get; set; }
        public string Value { get { return ValueEx; } set { ValueEx = value; } }
    }

    public class UserDataSources
    {
        private readonly List<UserDataSource> list = new List<UserDataSource>();

        public int Count { get { return list.Count; } }

        internal UserDataSource Find(string uid)
        {
            return list.FirstOrDefault(x => x.UID == uid);
        }

        public UserDataSource Add(string uid, BoDataType dataType, int length = 0)
        {
            if (Find(uid) != null)
                throw new System.Runtime.InteropServices.COMException("Data source - Already exists", -7020);
            UserDataSource u = new UserDataSource(uid, dataType, length);
            list.Add(u);
            return u;
        }

        public UserDataSource Item(object index)
        {
            if (index is int)
                return list[(int)index];
            UserDataSource u = Find(Convert.ToString(index));
            if (u == null)
                throw new System.Runtime.InteropServices.COMException("Data source - not found", -7020);
            return u;
        }
    }

    public class DataTables
    {
        private readonly Form form;
        private readonly List<DataTable> list = new List<DataTable>();

        internal DataTables(Form form)
        {
            this.form = form;
        }

        public int Count { get { return list.Count; } }

        public DataTable Add(string uid)
        {
            if (list.Any(x => x.UniqueID == uid))
                throw new System.Runtime.InteropServices.COMException("Data table - Already exists", -7020);
            DataTable t = new DataTable(form, uid);
            list.Add(t);
            return t;
        }

        public DataTable Item(object index)
        {
            if (index is int)
                return list[(int)index];
            DataTable t = list.FirstOrDefault(x => x.UniqueID == Convert.ToString(index));
            if (t == null)
                throw new System.Runtime.InteropServices.COMException("Data table - not found", -7020);
            return t;
        }
    }

    public class DataColumn
    {
        internal DataColumn(string name, BoFieldsType type = BoFieldsType.ft_AlphaNumeric, int maxLength = 254)
        {
            Name = name;
            Type = type;
            MaxLength = maxLength;
        }

        public string Name { get; private set; }
        public BoFieldsType Type { get; private set; }
        public int MaxLength { get; private set; }
    }

    public class DataColumns
    {
        internal readonly List<DataColumn> list = new List<DataColumn>();
        internal DataTable table;

        public int Count { get { return list.Count; } }

        public DataColumn Item(object index)
        {
            if (index is int)
                return list[(int)index];
            DataColumn c = list.FirstOrDefault(x => x.Name == Convert.ToString(index));
            if (c == null)
                throw new System.Runtime.InteropServices.COMException("Column - not found", -7020);
            return c;
        }

        public void Add(string name, BoFieldsType type = BoFieldsType.ft_AlphaNumeric, int size = 254)
        {
            list.Add(new DataColumn(name, type, size));
            // As in the client, the rows get the new (empty) cell and a grid showing the table gets the column.
            if (table == null)
                return;
            for (int i = 0; i < table.rows.Count; i++)
            {
                object[] row = table.rows[i];
                System.Array.Resize(ref row, list.Count);
                table.rows[i] = row;
            }
            foreach (Grid g in table.grids.ToList())
                g.Refill();
        }
    }

    public class DataRows
    {
        private readonly DataTable table;

        internal DataRows(DataTable table)
        {
            this.table = table;
        }

        public int Count { get { return table.rows.Count; } }

        public void Add(int count = 1)
        {
            for (int i = 0; i < count; i++)
                table.rows.Add(new object[table.Columns.Count]);
        }

        /// <summary>As in the client, a grid showing the table lets go of the row's selection; the rows below move up.</summary>
        public void Remove(int row)
        {
            table.rows.RemoveAt(row);
            foreach (Grid g in table.grids)
                g.Rows.SelectedRows.RowRemoved(row);
        }

        public void Clear()
        {
            table.rows.Clear();
        }
    }

    public enum BoDataTableXmlSelect
    {
        dxs_All = 0,
        dxs_DataOnly = 1
    }

    public enum BoFieldsType
    {
        ft_NotDefined = 0,
        ft_AlphaNumeric = 1,
        ft_ShortNumber = 2,
        ft_Integer = 3,
        ft_Text = 4,
        ft_Date = 5,
        ft_Float = 6
    }

    public class DataTable
    {
        private readonly Form form;
        internal readonly List<object[]> rows = new List<object[]>();
        internal readonly List<Grid> grids = new List<Grid>();

        internal DataTable(Form form, string uid)
        {
            this.form = form;
            UniqueID = uid;
            Columns = new DataColumns();
            Columns.table = this;
            Rows = new DataRows(this);
        }

        public string UniqueID { get; private set; }
        public DataColumns Columns { get; private set; }
        public DataRows Rows { get; private set; }
        public bool IsEmpty { get { return rows.Count == 0; } }

        /// <summary>Runs the query on the company database; the columns and rows become those of the result.</summary>
        public void ExecuteQuery(string query)
        {
            System.Data.DataTable result = form.app.RunQuery(query);
            Columns.list.Clear();
            rows.Clear();
            foreach (System.Data.DataColumn c in result.Columns)
                Columns.list.Add(new DataColumn(c.ColumnName));
            foreach (System.Data.DataRow r in result.Rows)
                rows.Add(r.ItemArray.Select(v => v is DBNull ? null : v).ToArray());
            foreach (Grid g in grids.ToList())
                g.Refill();
        }

        /// <summary>The table as the client's XML: DataTable/Columns/Column (Uid, Type, MaxLength) and Rows/Row/Cells/Cell (ColumnUid, Value).</summary>
        public string SerializeAsXML(BoDataTableXmlSelect XmlSelect)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement top = doc.CreateElement("DataTable");
            top.SetAttribute("Uid", UniqueID);
            doc.AppendChild(top);
            if (XmlSelect == BoDataTableXmlSelect.dxs_All)
            {
                System.Xml.XmlElement cols = (System.Xml.XmlElement)top.AppendChild(doc.CreateElement("Columns"));
                foreach (DataColumn c in Columns.list)
                {
                    System.Xml.XmlElement col = (System.Xml.XmlElement)cols.AppendChild(doc.CreateElement("Column"));
                    col.SetAttribute("Uid", c.Name);
                    col.SetAttribute("Type", ((int)c.Type).ToString());
                    col.SetAttribute("MaxLength", c.MaxLength.ToString());
                }
            }
            System.Xml.XmlElement rowsNode = (System.Xml.XmlElement)top.AppendChild(doc.CreateElement("Rows"));
            foreach (object[] r in rows)
            {
                System.Xml.XmlElement cells = (System.Xml.XmlElement)rowsNode.AppendChild(doc.CreateElement("Row")).AppendChild(doc.CreateElement("Cells"));
                for (int i = 0; i < Columns.list.Count; i++)
                {
                    System.Xml.XmlElement cell = (System.Xml.XmlElement)cells.AppendChild(doc.CreateElement("Cell"));
                    cell.AppendChild(doc.CreateElement("ColumnUid")).InnerText = Columns.list[i].Name;
                    cell.AppendChild(doc.CreateElement("Value")).InnerText = Convert.ToString(r[i] ?? "");
                }
            }
            return doc.OuterXml;
        }

        /// <summary>Columns and rows from the client's XML (as SerializeAsXML writes it).</summary>
        public void LoadFromXML(string XmlData)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(XmlData);
            Columns.list.Clear();
            rows.Clear();
            foreach (System.Xml.XmlElement c in doc.SelectNodes("/DataTable/Columns/Column"))
            {
                int type, length;
                Columns.list.Add(new DataColumn(c.GetAttribute("Uid"), int.TryParse(c.GetAttribute("Type"), out type) ? (BoFieldsType)type : BoFieldsType.ft_AlphaNumeric, int.TryParse(c.GetAttribute("MaxLength"), out length) ? length : 254));
            }
            foreach (System.Xml.XmlElement r in doc.SelectNodes("/DataTable/Rows/Row"))
            {
                object[] row = new object[Columns.list.Count];
                foreach (System.Xml.XmlElement cell in r.SelectNodes("Cells/Cell"))
                {
                    int i = Columns.list.FindIndex(x => x.Name == cell.SelectSingleNode("ColumnUid").InnerText);
                    if (i >= 0)
                        row[i] = cell.SelectSingleNode("Value").InnerText;
                }
                rows.Add(row);
            }
            foreach (Grid g in grids.ToList())
                g.Refill();
        }

        public void Clear()
        {
            Columns.list.Clear();
            rows.Clear();
            foreach (Grid g in grids.ToList())
                g.Refill();
        }

        /// <summary>Orders the rows by the column (numbers by value, other values as text).</summary>
        internal void Sort(string column)
        {
            int c = Col(column);
            decimal d;
            List<object[]> sorted = rows.All(r => r[c] == null || decimal.TryParse(Convert.ToString(r[c]), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
                ? rows.OrderBy(r => r[c] == null ? decimal.MinValue : decimal.Parse(Convert.ToString(r[c]), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)).ToList()
                : rows.OrderBy(r => Convert.ToString(r[c]), StringComparer.Ordinal).ToList();
            rows.Clear();
            rows.AddRange(sorted);
            foreach (Grid g in grids.ToList())
                g.Refill();
        }

        private int Col(object column)
        {
            if (column is int)
                return (int)column;
            int i = Columns.list.FindIndex(c => c.Name == Convert.ToString(column));
            if (i < 0)
                throw new System.Runtime.InteropServices.COMException("Column - not found " + column, -7020);
            return i;
        }

        public object GetValue(object column, int rowIndex)
        {
            object v = rows[rowIndex][Col(column)];
            return v ?? "";
        }

        public void SetValue(object column, int rowIndex, object value)
        {
            int c = Col(column);
            rows[rowIndex][c] = value;
            foreach (Grid g in grids)
                g.CellChanged(Columns.list[c].Name, rowIndex, value);
        }
    }
}
