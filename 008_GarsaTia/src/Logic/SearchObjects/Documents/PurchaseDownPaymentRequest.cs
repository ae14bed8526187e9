/*
 * Declares the fixed codes the Document base uses for purchase down payment requests: permission
 * key, object type, table name and menu id. It also marks the due date as a limit and gives a
 * translated display name.
 */
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using GarsaTia.Data;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseDownPaymentRequest : Document, IPurchaseDocument
    {
        protected override string PermissionKey
        {
            get { return "507"; }
        }

        public override string ObjType
        {
            get { return "204"; }
        }

        internal override string Tablename
        {
            get
            {
                return "DPO";
            }
        }

        protected override Document CreateDocument()
        {
            return new SalesDownPaymentRequest();
        }

        protected override string MenuUID
        {
            get { return "2330"; }
        }

        public override bool DueDateIsLimit
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Looks up its own translation key instead of "Obj " + ObjType, so its display name is
        /// kept separate from the one for key "Obj 204".
        /// </summary>
        internal override string ObjectName
        {
            get
            {
                return LanguageManager.T(Global.AddOn, "Obj 204REQUEST");
            }
        }
    }
}
