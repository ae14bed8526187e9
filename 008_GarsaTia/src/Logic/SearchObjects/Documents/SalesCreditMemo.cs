/*
 * Configures the generic Document search for sales credit memos. It supplies the table suffix,
 * object type, permission key, menu identifier and translated object name. The class adds no logic
 * beyond these values. CreateDocument returns a new SalesCreditMemo, so the Document base can
 * build instances of this exact type.
 */
using GarsaTia;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.Data.SqlClient;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesCreditMemo : Document, ISalesDocument
    {
        //---------- overrides ----------

        internal override string Tablename
        {
            get { return "RIN"; }
        }

        protected override Document CreateDocument()
        {
            return new SalesCreditMemo();
        }
        protected override string PermissionKey
        {
            get { return "60"; }
        }

        public override string ObjType
        {
            get { return "14"; }
        }

        protected override string MenuUID
        {
            get { return "2055"; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 14"); }
        }

    }
}
