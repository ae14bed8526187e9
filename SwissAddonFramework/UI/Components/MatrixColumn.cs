using System.Collections.Generic;
using System.Drawing;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A column of a matrix. Value is its title; handlers added to it run for events in this column only.
    /// </summary>
    public class MatrixColumn : ModeComponent
    {
        /// <summary>The client's item types of matrix columns.</summary>
        public enum MatrixItemType
        {
            EditText = SAPbouiCOM.BoFormItemTypes.it_EDIT,
            EditTextCustomizable = SAPbouiCOM.BoFormItemTypes.it_EXTEDIT,
            LINKED_BUTTON = SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON,
            COMBO_BOX = SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX,
            CheckBox = SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX
        }

        public enum ClickTypes
        {
            Regular = SAPbouiCOM.BoCellClickType.ct_Regular,
            Linked = SAPbouiCOM.BoCellClickType.ct_Linked,
            Expand = SAPbouiCOM.BoCellClickType.ct_Collapsed,
            Double = SAPbouiCOM.BoCellClickType.ct_Double
        }

        public enum Modifier
        {
            None = 0
        }

        private readonly Matrix matrix;
        internal readonly SAPbouiCOM.Column column;

        internal MatrixColumn(Matrix matrix, SAPbouiCOM.Column column)
        {
            this.matrix = matrix;
            this.column = column;
        }

        public static MatrixColumn GetFromUID(Matrix matrix, string uniqueID)
        {
            return new MatrixColumn(matrix, matrix.SapMatrix.Columns.Item(uniqueID));
        }

        public string UniqueID { get { return column.UniqueID; } }

        public MatrixItemType Type
        {
            get { return (MatrixItemType)column.Type; }
            set { column.Type = (SAPbouiCOM.BoFormItemTypes)value; }
        }

        public bool Visible
        {
            get { return column.Visible; }
            set { column.Visible = value; }
        }

        public bool Editable
        {
            get { return column.Editable; }
            set { column.Editable = value; }
        }

        public ValidValues ValidValues { get { return new ValidValues(column.ValidValues); } }

        /// <summary>The binding of the column's cells; hand it on with DataBind.Apply.</summary>
        public SAPbouiCOM.DataBind DataBind { get { return column.DataBind; } }

        /// <summary>One cell per matrix row (from 0).</summary>
        public List<MatrixCell> Cells
        {
            get
            {
                List<MatrixCell> cells = new List<MatrixCell>();
                for (int i = 0; i < column.Cells.Count; i++)
                    cells.Add(new MatrixCell(column.Cells.Item(i + 1)));
                return cells;
            }
        }

        protected override string HandlerFormUID { get { return matrix.form.UniqueID; } }

        protected override string HandlerItemUID { get { return matrix.UniqueID; } }

        protected override string HandlerColUID { get { return column.UniqueID; } }

        protected override Item HandlerSource { get { return matrix; } }
    }
}
