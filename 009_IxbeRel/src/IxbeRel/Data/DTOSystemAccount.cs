using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.SystemTables;
using SwissAddonFramework.DI.UserTables;

namespace IxbeRel.Data
{
    /// <summary>
    /// The reporting class of an account: user field U_COR_FIN_Cls on the chart of accounts (OACT),
    /// a code of @COR_FIN_ACCTCLASS. DBIdent is the account code.
    /// </summary>
    [Tablename("OACT")]
    class DTOSystemAccount : DTOSystemTable
    {
        private string acctCode;

        public override string DBIdent
        {
            get { return acctCode; }
            set { acctCode = value; }
        }

        private string cls;
        [Description("Accounting class")]
        [FieldType(DTOUserTable.FieldTypes.db_Alpha)]
        [Size(10)]
        [ToPersist]
        public string COR_FIN_Cls
        {
            get { return cls; }
            set { cls = value; }
        }

        public override void Load()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Save()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
