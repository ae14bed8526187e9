namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A check box; Value is its caption, Checked its state (kept in the bound data source when bound).
    /// </summary>
    public class CheckBox : Item
    {
        private bool check;
        private string valOn = "Y";
        private string valOff = "N";

        private CheckBox(string uniqueID) : base(uniqueID)
        {
        }

        /// <summary>A new check box whose UniqueID is set afterwards.</summary>
        public static CheckBox CreateNew()
        {
            return CreateNew(null);
        }

        public static CheckBox CreateNew(string uniqueID)
        {
            return new CheckBox(uniqueID);
        }

        public static CheckBox GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new CheckBox(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            Specific.ValOn = valOn;
            Specific.ValOff = valOff;
            if (check)
                Specific.Checked = true;
        }

        private SAPbouiCOM.CheckBox Specific { get { return (SAPbouiCOM.CheckBox)item.Specific; } }

        protected override string SpecificValue
        {
            get { return Specific.Caption; }
            set { Specific.Caption = value; }
        }

        /// <summary>The value the bound data source gets when checked.</summary>
        public string ValOn
        {
            get { return item != null ? Specific.ValOn : valOn; }
            set { valOn = value; if (item != null) Specific.ValOn = value; }
        }

        public string ValOff
        {
            get { return item != null ? Specific.ValOff : valOff; }
            set { valOff = value; if (item != null) Specific.ValOff = value; }
        }

        public bool Checked
        {
            get { return item != null ? Specific.Checked : check; }
            set { check = value; if (item != null) Specific.Checked = value; }
        }
    }
}
