using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A column of a data table; Cells are its values, row by row.
    /// </summary>
    public class DataColumn
    {
        /// <summary>The client's field types of data table columns.</summary>
        public enum DataColumnTypes
        {
            db_Alpha = SAPbouiCOM.BoFieldsType.ft_AlphaNumeric,
            dct_Integer = SAPbouiCOM.BoFieldsType.ft_Integer,
            Rich_Text = SAPbouiCOM.BoFieldsType.ft_Text,
            dct_Date = SAPbouiCOM.BoFieldsType.ft_Date,
            dct_Rate = SAPbouiCOM.BoFieldsType.ft_Float
        }

        /// <summary>One cell of the column.</summary>
        public class Cell
        {
            private readonly DataColumn column;
            private readonly int row;

            internal Cell(DataColumn column, int row)
            {
                this.column = column;
                this.row = row;
            }

            public string Value
            {
                get { return System.Convert.ToString(column.table.GetValue(column.UniqueID, row)); }
                set { column.table.SetValue(column.UniqueID, row, value); }
            }
        }

        private readonly DataTable table;
        private readonly SAPbouiCOM.DataColumn column;

        internal DataColumn(DataTable table, SAPbouiCOM.DataColumn column)
        {
            this.table = table;
            this.column = column;
        }

        public string UniqueID { get { return column.Name; } }

        public DataColumnTypes Type { get { return (DataColumnTypes)column.Type; } }

        public int MaxLength { get { return column.MaxLength; } }

        public List<Cell> Cells
        {
            get
            {
                List<Cell> cells = new List<Cell>();
                for (int i = 0; i < table.Rows.Count; i++)
                    cells.Add(new Cell(this, i));
                return cells;
            }
        }
    }
}
