namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// One cell of a matrix column.
    /// </summary>
    public class MatrixCell
    {
        private readonly SAPbouiCOM.Cell cell;

        internal MatrixCell(SAPbouiCOM.Cell cell)
        {
            this.cell = cell;
        }

        /// <summary>The client's object in the cell (EditText, ComboBox, CheckBox).</summary>
        public object Specific { get { return cell.Specific; } }

        /// <summary>What a cell of the client shows: an edit text's text, a combo box's value, a check box's ValOn/ValOff.</summary>
        internal static string ValueOf(object specific)
        {
            if (specific is SAPbouiCOM.EditText)
                return ((SAPbouiCOM.EditText)specific).Value;
            if (specific is SAPbouiCOM.ComboBox)
                return ((SAPbouiCOM.ComboBox)specific).Value;
            if (specific is SAPbouiCOM.CheckBox)
            {
                SAPbouiCOM.CheckBox c = (SAPbouiCOM.CheckBox)specific;
                return c.Checked ? c.ValOn : c.ValOff;
            }
            return "";
        }

        internal static void SetValueOf(object specific, string value)
        {
            if (specific is SAPbouiCOM.EditText)
                ((SAPbouiCOM.EditText)specific).Value = value;
            else if (specific is SAPbouiCOM.ComboBox)
                ((SAPbouiCOM.ComboBox)specific).Select(value, SAPbouiCOM.BoSearchKey.psk_ByValue);
            else if (specific is SAPbouiCOM.CheckBox)
                ((SAPbouiCOM.CheckBox)specific).Checked = value == ((SAPbouiCOM.CheckBox)specific).ValOn;
        }

        /// <summary>Clicks the cell as the user does; the client raises the click and press events.</summary>
        public void Click()
        {
            cell.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
        }

        public void Click(MatrixColumn.ClickTypes clickType)
        {
            cell.Click((SAPbouiCOM.BoCellClickType)clickType);
        }

        public void Click(MatrixColumn.ClickTypes clickType, MatrixColumn.Modifier modifier)
        {
            cell.Click((SAPbouiCOM.BoCellClickType)clickType, (int)modifier);
        }
    }
}
