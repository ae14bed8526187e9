using SwissAddonFramework.UI.Components;

namespace SwissAddonFramework.Utils
{
    /// <summary>
    /// Writes a parameter value into a form the way ParameterReader reads it: an item's value, or
    /// the cell of a grid or matrix at a column and row.
    /// </summary>
    public static class ParameterWriter
    {
        public static void WriteFormParameter(Form form, string itemUID, string colUID, int row, string value)
        {
            Item item = form.Items[itemUID];
            if (!item.Visible)
                throw new SwissAddonFramework.UI.ItemNoEditable(itemUID, colUID);
            if (item is Grid)
                ((Grid)item).SetValue(colUID, row, value);
            else if (item is Matrix)
                ((Matrix)item).SetValue(colUID, row, value);
            else
                item.Value = value;
        }
    }
}
