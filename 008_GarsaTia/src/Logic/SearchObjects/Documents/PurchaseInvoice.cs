/*
 * Supplies the Document base class with this purchase document type's fixed values: table name,
 * permission key, object type, menu UID and translated object name. CreateDocument lets the base
 * class make new instances of the same subclass.
 */
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseInvoice : Document, IPurchaseDocument
    {
        internal override string Tablename
        {
            get { return "PCH"; }
        }

        protected override Document CreateDocument()
        {
            return new PurchaseInvoice();
        }

        protected override string PermissionKey
        {
            get { return "66"; }
        }

        public override string ObjType
        {
            get { return "18"; }
        }

        protected override string MenuUID
        {
            get { return "2308"; }
        }

        /// <summary>
        /// Returns true here, while the other two purchase document types in this document do not
        /// override it.
        /// </summary>
        public override bool DueDateIsLimit
        {
            get { return true; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 18"); }
        }
    }
}
