namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A multi-line text field; Value is its text.
    /// </summary>
    public class ExtendedTextEdit : Item
    {
        private ExtendedTextEdit(string uniqueID) : base(uniqueID)
        {
        }

        public static ExtendedTextEdit CreateNew(string uniqueID)
        {
            return new ExtendedTextEdit(uniqueID);
        }

        public static ExtendedTextEdit GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new ExtendedTextEdit(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_EXTEDIT; } }

        protected override string SpecificValue
        {
            get { return ((SAPbouiCOM.EditText)item.Specific).Value; }
            set { ((SAPbouiCOM.EditText)item.Specific).Value = value; }
        }
    }
}
