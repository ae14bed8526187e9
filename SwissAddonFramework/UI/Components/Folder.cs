namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A tab of a form; Value is its caption. Tabs of one group (GroupWith) are selected one at a time;
    /// the form's click handler of a tab usually switches the form's PaneLevel.
    /// </summary>
    public class Folder : Item
    {
        private string groupWith;
        private string valOn;

        private Folder(string uniqueID) : base(uniqueID)
        {
        }

        public static Folder CreateNew(string uniqueID)
        {
            return new Folder(uniqueID);
        }

        public static Folder GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new Folder(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_FOLDER; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            if (valOn != null)
                Specific.ValOn = valOn;
            if (groupWith != null)
                Specific.GroupWith(groupWith);
        }

        private SAPbouiCOM.Folder Specific { get { return (SAPbouiCOM.Folder)item.Specific; } }

        protected override string SpecificValue
        {
            get { return Specific.Caption; }
            set { Specific.Caption = value; }
        }

        public string ValOn
        {
            get { return item != null ? Specific.ValOn : valOn; }
            set { valOn = value; if (item != null) Specific.ValOn = value; }
        }

        public bool Selected { get { return Specific.Selected; } }

        /// <summary>Puts this tab into the group of the other tab.</summary>
        public void GroupWith(string uniqueID)
        {
            groupWith = uniqueID;
            if (item != null)
                Specific.GroupWith(uniqueID);
        }

        /// <summary>Selects the tab as the user's click does.</summary>
        public void Select()
        {
            Specific.Select();
        }
    }
}
