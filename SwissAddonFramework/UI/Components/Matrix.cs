using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A matrix of a form (rows of cells under columns). Rows count from 0 here (the client counts from 1).
    /// </summary>
    public class Matrix : Item
    {
        /// <summary>The selected rows of a matrix.</summary>
        public class SelectedMatrixRows
        {
            public enum OrderTypes
            {
                SelectionOrder = SAPbouiCOM.BoOrderType.ot_SelectionOrder,
                RowOrder = SAPbouiCOM.BoOrderType.ot_RowOrder
            }

            private readonly Matrix matrix;

            internal SelectedMatrixRows(Matrix matrix)
            {
                this.matrix = matrix;
            }

            /// <summary>The first selected row (from 0), -1 when none.</summary>
            public int GetNextSelected()
            {
                return GetNextSelected(0, OrderTypes.SelectionOrder);
            }

            public int GetNextSelected(int afterRow)
            {
                return GetNextSelected(afterRow, OrderTypes.SelectionOrder);
            }

            /// <summary>The next selected row (from 0) after the row, -1 when none; pass -1 or 0 to start.</summary>
            public int GetNextSelected(int afterRow, OrderTypes orderType)
            {
                int next = matrix.SapMatrix.GetNextSelectedRow(afterRow < 0 ? 0 : afterRow + (afterRow == 0 ? 0 : 1), (SAPbouiCOM.BoOrderType)orderType);
                return next < 0 ? -1 : next - 1;
            }

            /// <summary>Whether the row (from 0) is selected.</summary>
            public bool IsRowSelected(int row)
            {
                return matrix.SapMatrix.IsRowSelected(row + 1);
            }
        }

        private Matrix(string uniqueID) : base(uniqueID)
        {
        }

        public static Matrix GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new Matrix(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_MATRIX; } }

        internal SAPbouiCOM.Matrix SapMatrix { get { return (SAPbouiCOM.Matrix)item.Specific; } }

        /// <summary>The columns by uid.</summary>
        public MatrixColumns Columns
        {
            get
            {
                MatrixColumns columns = new MatrixColumns();
                for (int i = 0; i < SapMatrix.Columns.Count; i++)
                {
                    SAPbouiCOM.Column c = SapMatrix.Columns.Item(i);
                    columns[c.UniqueID] = new MatrixColumn(this, c);
                }
                return columns;
            }
        }

        /// <summary>The rows (Count).</summary>
        public MatrixRows Rows { get { return new MatrixRows(this); } }

        public SelectedMatrixRows SelectedRows { get { return new SelectedMatrixRows(this); } }

        /// <summary>The value shown in the cell of the column and row (from 0).</summary>
        public string GetValue(string column, int row)
        {
            return MatrixCell.ValueOf(SapMatrix.Columns.Item(column).Cells.Item(row + 1).Specific);
        }

        public void SetValue(string column, int row, string value)
        {
            MatrixCell.SetValueOf(SapMatrix.Columns.Item(column).Cells.Item(row + 1).Specific, value);
        }

        public void AddRow()
        {
            SapMatrix.AddRow(1, -1);
        }

        public void LoadFromDataSource()
        {
            SapMatrix.LoadFromDataSource();
        }

        public void FlushToDataSource()
        {
            SapMatrix.FlushToDataSource();
        }

        public void AutoResizeColumns()
        {
            SapMatrix.AutoResizeColumns();
        }
    }
}
