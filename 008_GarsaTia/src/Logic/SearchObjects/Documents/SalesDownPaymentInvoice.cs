/*
 * Configures the generic Document search for sales down payment invoices through table suffix,
 * object type, permission key, menu identifier and translated name. CreateDocument returns a new
 * instance of this type for the base to fill.
 */
using GarsaTia;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.Data.SqlClient;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesDownPaymentInvoice : Document, ISalesDocument
    {
        //---------- overrides ----------

        internal override string Tablename
        {
            get { return "DPI"; }
        }

        protected override Document CreateDocument()
        {
            return new SalesDownPaymentInvoice();
        }
        protected override string PermissionKey
        {
            get { return "506"; }
        }

        public override string ObjType
        {
            get { return "203"; }
        }

        protected override string MenuUID
        {
            get { return "2071"; }
        }

        /// <summary>
        /// Overridden to true here; the credit memo and return classes in this set do not override
        /// it.
        /// </summary>
        public override bool DueDateIsLimit
        {
            get { return true; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 203"); }
        }
    }
}
