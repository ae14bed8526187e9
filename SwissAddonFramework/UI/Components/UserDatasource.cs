namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A user data source of a form; items bind to it with DataBind.
    /// </summary>
    public class UserDatasource
    {
        private SAPbouiCOM.UserDataSource source;

        private UserDatasource(string uniqueID)
        {
            UniqueID = uniqueID;
        }

        public static UserDatasource CreateNew(string uniqueID)
        {
            return new UserDatasource(uniqueID);
        }

        public string UniqueID { get; private set; }

        public string Value
        {
            get { return source != null ? source.ValueEx : ""; }
            set { if (source != null) source.ValueEx = value; }
        }

        internal void Attach(SAPbouiCOM.Form sapForm)
        {
            source = sapForm.DataSources.UserDataSources.Add(UniqueID, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 254);
        }
    }
}
