namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A check box; Value is its caption, Checked its state (kept in the bound data source when bound).
    /// </summary>
    public class CheckBox : Item
    {
        private bool check;

        private CheckBox(string uniqueID) : base(uniqueID)
        {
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
            if (check)
                Specific.Checked = true;
        }

        private SAPbouiCOM.CheckBox Specific { get { return (SAPbouiCOM.CheckBox)item.Specific; } }

        protected override string SpecificValue
        {
            get { return Specific.Caption; }
            set { Specific.Caption = value; }
        }

        public bool Checked
        {
            get { return item != null ? Specific.Checked : check; }
            set { check = value; if (item != null) Specific.Checked = value; }
        }
    }
}
