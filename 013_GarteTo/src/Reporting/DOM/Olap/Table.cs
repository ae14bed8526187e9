/*
 * Lays out a pivot table as a fixed-size grid of CellInfo cells, with a height for each row and a
 * width for each column. The sizes and the header row and column counts are set once in the
 * constructor. The header counts are only stored and returned here.
 */
namespace GarteTo.Reporting.DOM.Olap
{
    internal class Table
    {
        private int rowCount;
        private int columnCount;
        private int headerRowCount;
        private int headerColumnCount;

        private CellInfo[,] table;

        private double[] heights;
        private double[] widths;

        public Table(int rowCount, 
            int columnCount, 
            int headerRowCount, 
            int headerColumnCount)
        {
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.headerRowCount = headerRowCount;
            this.headerColumnCount = headerColumnCount;

            // All cells start as default CellInfo values with zero spans, so IsValid is false
            // until a cell is assigned.
            this.table = new CellInfo[rowCount, columnCount];
            this.heights = new double[rowCount];
            this.widths = new double[columnCount];            
        }

        public int RowCount
        {
            get { return rowCount; }
        }
 
         public int ColumnCount
        {
            get { return columnCount; }
        }
       
        public int HeaderRowCount
        {
            get { return headerRowCount; }
        }

        public int HeaderColumnCount
        {
            get { return headerColumnCount; }
        }

        /// <summary>
        /// The indexer is row first, then column; indices outside the grid throw
        /// IndexOutOfRangeException.
        /// </summary>
        public CellInfo this[int i, int j]
        {
            get { return table[i, j]; }
            set { table[i, j] = value; }
        }

        public double GetRowHeight(int row)
        {
            return heights[row];
        }

        public void SetRowHeight(int row, double value)
        {
            heights[row] = value;
        }

        public double GetColumnWidth(int col)
        {
            return widths[col];
        }

        public void SetColumnWidth(int col, double value)
        {
            widths[col] = value;
        }

        /// <summary>
        /// Sums widths over a run of columns. For example, with widths 10, 20 and 30, a call with
        /// startColumn 1 and columnCount 2 gives 20+30=50. A count of 0 gives 0, and a run past the
        /// end throws.
        /// </summary>
        public double GetColumnsWidth(int startColumn, int columnCount)
        {
            double ret = 0;
            for (int i = 0; i < columnCount; i++)
                ret += widths[startColumn + i];
            return ret;
        }

        /// <summary>
        /// Works the same way for rows: it adds rowCount heights starting at startRow.
        /// </summary>
        public double GetRowsHeight(int startRow, int rowCount)
        {
            double ret = 0;
            for (int i = 0; i < rowCount; i++)
                ret += heights[startRow + i];
            return ret;
        }
    }
}
