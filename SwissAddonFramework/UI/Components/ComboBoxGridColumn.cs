namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A grid column of combo boxes (GridColumn.SpecificGridColumn of a column of type ComboBox).
    /// </summary>
    public class ComboBoxGridColumn : GridColumn
    {
        public enum DisplayTypes
        {
            Value = SAPbouiCOM.BoComboDisplayType.cdt_Value,
            Description = SAPbouiCOM.BoComboDisplayType.cdt_Description
        }

        internal ComboBoxGridColumn(Grid grid, SAPbouiCOM.GridColumn column) : base(grid, column)
        {
        }

        public ValidValues ValidValues { get { return new ValidValues(column.ValidValues); } }

        public DisplayTypes DisplayType
        {
            get { return (DisplayTypes)column.DisplayType; }
            set { column.DisplayType = (SAPbouiCOM.BoComboDisplayType)value; }
        }
    }
}
