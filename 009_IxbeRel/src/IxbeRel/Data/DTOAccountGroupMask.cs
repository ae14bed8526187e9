/*
 * Maps the user table COR_FIN_ACCTGRPMSK to three string properties, GroupMask, Typ and CoreMask,
 * each declared with size 2 and persisted, each a plain accessor over a private field in its own
 * region.
 */
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// DTO for user table "COR_FIN_ACCTGRPMSK".
    /// </summary>
    [Tablename("COR_FIN_ACCTGRPMSK")]
    class DTOAccountGroupMask : DTOUserTable
    {
        #region Code

        /// <summary>
        /// Like the other two, this setter stores any value as given, with no check against the
        /// declared size of 2.
        /// </summary>
        private string groupMask;
        /// <summary>
        /// Group Mask
        /// </summary>
        [Size(2)]
        [ToPersist]
        public string GroupMask
        {
            get { return groupMask; }
            set { groupMask = value; }
        }

        #endregion

        #region Typ

        private string typ;
        /// <summary>
        /// Typ
        /// </summary>
        [Size(2)]
        [ToPersist]
        public string Typ
        {
            get { return typ; }
            set { typ = value; }
        }

        #endregion

        #region CoreMask

        private string coreMask;
        /// <summary>
        /// Core Mask
        /// </summary>
        [Size(2)]
        [ToPersist]
        public string CoreMask
        {
            get { return coreMask; }
            set { coreMask = value; }
        }

        #endregion
    }
}
