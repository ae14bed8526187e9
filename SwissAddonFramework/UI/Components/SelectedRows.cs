namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The selected rows of a grid.
    /// </summary>
    public class SelectedRows
    {
        private readonly SAPbouiCOM.SelectedRows rows;

        internal SelectedRows(SAPbouiCOM.SelectedRows rows)
        {
            this.rows = rows;
        }

        public int Count { get { return rows.Count; } }

        public void Add(int row)
        {
            rows.Add(row);
        }

        /// <summary>Selects count rows from the row on.</summary>
        public void Add(int row, int count)
        {
            for (int i = row; i < row + count; i++)
                rows.Add(i);
        }

        /// <summary>The grid row of the index-th selected row, in the order given.</summary>
        public int RowIndex(int index, Grid.SelectedGridRows.OrderTypes order)
        {
            return rows.Item(index, (SAPbouiCOM.BoOrderType)order);
        }

        public void Remove(int row)
        {
            rows.Remove(row);
        }

        /// <summary>The grid row of the index-th selected row, in row order.</summary>
        public int RowIndex(int index)
        {
            return rows.Item(index, SAPbouiCOM.BoOrderType.ot_RowOrder);
        }
    }
}
