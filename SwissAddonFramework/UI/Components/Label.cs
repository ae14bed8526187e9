namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A static text; Value is its caption.
    /// </summary>
    public class Label : Item
    {
        private Label(string uniqueID) : base(uniqueID)
        {
        }

        /// <summary>A new label whose UniqueID is set afterwards.</summary>
        public static Label CreateNew()
        {
            return CreateNew(null);
        }

        public static Label CreateNew(string uniqueID)
        {
            return new Label(uniqueID);
        }

        public static Label GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new Label(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_STATIC; } }

        protected override string SpecificValue
        {
            get { return ((SAPbouiCOM.StaticText)item.Specific).Caption; }
            set { ((SAPbouiCOM.StaticText)item.Specific).Caption = value; }
        }
    }
}
