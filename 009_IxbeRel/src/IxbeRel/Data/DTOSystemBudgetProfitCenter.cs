using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.SystemTables;
using SwissAddonFramework.DI.UserTables;

namespace IxbeRel.Data
{
    /// <summary>
    /// The profit center of a budget line: user field U_COR_FIN_PrcCode on the budget (OBGT), a code
    /// of the distribution rules (OOCR). DBIdent is the budget's AbsId.
    /// </summary>
    [Tablename("OBGT")]
    class DTOSystemBudgetProfitCenter : DTOSystemTable
    {
        private string absId;

        public override string DBIdent
        {
            get { return absId; }
            set { absId = value; }
        }

        private string prcCode;
        [Description("Profit center")]
        [FieldType(DTOUserTable.FieldTypes.db_Alpha)]
        [Size(8)]
        [ToPersist]
        public string COR_FIN_PrcCode
        {
            get { return prcCode; }
            set { prcCode = value; }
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
