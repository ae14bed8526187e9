using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// Core mask of the balance (B) and profit and loss (P) calculation, with its text id.
    /// </summary>
    [Tablename("COR_FIN_ACCTCORMSK")]
    class DTOAccountCoreMask : DTOUserTable
    {
        private string coreMask;
        [Size(2)]
        [ToPersist]
        public string CoreMask
        {
            get { return coreMask; }
            set { coreMask = value; }
        }

        private string coreDesc;
        [Size(10)]
        [ToPersist]
        public string CoreDesc
        {
            get { return coreDesc; }
            set { coreDesc = value; }
        }

        private string coreId;
        [Size(100)]
        [ToPersist]
        public string CoreId
        {
            get { return coreId; }
            set { coreId = value; }
        }

        private string typ;
        [Size(1)]
        [ToPersist]
        public string Typ
        {
            get { return typ; }
            set { typ = value; }
        }
    }
}
