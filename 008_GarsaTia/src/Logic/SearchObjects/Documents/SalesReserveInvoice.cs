/*
 * Configures the generic Document search for reserve invoices. It names the table "INV", object
 * type "13", permission key "463" and menu "2056", and CreateDocument lets the base create more
 * instances of this type. Implementing ISalesDocument gives it the sales icon.
 */
using System;
using SwissAddonFramework.UI.Components;
using SAPbouiCOM;
using SAPbobsCOM;
using SwissAddonFramework.Messaging;
using GarsaTia.Logic.SearchObjects;
using GarsaTia.Logic.SearchObjects.Documents;
using SwissAddonFramework;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesReserveInvoice : Document, ISalesDocument
    {
        internal override string Tablename
        {
            get { return "INV"; }
        }
        protected override Document CreateDocument()
        {
            return new SalesReserveInvoice();
        }

        protected override string PermissionKey
        {
            get { return "463"; }
        }

        public override string ObjType
        {
            get { return "13"; }
        }

        protected override string MenuUID
        {
            get { return "2056"; }
        }

        /// <summary>
        /// Returning true makes DocumentColorConverter show an open reserve invoice in red once its
        /// due date has passed.
        /// </summary>
        public override Boolean DueDateIsLimit
        {
            get
            {
                return true;
            }
        }
        internal override string ObjectName
        {
            get { return SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Obj 13RESERVE"); }
        }
    }
}
