/*
 * Plugs another concrete document type into the Document base class with fixed values. It shares
 * its permission key with the credit memo, but its table, object type and menu identifier differ.
 */
using System.Windows.Controls;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseReserveInvoice : Document, IPurchaseDocument
    {
        internal override string Tablename
        {
            get { return "PCH"; }
        }

        #region Overrides
        /// <summary>
        /// Returns a new instance of this class, so base-class code that needs a new document gets
        /// this concrete type.
        /// </summary>
        protected override Document CreateDocument()
        {
            return new PurchaseReserveInvoice();
        }
        protected override string PermissionKey
        {
            get { return "67"; }
        }
        public override string ObjType
        {
            get { return "18"; }
        }
        protected override string MenuUID
        {
            get { return "2314"; }
        }
        /// <summary>
        /// Overridden to return true here. The credit memo does not override it and keeps the base
        /// behaviour.
        /// </summary>
        public override bool DueDateIsLimit
        {
            get
            {
                return true;
            }
        }
        internal override string ObjectName
        {
            get
            {
                // The translation key has a suffix after the object type number, so this name is
                // looked up apart from a plain object-type key.
                return SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Obj 18RESERVE");
            }
        }
        #endregion
    }
}
