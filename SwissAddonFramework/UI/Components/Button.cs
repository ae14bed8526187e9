namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A button; Value is its caption.
    /// </summary>
    public class Button : Item
    {
        private Button(string uniqueID) : base(uniqueID)
        {
        }

        public static Button CreateNew(string uniqueID)
        {
            return new Button(uniqueID);
        }

        public static Button GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new Button(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_BUTTON; } }

        protected override string SpecificValue
        {
            get { return ((SAPbouiCOM.Button)item.Specific).Caption; }
            set { ((SAPbouiCOM.Button)item.Specific).Caption = value; }
        }
    }
}
