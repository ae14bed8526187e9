using SwissAddonFramework.UI.Components;

namespace SwissAddonFramework.UI.Dialogs
{
    /// <summary>
    /// A choose-from-list about to open (its Query may still be changed); Cancel = true keeps it closed.
    /// </summary>
    public class ChooseFromListShowInstanceEvent
    {
        public ChooseFromListShowInstanceEvent(ChooseFromList chooseFromList, Item targetItem, int targetRow)
        {
            ChooseFromList = chooseFromList;
            TargetItem = targetItem;
            TargetRow = targetRow;
        }

        public ChooseFromList ChooseFromList { get; private set; }
        public Item TargetItem { get; private set; }
        public int TargetRow { get; private set; }
        public bool Cancel { get; set; }
    }
}
