/*
 * Defines the purchase down payment invoice for the generic Document search. It supplies table
 * name "DPO", object type "204", permission key "507", menu UID "2317" and a localized name. It
 * also sets DueDateIsLimit to true.
 */
using SwissAddonFramework.Language;
using Debug = SwissAddonFramework.Messaging.Debug;
using B1 = SAPbobsCOM;
using System.Data.SqlClient;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class PurchaseDownPaymentInvoice : Document, IPurchaseDocument
    {
        #region Properties
        internal override string Tablename
        {
            get
            {
                return "DPO";
            }
        }

        /// <summary>
        /// Lets the base class create new instances of this document kind.
        /// </summary>
        protected override Document CreateDocument()
        {
            return new PurchaseDownPaymentInvoice();
        }

        protected override string PermissionKey
        {
            get
            {
                return "507";
            }
        }

        public override string ObjType
        {
            get
            {
                return "204";
            }
        }
        
        protected override string MenuUID
        {
            get
            {
                return "2317";
            }
        }

        /// <summary>
        /// Returns true for this document kind; SalesDelivery does not override it.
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
                // Translated on every get, so the name follows the add-on's current language.
                return LanguageManager.T(Global.AddOn, "Obj 204");
            }
        }

        #endregion
    }

}
