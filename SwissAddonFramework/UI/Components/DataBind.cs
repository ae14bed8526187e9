namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The binding of an item to a user data source of its form (by the source's uid).
    /// </summary>
    public class DataBind
    {
        private DataBind(string alias)
        {
            Alias = alias;
        }

        public static DataBind CreateNew(string alias)
        {
            return new DataBind(alias);
        }

        public string Alias { get; set; }

        public bool DataBound { get; set; }

        internal void Apply(object specific)
        {
            SAPbouiCOM.DataBind bind = null;
            if (specific is SAPbouiCOM.CheckBox)
                bind = ((SAPbouiCOM.CheckBox)specific).DataBind;
            else if (specific is SAPbouiCOM.OptionBtn)
                bind = ((SAPbouiCOM.OptionBtn)specific).DataBind;
            else if (specific is SAPbouiCOM.EditText)
                bind = ((SAPbouiCOM.EditText)specific).DataBind;
            else if (specific is SAPbouiCOM.ComboBox)
                bind = ((SAPbouiCOM.ComboBox)specific).DataBind;
            if (bind != null)
                bind.SetBound(DataBound, "", Alias);
        }
    }
}
