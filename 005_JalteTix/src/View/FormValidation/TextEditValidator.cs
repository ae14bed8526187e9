/*
 * Checks one text field against rules fixed at construction: required, required to be empty, a
 * maximum length, and an optional numeric or decimal format. Validate looks up the field and its
 * label on the given form and reports only the first rule that fails, using the label's caption in
 * the message.
 */
using System;
using SwissAddonFramework.Language;

namespace JalteTix.View.FormValidation
{
    class TextEditValidator : IItemValidator
    {
        public string ItemUID { get; set; }
        public string LabelUID { get; set; }
        public bool Mandatory { get; set; }
        public bool MustBeEmpty { get; set; }
        public int MaxLength { get; set; }
        public enum InputFormatType
        {
            /// <summary>
            /// DontCare skips the format check, and empty values skip it for every format.
            /// </summary>
            DontCare, Numeric, Decimal
        }
        public InputFormatType InputFormat { get; set; }
        public TextEditValidator(string itemUID,
                                    string labelUID,
                                    bool mandatory,
                                    bool mustBeEmpty,
                                    int maxLength,
                                    InputFormatType inputFormat)
        {
            // Rejects the contradictory combination up front, so Validate never has to choose
            // between the two rules.
            if (mandatory)
            {
                if (mustBeEmpty) throw new ArgumentException("Both mandatory and mustBeEmpty cannot be true");
            }
            ItemUID = itemUID;
            LabelUID = labelUID;
            Mandatory = mandatory;
            MustBeEmpty = mustBeEmpty;
            MaxLength = maxLength;
            InputFormat = inputFormat;
        }

        public ValidationResult Validate(SwissAddonFramework.UI.Components.Form form)
        {
            ValidationResult res = new ValidationResult();
            SwissAddonFramework.UI.Components.TextEdit te = SwissAddonFramework.UI.Components.TextEdit.GetFromUID(form, ItemUID);
            SwissAddonFramework.UI.Components.Label l = SwissAddonFramework.UI.Components.Label.GetFromUID(form, LabelUID);
            // Checks run in order: mandatory, must-be-empty, length, then format; the first two
            // return at once.
            string value = te.Value;
            if (String.IsNullOrEmpty(value) && Mandatory)
            {
                res.ErrorMessage = String.Format("{0} {1}", LanguageManager.TranslateKey("EVVILIX", "Please enter a value for"), l.Value);
                return res;
            }
            if (!String.IsNullOrEmpty(value) && MustBeEmpty)
            {
                res.ErrorMessage = String.Format("{0} {1}", l.Value, LanguageManager.TranslateKey("EVVILIX", "must be empty"));
                return res;
            }
            // A length equal to MaxLength passes; with MaxLength 5, "123456" fails here and its
            // format is not checked.
            if (value.Length > MaxLength)
            {
                res.ErrorMessage = String.Format("{0} {1} < {2} {3}", l.Value, LanguageManager.TranslateKey("EVVILIX", "must be"), MaxLength.ToString(), LanguageManager.TranslateKey("EVVILIX", "characters"));
            }
            else if (!String.IsNullOrEmpty(value) && InputFormat == InputFormatType.Numeric)
            {
                int intVal = 0;
                // Int32.TryParse uses the current culture, and values outside the int range, such
                // as "3000000000", also fail.
                if (! Int32.TryParse(value, out intVal))
                {
                    res.ErrorMessage = "Invalid format";
                }
            }
            else if (!String.IsNullOrEmpty(value) && InputFormat == InputFormatType.Decimal)
            {
                decimal decVal = 0.0M;
                // Decimal.TryParse uses the current culture's separators, so whether "1,5" passes
                // depends on the user's culture.
                if (!Decimal.TryParse(value, out decVal))
                {
                    res.ErrorMessage = "Invalid format";
                }
            }
            return res;
        }
    }
}
