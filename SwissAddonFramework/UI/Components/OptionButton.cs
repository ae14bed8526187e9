namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// An option button; Value is its caption. Buttons grouped with GroupWith are selected one at a time.
    /// </summary>
    public class OptionButton : Item
    {
        private bool selected;

        private OptionButton(string uniqueID) : base(uniqueID)
        {
        }

        public static OptionButton CreateNew(string uniqueID)
        {
            return new OptionButton(uniqueID);
        }

        public static OptionButton GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new OptionButton(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            if (selected)
                Specific.Selected = true;
        }

        private SAPbouiCOM.OptionBtn Specific { get { return (SAPbouiCOM.OptionBtn)item.Specific; } }

        protected override string SpecificValue
        {
            get { return Specific.Caption; }
            set { Specific.Caption = value; }
        }

        public bool Selected
        {
            get { return item != null ? Specific.Selected : selected; }
            set { selected = value; if (item != null) Specific.Selected = value; }
        }

        /// <summary>The value the bound data source gets when this button is selected.</summary>
        public string ValOn
        {
            get { return Specific.ValOn; }
            set { Specific.ValOn = value; }
        }

        public void GroupWith(string uniqueID)
        {
            Specific.GroupWith(uniqueID);
        }
    }
}
