using System;
using System.Collections.Generic;
using System.Globalization;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A grid over a data table of its form. ExecuteQuery fills it with the result of a query (T-SQL,
    /// converted when the company database is HANA); its columns are those of the result.
    /// </summary>
    public class Grid : Item
    {
        /// <summary>The selected rows of a grid.</summary>
        public class SelectedGridRows
        {
            public enum OrderTypes
            {
                SelectionOrder = SAPbouiCOM.BoOrderType.ot_SelectionOrder,
                RowOrder = SAPbouiCOM.BoOrderType.ot_RowOrder
            }
        }

        public enum SelectionModes
        {
            RowOnly = SAPbouiCOM.BoMatrixSelect.ms_Single,
            Rows = SAPbouiCOM.BoMatrixSelect.ms_Auto,
            Disabled = SAPbouiCOM.BoMatrixSelect.ms_None
        }

        private SelectionModes selectionMode = SelectionModes.RowOnly;

        private Grid(string uniqueID) : base(uniqueID)
        {
        }

        /// <summary>A new grid whose UniqueID is set afterwards.</summary>
        public static Grid CreateNew()
        {
            return CreateNew(null);
        }

        public static Grid CreateNew(string uniqueID)
        {
            return new Grid(uniqueID);
        }

        public static Grid GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new Grid(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_GRID; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            SapGrid.SelectionMode = (SAPbouiCOM.BoMatrixSelect)selectionMode;
        }

        internal SAPbouiCOM.Grid SapGrid { get { return (SAPbouiCOM.Grid)item.Specific; } }

        public SelectionModes SelectionMode
        {
            get { return item != null ? (SelectionModes)SapGrid.SelectionMode : selectionMode; }
            set { selectionMode = value; if (item != null) SapGrid.SelectionMode = (SAPbouiCOM.BoMatrixSelect)value; }
        }

        public void ExecuteQuery(string query)
        {
            if (Global.DbType == Global.DATABASE.HANA)
                query = Utils.Hana.ConvertSqlQuery2HanaQuery(query);
            SAPbouiCOM.Grid grid = SapGrid;
            if (grid.DataTable != null)
            {
                grid.DataTable.ExecuteQuery(query);
                return;
            }
            SAPbouiCOM.DataTable dataTable = form.SAPForm.DataSources.DataTables.Add("DT_" + UniqueID);
            dataTable.ExecuteQuery(query);
            grid.DataTable = dataTable;
        }

        /// <summary>The columns by uid (the column names of the query).</summary>
        public Dictionary<string, GridColumn> Columns
        {
            get
            {
                Dictionary<string, GridColumn> columns = new Dictionary<string, GridColumn>();
                for (int i = 0; i < SapGrid.Columns.Count; i++)
                {
                    SAPbouiCOM.GridColumn c = SapGrid.Columns.Item(i);
                    columns[c.UniqueID] = new GridColumn(this, c);
                }
                columns["RowsHeader"] = new GridColumn(this, SapGrid.Columns.Item("RowsHeader"));
                return columns;
            }
        }

        public SAPbouiCOM.GridRows Rows { get { return SapGrid.Rows; } }

        /// <summary>The data table the grid shows (made when the grid has none yet).</summary>
        public DataTable DataTable
        {
            get
            {
                if (SapGrid.DataTable == null)
                    SapGrid.DataTable = form.SAPForm.DataSources.DataTables.Add("DT_" + UniqueID);
                return new DataTable(SapGrid.DataTable);
            }
            set { SapGrid.DataTable = value.table; }
        }

        public SelectedRows SelectedRows { get { return new SelectedRows(SapGrid.Rows.SelectedRows); } }

        public string GetValue(string column, int row)
        {
            return Convert.ToString(SapGrid.DataTable.GetValue(column, row));
        }

        public void SetValue(string column, int row, string value)
        {
            SapGrid.DataTable.SetValue(column, row, value);
        }

        /// <summary>Whether combo box columns show descriptions instead of values.</summary>
        public bool DisplayDesc { get; set; }

        /// <summary>The width of the row headers (0 hides them).</summary>
        public int RowHeadersWidth { get; set; }

        /// <summary>Shows the grid's data table as it is now (the form is updated).</summary>
        public void Refresh()
        {
            if (form != null)
                form.Update();
        }

        public DateTime GetValueAsDate(string column, int row)
        {
            object v = SapGrid.DataTable.GetValue(column, row);
            return v is DateTime ? (DateTime)v : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }

        public decimal GetValueAsDecimal(string column, int row)
        {
            object v = SapGrid.DataTable.GetValue(column, row);
            return v is string ? decimal.Parse((string)v, CultureInfo.InvariantCulture) : Convert.ToDecimal(v, CultureInfo.InvariantCulture);
        }

        /// <summary>The data table row shown in the grid row (the grid is not grouped here: the same row).</summary>
        public int GetDataTableRowIndex(int row)
        {
            return row;
        }

        /// <summary>The number of leading columns the rows are grouped by (collapsible); takes effect on the client's grid.</summary>
        public int CollapseLevel
        {
            get { return SapGrid.CollapseLevel; }
            set { SapGrid.CollapseLevel = value; }
        }

        /// <summary>The client's grid object itself.</summary>
        public T GetSapObject<T>()
        {
            return (T)item.Specific;
        }

        public void AutoResizeColumns()
        {
            SapGrid.AutoResizeColumns();
        }
    }
}
