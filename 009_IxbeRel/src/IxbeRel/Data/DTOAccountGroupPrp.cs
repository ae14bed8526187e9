/*
 * Maps rows of the user table COR_FIN_ACCTGRPPRP to two persisted string properties: a group code
 * of up to 4 characters and an external code of up to 150.
 */
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    [Tablename("COR_FIN_ACCTGRPPRP")]
    class DTOAccountGroupPrp : DTOUserTable
    {

        
        //U_ClsGroup
        private string clsGroup;
        [Size(4)]
        [ToPersist]
        public string ClsGroup
        {
            get
            {
                return clsGroup;
            }
            set
            {
                clsGroup = value;
            }
        }

        /// <summary>
        /// Same size as the external code of the class table.
        /// </summary>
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
    }
}
