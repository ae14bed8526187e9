using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// Calculation definition: which account class group (ClsGroup) adds to which core mask (CoreMask) in the definition DefId ("Default" from the install).
    /// </summary>
    [Tablename("COR_FIN_ACCTCALCDEF")]
    class DTOAccountCalcDef : DTOUserTable
    {
        private string coreMask;
        [Size(2)]
        [ToPersist]
        public string CoreMask
        {
            get { return coreMask; }
            set { coreMask = value; }
        }

        private string clsGroup;
        [Size(10)]
        [ToPersist]
        public string ClsGroup
        {
            get { return clsGroup; }
            set { clsGroup = value; }
        }

        private string defId;
        [Size(20)]
        [ToPersist]
        public string DefId
        {
            get { return defId; }
            set { defId = value; }
        }
    }
}
