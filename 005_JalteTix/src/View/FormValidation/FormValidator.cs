/*
 * Runs a list of item validators against one form and merges their failures into a single result.
 * Each failing validator adds its message on its own line. Depending on the option flags, its
 * label or option buttons are coloured red, and the combined text goes to the status bar, a
 * message box, or both. All flags start false, so by default the caller only gets the result back.
 * ResetLabels turns every static item back to black, undoing HighlightLabels before a new run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;


namespace JalteTix.View.FormValidation
{
    class FormValidator
    {
        private SwissAddonFramework.UI.Components.Form form;
        public bool ShowErrorsInStatusBar { get; set; }
        public bool ShowErrorsInMessageBox { get; set; }
        public bool HighlightLabels { get; set; }
        public bool SetFocusOnControl { get; set; }

        /// <summary>
        /// Button caption for the message box, translated once when the validator is created.
        /// </summary>
        private readonly string OK = LanguageManager.TranslateKey("EVVILIX", "OK");
        public FormValidator(SwissAddonFramework.UI.Components.Form form)
        {
            this.form = form;
            this.ShowErrorsInStatusBar = false;
            this.ShowErrorsInMessageBox = false;
            this.HighlightLabels = false;
            this.SetFocusOnControl = false;
        }
        /// <summary>
        /// An empty list, or one where every validator passes, yields a successful result with no
        /// message. AppendLine adds a line break per failure, so two failures give two lines, the
        /// last one also ending in a line break.
        /// </summary>
        public ValidationResult Validate(List<IItemValidator> validators)
        {
            ValidationResult formVal = new ValidationResult();
            StringBuilder sb = new StringBuilder();
            ValidationResult itemVal;
            foreach (IItemValidator validator in validators)
            {
                itemVal = validator.Validate(form);
                if (!itemVal.Success)
                {
                    sb.AppendLine(itemVal.ErrorMessage);
                    if (HighlightLabels)
                    {
                        HighlightLabel(validator);
                    }
                }
            }
            // sb is non-empty exactly when at least one validator failed, so this decides the
            // Success of the returned result.
            if (sb.Length>0)
            {
                formVal.ErrorMessage = sb.ToString();
            }
            if (ShowErrorsInStatusBar && sb.Length > 0)
            {
                StatusBar.WriteError(formVal.ErrorMessage);
            }
            if (ShowErrorsInMessageBox && sb.Length > 0)
            {
                MessageBox.Show(formVal.ErrorMessage, OK);
            }

            return formVal;
        }
        public void ResetLabels()
        {
            // Treats every STATIC item as a Label and resets its colour; other item types are left
            // untouched.
            foreach (SwissAddonFramework.UI.Components.Item item in form.Items.Values)
            {
                if (item.Type != SwissAddonFramework.UI.Components.Item.ItemType.STATIC) continue;
                ((Label)item).ForegroundColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Picks what to colour by the validator's concrete type: the label for text and combo
        /// validators, and each option button for option validators, which carry no label. Other
        /// validator types are not highlighted.
        /// </summary>
        private void HighlightLabel(IItemValidator validator)
        {
            if (validator is TextEditValidator)
            {
                HighlightItem(((TextEditValidator)validator).LabelUID);
            }
            else if (validator is ComboBoxValidator)
            {
                HighlightItem(((ComboBoxValidator)validator).LabelUID);
            }
            else if (validator is OptionButtonValidator)
            {
                OptionButtonValidator sval = (OptionButtonValidator)validator;
                foreach (string uid in sval.ItemUIDList)
                {
                    HighlightItem(uid);
                }
            }
        }
        private void HighlightItem(string uid)
        {
            Item.GetFromUID(this.form, uid).ForegroundColor = System.Drawing.Color.Red;
        }
    }
}
