using System.Collections.Generic;

namespace SwissAddonFramework.UI.Dialogs
{
    /// <summary>
    /// The New button of a choose-from-list pressed: the caller makes a new record.
    /// </summary>
    public class ChooseFromListNewButtonEvent
    {
        public ChooseFromListNewButtonEvent(ChooseFromList chooseFromList, List<Dictionary<string, string>> results)
        {
            ChooseFromList = chooseFromList;
            Results = results;
        }

        public ChooseFromList ChooseFromList { get; private set; }
        public List<Dictionary<string, string>> Results { get; private set; }
    }
}
