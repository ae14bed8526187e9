namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// One cell of a grid column.
    /// </summary>
    public class GridCell
    {
        private readonly GridColumn column;
        private readonly int row;

        internal GridCell(GridColumn column, int row)
        {
            this.column = column;
            this.row = row;
        }

        /// <summary>Clicks the cell as the user does; the client raises the click and press events.</summary>
        public void Click()
        {
            column.column.Click(row);
        }
    }
}
