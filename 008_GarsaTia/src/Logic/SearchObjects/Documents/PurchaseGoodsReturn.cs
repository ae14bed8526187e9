/*
 * Supplies the Document base class with this purchase document type's fixed values: table name,
 * permission key, object type, menu UID and translated object name. CreateDocument lets the base
 * class make new instances of the same subclass.
 */
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseGoodsReturn : Document, IPurchaseDocument
    {
        internal override string Tablename
        {
            get { return "RPD"; }
        }

        protected override Document CreateDocument()
        {
            return new PurchaseGoodsReturn();
        }

        protected override string PermissionKey
        {
            get { return "65"; }
        }

        public override string ObjType
        {
            get { return "21"; }
        }

        protected override string MenuUID
        {
            get { return "2307"; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 21"); }
        }
    }
}
