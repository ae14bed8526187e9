/*
 * Pairs a localization section and key with the target property name, a fallback default text and
 * a composite flag. All values are fixed at construction because every setter is private.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.Localization
{
    internal class PropertyLocalizationBind
    {
        /// <summary>
        /// Assigns the five arguments as given, with no validation. Null strings are stored as is.
        /// </summary>
        public PropertyLocalizationBind(string sectionName, string keyName, string propertyName, string defaultValue, bool isComposite)
        {
            this.SectionName = sectionName;
            this.KeyName = keyName;
            this.PropertyName = propertyName;
            this.DefaultValue = defaultValue;
            this.IsComposite = isComposite;
        }


        public string SectionName { get; private set; }
        public string KeyName { get; private set; }
        public string PropertyName { get; private set; }
        public string DefaultValue { get; private set; }
        public bool IsComposite { get; private set; }
    }
}
