namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A grid column of edit texts (GridColumn.SpecificGridColumn of a column of type EditText); with
    /// LinkObjectType set its cells get the link arrow that opens the object's form.
    /// </summary>
    public class TextEditGridColumn : GridColumn
    {
        internal TextEditGridColumn(Grid grid, SAPbouiCOM.GridColumn column) : base(grid, column)
        {
        }

        public string LinkObjectType
        {
            get { return column.LinkedObjectType; }
            set { column.LinkedObjectType = value; }
        }
    }
}
