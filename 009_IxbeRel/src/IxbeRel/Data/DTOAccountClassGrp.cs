using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// Group of reporting classes (from CountryClasses\classes.xml, element group).
    /// </summary>
    [Tablename("COR_FIN_ACCTCLSGRP")]
    class DTOAccountClassGrp : DTOUserTable
    {
        private string clsGroup;
        [Size(10)]
        [ToPersist]
        public string ClsGroup
        {
            get { return clsGroup; }
            set { clsGroup = value; }
        }

        private string groupDesc;
        [Size(10)]
        [ToPersist]
        public string GroupDesc
        {
            get { return groupDesc; }
            set { groupDesc = value; }
        }

        private string groupId;
        [Size(100)]
        [ToPersist]
        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }
    }
}
