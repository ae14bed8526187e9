/*
 * Declares four text columns for rule bookkeeping: creator, last modified, last modified by and a
 * permission string. Each is mapped to a persisted user-table field through its attributes on top
 * of DTOUserTable; the class itself names no table.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using SAPbobsCOM;

namespace JalteTix.Data
{
    class ACustomizeDTO : DTOUserTable
    {
        string creator;
        [Description("Creator of this rule"), Size(50), FieldType(FieldTypes.db_Alpha), ToPersist, DefaultValue("")]
        public string Creator { get { return creator; } set { creator = value; } }

        /// <summary>
        /// The modification date is kept as text in a 50-character alpha field, not as a date
        /// column.
        /// </summary>
        string lastModified;
        [Description("Last modified date"), Size(50), FieldType(FieldTypes.db_Alpha), ToPersist, DefaultValue("")]
        public string LastModified { get { return lastModified; } set { lastModified = value; } }

        string lastModifiedBy;
        [Description("Last modified by"), Size(50), FieldType(FieldTypes.db_Alpha), ToPersist, DefaultValue("")]
        public string LastModifiedBy { get { return lastModifiedBy; } set { lastModifiedBy = value; } }

        string permission;
        /// <summary>
        /// The default permission has 15 characters, one fewer than the 16-character field allows.
        /// </summary>
        [Description("Permission"), Size(16), FieldType(FieldTypes.db_Alpha), ToPersist, DefaultValue("111111111111111")]
        public string Permission { get { return permission; } set { permission = value; } }
    }
}
