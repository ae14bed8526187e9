/*
 * Supplies the Document base class with this purchase document type's fixed values: table name,
 * permission key, object type, menu UID and translated object name. CreateDocument lets the base
 * class make new instances of the same subclass.
 */
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseGoodsReceiptPO : Document, IPurchaseDocument
    {
        internal override string Tablename
        {
            get { return "PDN"; }
        }

        protected override Document CreateDocument()
        {
            return new PurchaseGoodsReceiptPO();
        }

        protected override string PermissionKey
        {
            get { return "64"; }
        }

        public override string ObjType
        {
            get { return "20"; }
        }

        protected override string MenuUID
        {
            get { return "2306"; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 20"); }
        }

    }
}
