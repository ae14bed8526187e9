using System;

namespace SwissAddonFramework.UI
{
    /// <summary>
    /// A value was to be written into an item (or a column of it) that the user cannot edit because
    /// it is not shown.
    /// </summary>
    public class ItemNoEditable : Exception
    {
        public ItemNoEditable(string itemUID, string columnUID) : base("Item " + itemUID + " can not be edited")
        {
            ItemUID = itemUID;
            ColumnUID = columnUID ?? "";
        }

        public string ItemUID { get; private set; }

        public string ColumnUID { get; private set; }
    }
}
