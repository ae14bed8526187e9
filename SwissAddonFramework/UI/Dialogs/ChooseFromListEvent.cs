using System.Collections.Generic;
using SwissAddonFramework.UI.Components;

namespace SwissAddonFramework.UI.Dialogs
{
    /// <summary>
    /// The user's choice in a choose-from-list: the picked rows (column -> value) and the primary field's
    /// value of the first. Cancel = true keeps the value out of the target item.
    /// </summary>
    public class ChooseFromListEvent
    {
        public ChooseFromListEvent(ChooseFromList chooseFromList, List<Dictionary<string, string>> results, string primaryFieldValue, Item targetItem, int targetRow)
        {
            ChooseFromList = chooseFromList;
            Results = results;
            PrimaryFieldValue = primaryFieldValue;
            TargetItem = targetItem;
            TargetRow = targetRow;
        }

        public ChooseFromList ChooseFromList { get; private set; }
        public List<Dictionary<string, string>> Results { get; private set; }
        public string PrimaryFieldValue { get; private set; }
        public Item TargetItem { get; private set; }
        public int TargetRow { get; private set; }
        public bool Cancel { get; set; }
    }
}
