namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A combo box; Value is the selected value, ValidValues the values to choose from.
    /// </summary>
    public class ComboBox : Item
    {
        /// <summary>How Select/SelectExclusive find the value (the client's search keys).</summary>
        public enum SearchKey
        {
            ByIndex = SAPbouiCOM.BoSearchKey.psk_Index,
            ByValue = SAPbouiCOM.BoSearchKey.psk_ByValue,
            ByDescription = SAPbouiCOM.BoSearchKey.psk_ByDescription
        }

        private readonly ValidValues pending = ValidValues.CreateNew();
        private bool displayDesc;

        private ComboBox(string uniqueID) : base(uniqueID)
        {
        }

        /// <summary>A new combobox whose UniqueID is set afterwards.</summary>
        public static ComboBox CreateNew()
        {
            return CreateNew(null);
        }

        public static ComboBox CreateNew(string uniqueID)
        {
            return new ComboBox(uniqueID);
        }

        public static ComboBox GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new ComboBox(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            pending.CopyTo(Specific.ValidValues);
        }

        private SAPbouiCOM.ComboBox Specific { get { return (SAPbouiCOM.ComboBox)item.Specific; } }

        /// <summary>The selected value; setting it selects the valid value with that value.</summary>
        protected override string SpecificValue
        {
            get { return Specific.Value; }
            set { if (!string.IsNullOrEmpty(value)) Specific.Select(value, SAPbouiCOM.BoSearchKey.psk_ByValue); }
        }

        /// <summary>The values to choose from; setting a list (ValidValues.CreateNew) replaces them.</summary>
        public ValidValues ValidValues
        {
            get { return item != null ? new ValidValues(Specific.ValidValues) : pending; }
            set
            {
                ValidValues target = ValidValues;
                while (target.Count > 0)
                    target.Remove(0);
                foreach (SAPbouiCOM.ValidValue v in value.Values)
                    target.Add(v.Value, v.Description);
            }
        }

        /// <summary>The selected valid value (Value, Description), null when none is selected.</summary>
        public SAPbouiCOM.ValidValue Selected { get { return Specific.Selected; } }

        /// <summary>Whether the box shows the description instead of the value.</summary>
        public bool DisplayDesc
        {
            get { return displayDesc; }
            set { displayDesc = value; }
        }

        /// <summary>Selects by index (an int) or by value.</summary>
        public void Select(object value)
        {
            Specific.Select(value, value is int ? SAPbouiCOM.BoSearchKey.psk_Index : SAPbouiCOM.BoSearchKey.psk_ByValue);
        }

        public void Select(object value, SearchKey searchKey)
        {
            Specific.Select(value, (SAPbouiCOM.BoSearchKey)searchKey);
        }

        /// <summary>Selects the value as Select does; the user's selection events are not raised.</summary>
        public void SelectExclusive(object value)
        {
            Select(value, SearchKey.ByValue);
        }

        public void SelectExclusive(object value, SearchKey searchKey)
        {
            Select(value, searchKey);
        }

        public void SelectExclusive(object value, SAPbouiCOM.BoSearchKey searchKey)
        {
            Specific.Select(value, searchKey);
        }
    }
}
