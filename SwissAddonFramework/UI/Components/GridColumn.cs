using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A column of a grid. Value is its title; handlers added to it run for presses in this column only.
    /// </summary>
    public class GridColumn : ModeComponent
    {
        public enum Types
        {
            EditText = SAPbouiCOM.BoGridColumnType.gct_EditText,
            ComboBox = SAPbouiCOM.BoGridColumnType.gct_ComboBox,
            CheckBox = SAPbouiCOM.BoGridColumnType.gct_CheckBox,
            PICTURE = SAPbouiCOM.BoGridColumnType.gct_Picture
        }

        public enum FontStyles
        {
            Bold = SAPbouiCOM.BoTextStyle.ts_BOLD
        }

        public enum ClickTypes
        {
            Regular = SAPbouiCOM.BoCellClickType.ct_Regular,
            /// <summary>A click on the title that sorts the rows by the column.</summary>
            AutoSort = SAPbouiCOM.BoCellClickType.ct_Regular
        }

        public enum Modifier
        {
            None = 0
        }

        private readonly Grid grid;
        internal readonly SAPbouiCOM.GridColumn column;

        internal GridColumn(Grid grid, SAPbouiCOM.GridColumn column)
        {
            this.grid = grid;
            this.column = column;
        }

        public string UniqueID { get { return column.UniqueID; } }

        /// <summary>The column as the component of its type (ComboBoxGridColumn, TextEditGridColumn), else itself.</summary>
        public GridColumn SpecificGridColumn
        {
            get
            {
                if (column.Type == SAPbouiCOM.BoGridColumnType.gct_ComboBox)
                    return new ComboBoxGridColumn(grid, column);
                if (column.Type == SAPbouiCOM.BoGridColumnType.gct_EditText)
                    return new TextEditGridColumn(grid, column);
                return this;
            }
        }

        public Types Type
        {
            get { return (Types)column.Type; }
            set { column.Type = (SAPbouiCOM.BoGridColumnType)value; }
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

        public int Width
        {
            get { return column.Width; }
            set { column.Width = value; }
        }

        public System.Drawing.Color BackgroundColor
        {
            get { return System.Drawing.ColorTranslator.FromOle(column.BackColor); }
            set { column.BackColor = System.Drawing.ColorTranslator.ToOle(value); }
        }

        public bool RightJustified
        {
            get { return column.RightJustified; }
            set { column.RightJustified = value; }
        }

        public FontStyles FontStyle
        {
            get { return (FontStyles)column.TextStyle; }
            set { column.TextStyle = (int)value; }
        }

        public bool AffectsFormMode
        {
            get { return column.AffectsFormMode; }
            set { column.AffectsFormMode = value; }
        }

        /// <summary>The column title.</summary>
        public string Value
        {
            get { return column.TitleObject.Caption; }
            set { column.TitleObject.Caption = value; }
        }

        /// <summary>Clicks the column's title as the user does (a sortable column then sorts the rows).</summary>
        public void ClickOnTitle(ClickTypes clickType, Modifier modifier)
        {
            column.TitleObject.Click((SAPbouiCOM.BoCellClickType)clickType, (int)modifier);
        }

        /// <summary>One cell per grid row.</summary>
        public List<GridCell> Cells
        {
            get
            {
                List<GridCell> cells = new List<GridCell>();
                for (int i = 0; i < grid.Rows.Count; i++)
                    cells.Add(new GridCell(this, i));
                return cells;
            }
        }

        protected override string HandlerFormUID { get { return grid.form.UniqueID; } }

        protected override string HandlerItemUID { get { return grid.UniqueID; } }

        protected override string HandlerColUID { get { return column.UniqueID; } }
    }
}
