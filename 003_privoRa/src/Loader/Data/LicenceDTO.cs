/*
 * Maps one row of the COR_COR_LICENCE user table, linking a user id to a module GUID and recording
 * in a one-character flag whether that licence is used; the framework attributes on each property
 * declare its column type, default and size.
 */
using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    [Tablename("COR_COR_LICENCE")]
    public class LicenceDTO : DTOUserTable
    {
        #region VARIABLES

        protected String moduleguid;
        protected String userid;
        protected String isLicenceUsed;
        #endregion

        #region PROPERTIES

        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        public String UserId
        {
            get { return userid; }
            set { userid = value; }
        }

       
        [FieldType(FieldTypes.db_Alpha)]
        [Description("Guid of the module")]
        [ToPersist]
        public String ModuleGuid
        {
            get { return moduleguid; }
            set { moduleguid = value; }
        }

        /// <summary>
        /// Size(1) limits the flag to a single character, and new rows start as "N".
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [DefaultValue("N")]
        [Size(1)]
        public String IsLUsed
        {
            get { return isLicenceUsed; }
            set { isLicenceUsed = value; }
        }
    
        #endregion
    }


}
