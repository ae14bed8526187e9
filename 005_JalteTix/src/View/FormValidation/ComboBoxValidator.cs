/*
 * Checks that a combo box on a form has a value and names the field by a given label's caption in
 * the error message. ItemUID locates the combo box and LabelUID the label; FormValidator also
 * reads LabelUID to highlight that label.
 */
using System;
using SwissAddonFramework.Language;

namespace JalteTix.View.FormValidation
{
    class ComboBoxValidator : IItemValidator
    {
        public string ItemUID { get; set; }
        public string LabelUID { get; set; }
        public ComboBoxValidator(string itemUID,
                                    string labelUID)
        {
            ItemUID = itemUID;
            LabelUID = labelUID;
        }

        /// <summary>
        /// Returns an empty result, meaning success, when the combo has a value; otherwise the
        /// message is the translated prompt followed by the label caption.
        /// </summary>
        public ValidationResult Validate(SwissAddonFramework.UI.Components.Form form)
        {
            ValidationResult res = new ValidationResult();
            SwissAddonFramework.UI.Components.ComboBox cb = SwissAddonFramework.UI.Components.ComboBox.GetFromUID(form, ItemUID);
            SwissAddonFramework.UI.Components.Label l = SwissAddonFramework.UI.Components.Label.GetFromUID(form, LabelUID);
            string value = cb.Value;
            if (String.IsNullOrEmpty(value))
            {
                res.ErrorMessage = String.Format("{0} {1}", LanguageManager.TranslateKey("EVVILIX", "Please enter a value for"), l.Value);
            }
            return res;
        }
    }
}
