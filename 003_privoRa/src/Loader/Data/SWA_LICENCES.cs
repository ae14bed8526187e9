/*
 * Maps the SWA_LICENCES table, which holds licence data in a memo text column alongside a SAP key
 * column; the class is internal, so only this assembly can use it.
 */
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    #region SYSTEM

    [Tablename("SWA_LICENCES")]
    internal class SWA_LICENCES : DTOUserTable
    {
        #region VARIABLES

        protected string data;
        protected string sapKey;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The memo type allows longer text than an alpha column.
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Memo)]
        [Description("licence data")]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [Description("SAP Key")]
        public string SAPKey
        {
            get { return sapKey; }
            set { sapKey = value; }
        }

        #endregion
    }



    #endregion
}
