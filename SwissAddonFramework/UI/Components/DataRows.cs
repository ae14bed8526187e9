namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The rows of a data table.
    /// </summary>
    public class DataRows
    {
        private readonly DataTable table;

        internal DataRows(DataTable table)
        {
            this.table = table;
        }

        public int Count { get { return table.table.Rows.Count; } }

        public void Add()
        {
            table.table.Rows.Add(1);
        }

        public void Add(int count)
        {
            table.table.Rows.Add(count);
        }

        public void Remove(int row)
        {
            table.table.Rows.Remove(row);
        }

        public void Clear()
        {
            table.table.Rows.Clear();
        }
    }
}
