/*
 * Maps the user table COR_FIN_ACCTCFLOW to four string properties, each a plain accessor over a
 * private field and marked for persistence with a size, two of them also with a float field type.
 */
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// DTO for user table "COR_FIN_ACCTCFLOW".
    /// </summary>
    [Tablename("COR_FIN_ACCTCFLOW")]
    class DTOACCTCFLOW : DTOUserTable
    {
        private string clsCode;
        /// <summary>
        /// Class Code
        /// </summary>
        [ToPersist]
        [Size(3)]
        public string ClsCode
        {
            get { return clsCode; }
            set { clsCode = value; }
        }

        private string cfGroup;
        /// <summary>
        /// Cash Flow Statement Group
        /// </summary>
        [Size(5)]
        [ToPersist]
        public string CFGroup
        {
            get { return cfGroup; }
            set { cfGroup = value; }
        }

        /// <summary>
        /// CFFactor and Sort keep their values as strings although their attributes declare a float
        /// column of size 4, so any number passes through this class as text.
        /// </summary>
        private string cfFactor;
        /// <summary>
        /// Class factor
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Float)]
        [Size(4)]
        public string CFFactor
        {
            get { return cfFactor; }
            set { cfFactor = value; }
        }

        private string sort;
        /// <summary>
        /// Sort
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Float)]
        [Size(4)]
        public string Sort
        {
            get { return sort; }
            set { sort = value; }
        }
    }
}
