using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// Reporting class of accounts (from CountryClasses\classes.xml, element cls) with its group, liquidity flag, variance and sort order.
    /// </summary>
    [Tablename("COR_FIN_ACCTCLASS")]
    class DTOAccountClass : DTOUserTable
    {
        private string clsCode;
        [Size(10)]
        [ToPersist]
        public string ClsCode
        {
            get { return clsCode; }
            set { clsCode = value; }
        }

        private string clsDesc;
        [Size(10)]
        [ToPersist]
        public string ClsDesc
        {
            get { return clsDesc; }
            set { clsDesc = value; }
        }

        private string clsId;
        [Size(100)]
        [ToPersist]
        public string ClsId
        {
            get { return clsId; }
            set { clsId = value; }
        }

        private string liq;
        [Size(1)]
        [ToPersist]
        public string Liq
        {
            get { return liq; }
            set { liq = value; }
        }

        private double var;
        [FieldType(FieldTypes.db_Float)]
        [ToPersist]
        public double Var
        {
            get { return var; }
            set { var = value; }
        }

        private string clsGroup;
        [Size(10)]
        [ToPersist]
        public string ClsGroup
        {
            get { return clsGroup; }
            set { clsGroup = value; }
        }

        private int sort;
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int Sort
        {
            get { return sort; }
            set { sort = value; }
        }
    }
}
