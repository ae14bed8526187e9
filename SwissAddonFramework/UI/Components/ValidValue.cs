namespace SwissAddonFramework.UI.Components
{
    /// <summary>One valid value (value and description), made with CreateNew to add to a ValidValues list.</summary>
    public class ValidValue
    {
        private ValidValue()
        {
        }

        public static ValidValue CreateNew()
        {
            return new ValidValue();
        }

        public string Value { get; set; }

        public string Description { get; set; }
    }
}
