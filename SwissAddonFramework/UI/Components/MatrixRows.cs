namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The rows of a matrix.
    /// </summary>
    public class MatrixRows
    {
        private readonly Matrix matrix;

        internal MatrixRows(Matrix matrix)
        {
            this.matrix = matrix;
        }

        public int Count { get { return matrix.SapMatrix.RowCount; } }

        /// <summary>The rows shown (no row is filtered out here: all of them).</summary>
        public int VisualCount { get { return matrix.SapMatrix.RowCount; } }

        public void Add()
        {
            matrix.SapMatrix.AddRow(1, -1);
        }

        public void Add(int count)
        {
            matrix.SapMatrix.AddRow(count, -1);
        }

        /// <summary>Deletes the row (counted from 1, as the client counts them).</summary>
        public void Delete(int row)
        {
            matrix.SapMatrix.DeleteRow(row);
        }

        public void Clear()
        {
            matrix.SapMatrix.Clear();
        }
    }
}
