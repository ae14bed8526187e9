/*
 * Maps rows of the user table COR_FIN_ACCTCLSPRP to four persisted properties: a class code, an
 * external code, a custom sort number and an intercompany flag. Each property wraps a plain field.
 * The attributes give the stored size and, for the sort number, a numeric type.
 */
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    [Tablename("COR_FIN_ACCTCLSPRP")]
    class DTOAccountClassPrp : DTOUserTable
    {
        private string clsCode;
        /// <summary>
        /// Stored with a length of 3 characters.
        /// </summary>
        [ToPersist]
        [Size(3)]
        public string ClsCode
        {
            get
            {
                return clsCode;
            }
            set
            {
                clsCode = value;
            }
        }

        private string externalCode;
        [ToPersist]
        [Size(150)]
        public string ExternalCode
        {
            get
            {
                return externalCode;
            }
            set
            {
                externalCode = value;
            }
        }

        private int sortCustom;
        /// <summary>
        /// The only numeric field here, stored with size 4.
        /// </summary>
        [FieldType(FieldTypes.db_Numeric)]
        [Size(4)]
        [ToPersist]
        public int SortCustom
        {
            get
            {
                return sortCustom;
            }
            set
            {
                sortCustom = value;
            }
        }

        private string interCompany;
        /// <summary>
        /// Stored as a single character.
        /// </summary>
        [ToPersist]
        [Size(1)]
        public string InterCompany
        {
            get
            {
                return interCompany;
            }
            set
            {
                interCompany = value;
            }
        }
        }
}
