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
    }
}
