using SwissAddonFramework.UI.Components;

namespace SwissAddonFramework.Utils
{
    /// <summary>
    /// Reads what a form shows as a parameter value: an item's value, or the cell of a grid or
    /// matrix at a column and row.
    /// </summary>
    public static class ParameterReader
    {
        public static string ReadFormParameter(Form form, Item item)
        {
            return item.Value;
        }

        public static string ReadFormParameter(Form form, Item item, string colUID, int row)
        {
            if (item is Grid)
            {
                return ((Grid)item).GetValue(colUID, row);
            }
            if (item is Matrix)
            {
                return ((Matrix)item).GetValue(colUID, row);
            }
            return item.Value;
        }

        public static string ReadFormParameter(string formUID, string itemUID, string colUID, int row)
        {
            Form form = Form.GetFormFromUID(formUID);
            return ReadFormParameter(form, form.Items[itemUID], colUID, row);
        }

        /// <summary>As above; with clientRow the row of a matrix is the client's (from 1).</summary>
        public static string ReadFormParameter(Form form, Item item, string colUID, int row, bool clientRow)
        {
            return ReadFormParameter(form, item, colUID, clientRow && item is Matrix ? row - 1 : row);
        }

        /// <summary>
        /// Replaces the placeholders $[TABLE.FIELD] (the field of the form's DB data source) and
        /// $[$ITEM.COLUMN] (the item's value; the column's cell of a grid or matrix at the row, or at
        /// the first row when row is negative) with what the form shows.
        /// </summary>
        public static string ReplaceStringParameter(string formUID, string text)
        {
            return ReplaceStringParameter(formUID, -1, text);
        }

        public static string ReplaceStringParameter(string formUID, int row, string text)
        {
            Form form = Form.GetFormFromUID(formUID);
            if (form == null || string.IsNullOrEmpty(text))
                return text;
            return System.Text.RegularExpressions.Regex.Replace(text, @"\$\[(\$?)(\w+)\.(\w+)(\.\w+)?\]", delegate(System.Text.RegularExpressions.Match m)
            {
                if (m.Groups[1].Value.Length == 0)
                    return form.SystemDataSources[m.Groups[2].Value].GetValue(m.Groups[3].Value, 0).Trim();
                Item item = form.Items[m.Groups[2].Value];
                return ReadFormParameter(form, item, m.Groups[3].Value, row < 0 ? 0 : row) ?? string.Empty;
            });
        }
    }
}
