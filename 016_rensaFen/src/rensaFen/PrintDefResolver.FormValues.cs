using System;
using SAPbouiCOM;

namespace rensaFen
{
    public partial class PrintdefResolver
    {
        /// <summary>
        /// The value of a form item as a parameter: an edit text's value (dates as yyyyMMdd, the
        /// client's value format), a combo box's selected value, a check box as Y/N, an option
        /// button's selection; an empty string for any other item.
        /// </summary>
        string GetFormValue(Item item, string colId, int row, Form form)
        {
            return GetSpecificValue(item.Specific);
        }

        /// <summary>
        /// The value of the cell in column colId and the given (1-based) row of a matrix.
        /// </summary>
        string GetFormValue(Matrix mx, string colId, int row, Form form)
        {
            return GetSpecificValue(mx.Columns.Item(colId).Cells.Item(row).Specific);
        }

        static string GetSpecificValue(object specific)
        {
            if (specific is EditText)
                return ((EditText)specific).Value.Trim();
            if (specific is ComboBox)
                return ((ComboBox)specific).Selected == null ? "" : ((ComboBox)specific).Selected.Value.Trim();
            if (specific is CheckBox)
                return ((CheckBox)specific).Checked ? "Y" : "N";
            if (specific is OptionBtn)
                return ((OptionBtn)specific).Selected ? "Y" : "N";
            if (specific is StaticText)
                return ((StaticText)specific).Caption.Trim();
            return "";
        }
    }
}
