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
    }
}
