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

        /// <summary>Binds to the user data source with the uid (or unbinds).</summary>
        public void SetBind(bool dataBound, string alias)
        {
            DataBound = dataBound;
            Alias = alias;
        }

        /// <summary>The DB data source (table) bound to; empty for a user data source.</summary>
        public string TableName { get; set; }

        /// <summary>The binding of a client item's specific object, null when it has none.</summary>
        internal static DataBind Of(object specific)
        {
            SAPbouiCOM.DataBind bind = SapBind(specific);
            if (bind == null)
                return null;
            DataBind d = new DataBind(bind.Alias);
            d.DataBound = bind.DataBound;
            d.TableName = bind.TableName;
            return d;
        }

        private static SAPbouiCOM.DataBind SapBind(object specific)
        {
            if (specific is SAPbouiCOM.CheckBox)
                return ((SAPbouiCOM.CheckBox)specific).DataBind;
            if (specific is SAPbouiCOM.OptionBtn)
                return ((SAPbouiCOM.OptionBtn)specific).DataBind;
            if (specific is SAPbouiCOM.EditText)
                return ((SAPbouiCOM.EditText)specific).DataBind;
            if (specific is SAPbouiCOM.ComboBox)
                return ((SAPbouiCOM.ComboBox)specific).DataBind;
            return null;
        }

        internal void Apply(object specific)
        {
            SAPbouiCOM.DataBind bind = SapBind(specific);
            if (bind != null)
                bind.SetBound(DataBound, TableName ?? "", Alias);
        }
    }
}
