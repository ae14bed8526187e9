/*
 * Supplies the fixed codes the Document base needs for sales invoices: permission key, object
 * type, table name, menu id and a factory for new instances. It also marks the due date as a limit
 * and takes its display name from the translation table.
 */
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using GarsaTia.Data;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesInvoice: Document, ISalesDocument
    {
        protected override string PermissionKey
        {
            get { return "57"; }
        }

        public override string ObjType
        {
            get { return "13"; }
        }
       
        internal override string Tablename
        {
            get
            {
                return "INV";
            }
        }

        protected override Document CreateDocument()
        {
            return new SalesInvoice();
        }

        protected override string MenuUID
        {
            get { return "2053"; }
        }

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
                // With ObjType "13", the key looked up is "Obj 13".
                return LanguageManager.T(Global.AddOn, "Obj " + ObjType);
            }
        }
    }
}
