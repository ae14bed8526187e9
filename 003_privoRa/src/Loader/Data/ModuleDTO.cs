/*
 * Maps one row of the COR_COR_MODULES user table, describing a module by its GUID, product name,
 * link and version, its activity state and two licence values, all held as text columns. Every
 * property except ModuleGuid declares a default, so only the GUID gets no default from the
 * attributes.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    [Tablename("COR_COR_MODULES")]
    public class ModuleDTO : DTOUserTable
    {
        #region VARIABLES
        protected string moduleguid;
        protected string productname;
        protected string productlink;
        protected string productversion;
        protected string isActive;
        protected string licCount;
        protected string licVal;
        #endregion
        #region PROPERTIES
        [FieldType(FieldTypes.db_Alpha)]
        [Description("Guid of the module")]
        [ToPersist]
        public string ModuleGuid
        {
            get { return moduleguid; }
            set { moduleguid = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string ProductName
        {
            get { return productname; }
            set { productname = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string ProductLink
        {
            get { return productlink; }
            set { productlink = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string ProductVersion
        {
            get { return productversion; }
            set { productversion = value; }
        }


        /// <summary>
        /// The default is the word "Active" rather than a one-letter flag like the "N" in the
        /// licence table, so anything reading this column must compare against that spelling.
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("Active")]
        [ToPersist]
        public string IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The licence count is stored as alpha text rather than a number, so any numeric use needs
        /// parsing, and its default is an empty string rather than zero.
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string LicCount
        {
            get { return licCount; }
            set { licCount = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public string LicVal
        {
            get { return licVal; }
            set { licVal = value; }
        }
        #endregion
    }
}
