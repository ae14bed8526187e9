namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A one-line text field; Value is its text.
    /// </summary>
    public class TextEdit : Item
    {
        private TextEdit(string uniqueID) : base(uniqueID)
        {
        }

        public static TextEdit CreateNew(string uniqueID)
        {
            return new TextEdit(uniqueID);
        }

        public static TextEdit GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new TextEdit(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_EDIT; } }

        /// <summary>The value of a date field (the client writes dates as yyyyMMdd).</summary>
        public System.DateTime ValueAsDate
        {
            get { return System.DateTime.ParseExact(Value.Trim(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>The value of a number field (the client writes numbers with a point).</summary>
        public decimal ValueAsDecimal
        {
            get { return decimal.Parse(Value.Trim(), System.Globalization.CultureInfo.InvariantCulture); }
        }

        protected override string SpecificValue
        {
            get { return ((SAPbouiCOM.EditText)item.Specific).Value; }
            set { ((SAPbouiCOM.EditText)item.Specific).Value = value; }
        }
    }
}
