namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A user data source of a form; items bind to it with DataBind.
    /// </summary>
    public class UserDatasource
    {
        /// <summary>The client's data types of user data sources.</summary>
        public enum DataType
        {
            dt_SHORT_TEXT = SAPbouiCOM.BoDataType.dt_SHORT_TEXT,
            dt_LONG_TEXT = SAPbouiCOM.BoDataType.dt_LONG_TEXT,
            Date = SAPbouiCOM.BoDataType.dt_DATE,
            Number = SAPbouiCOM.BoDataType.dt_LONG_NUMBER,
            dt_SHORT_NUMBER = SAPbouiCOM.BoDataType.dt_SHORT_NUMBER,
            dt_QUANTITY = SAPbouiCOM.BoDataType.dt_QUANTITY,
            dt_PRICE = SAPbouiCOM.BoDataType.dt_PRICE,
            dt_RATE = SAPbouiCOM.BoDataType.dt_RATE,
            dt_MEASURE = SAPbouiCOM.BoDataType.dt_MEASURE,
            dt_SUM = SAPbouiCOM.BoDataType.dt_SUM,
            dt_PERCENT = SAPbouiCOM.BoDataType.dt_PERCENT
        }

        private SAPbouiCOM.UserDataSource source;
        private DataType dataSourceType = DataType.dt_SHORT_TEXT;
        private int length = 254;

        private UserDatasource(string uniqueID)
        {
            UniqueID = uniqueID;
        }

        internal static UserDatasource FromSource(SAPbouiCOM.UserDataSource source)
        {
            UserDatasource u = new UserDatasource(source.UID);
            u.source = source;
            return u;
        }

        /// <summary>Takes effect when the form is loaded.</summary>
        public int Length
        {
            get { return source != null ? source.Length : length; }
            set { length = value; }
        }

        /// <summary>Takes effect when the form is loaded.</summary>
        public DataType DataSourceType
        {
            get { return source != null ? (DataType)source.DataType : dataSourceType; }
            set { dataSourceType = value; }
        }

        /// <summary>The user data source of a loaded form.</summary>
        public static UserDatasource GetFromUID(Form form, string uniqueID)
        {
            return FromSource(form.SAPForm.DataSources.UserDataSources.Item(uniqueID));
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
            source = sapForm.DataSources.UserDataSources.Add(UniqueID, (SAPbouiCOM.BoDataType)dataSourceType, length);
        }
    }
}
