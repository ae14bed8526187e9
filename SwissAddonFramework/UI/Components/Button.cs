namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A button; Value is its caption.
    /// </summary>
    public class Button : Item
    {
        public enum ButtonTypes
        {
            CAPTION = SAPbouiCOM.BoButtonTypes.bt_Caption,
            /// <summary>A button that shows only its picture (Image).</summary>
            TRANSPARENT_BUTTON = SAPbouiCOM.BoButtonTypes.bt_Image
        }

        private ButtonTypes buttonType;
        private string image = "";

        private Button(string uniqueID) : base(uniqueID)
        {
        }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            Specific.Type = (SAPbouiCOM.BoButtonTypes)buttonType;
            if (image != "")
                Specific.Image = image;
        }

        private SAPbouiCOM.Button Specific { get { return (SAPbouiCOM.Button)item.Specific; } }

        public ButtonTypes ButtonType
        {
            get { return item != null ? (ButtonTypes)Specific.Type : buttonType; }
            set { buttonType = value; if (item != null) Specific.Type = (SAPbouiCOM.BoButtonTypes)value; }
        }

        /// <summary>The picture file of the button.</summary>
        public string Image
        {
            get { return item != null ? Specific.Image : image; }
            set { image = value ?? ""; if (item != null) Specific.Image = image; }
        }

        /// <summary>A new button whose UniqueID is set afterwards.</summary>
        public static Button CreateNew()
        {
            return CreateNew(null);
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
