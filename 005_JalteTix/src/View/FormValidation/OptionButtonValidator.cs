/*
 * Checks that at least one button in a group of option buttons on a form is selected. The
 * constructor takes the buttons' UIDs, and FormValidator reuses the same list to colour the
 * buttons on failure.
 */
using System;
using System.Linq;
using System.Text;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;


namespace JalteTix.View.FormValidation
{
    class OptionButtonValidator : IItemValidator
    {
        public string[] ItemUIDList { get; set; }
        public OptionButtonValidator(params string[] itemUIDList)
        {
            ItemUIDList = itemUIDList;
        }

        public ValidationResult Validate(SwissAddonFramework.UI.Components.Form form)
        {
            ValidationResult res = new ValidationResult();
            bool checkedFound = false;
            StringBuilder radiosNames = new StringBuilder();
            OptionButton ob;
            // Walks the buttons in the given order, joining their captions with " / " and stopping
            // at the first selected one. If none is selected, all captions end up in the message,
            // e.g. captions Yes and No give the prompt followed by "Yes / No".
            foreach (string uid in ItemUIDList)
            {
                ob = OptionButton.GetFromUID(form, uid);
                if (radiosNames.Length > 0)
                {
                    radiosNames.Append(" / ");
                }
                radiosNames.Append(ob.Value);
                if (ob.Selected)
                {
                    checkedFound = true;
                    break;
                }
            }
            if (!checkedFound)
            {
                res.ErrorMessage = String.Format("{0} {1}", LanguageManager.TranslateKey("EVVILIX", "Please enter a value for"), radiosNames.ToString());
            }
            return res;
        }
    }

}
