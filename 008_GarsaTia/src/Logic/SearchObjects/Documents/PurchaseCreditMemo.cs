/*
 * Plugs a concrete document type into the Document base class: each override returns a fixed value
 * for base logic to read, and CreateDocument lets the base build new instances of this same type.
 */
using System.Windows.Controls;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseCreditMemo : Document, IPurchaseDocument
    {
        internal override string Tablename
        {
            get { return "RPC"; }
        }
        #region Overrides
        protected override Document CreateDocument()
        {
            return new PurchaseCreditMemo();
        }
        protected override string PermissionKey
        {
            get { return "67"; }
        }
        public override string ObjType
        {
            get { return "19"; }
        }
        protected override string MenuUID
        {
            get { return "2309"; }
        }
        internal override string ObjectName
        {
            get
            {
                // The display name is not a literal; it is looked up by translation key through
                // the add-on's language manager.
                return SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Obj 19");
            }
        }
        #endregion
    }
}
