/*
 * Maps one row of the COR_COR_MODULESUSER user table, pairing a user id with a module GUID and a
 * per-user activity value; each exposed property is a text column declared through framework
 * attributes.
 */
using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    [Tablename("COR_COR_MODULESUSER")]
    public class ModuleUserDTO : DTOUserTable
    {
        #region VARIABLES
        protected String moduleguid;
        protected String userid;
        protected String isActive;
        protected String isLicenceUsed;
        
        #endregion
        #region PROPERTIES
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [ToPersist]
        public String UserId
        {
            get { return userid; }
            set { userid = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("Guid of the module")]
        public String ModuleGuid
        {
            get { return moduleguid; }
            set { moduleguid = value; }
        }

        /// <summary>
        /// New rows default to the text "Default", which differs from the module table's "Active",
        /// so the two columns do not hold the same value for an unset row.
        /// </summary>
        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [DefaultValue("Default")]
        public String IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

         #endregion
    }
}
