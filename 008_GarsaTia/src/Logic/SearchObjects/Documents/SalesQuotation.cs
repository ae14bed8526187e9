/*
 * Supplies the fixed codes the Document base needs for sales quotations: permission key, object
 * type, table name, menu id and a factory for new instances. DueDateIsLimit keeps the base value.
 */
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using GarsaTia.Data;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    internal class SalesQuotation: Document, ISalesDocument
    {
        protected override string PermissionKey
        {
            get { return "53"; }
        }

        public override string ObjType
        {
            get { return "23"; }
        }
        
        internal override string Tablename
        {
            get
            {
                return "QUT";
            }
        }

        protected override Document CreateDocument()
        {
            return new SalesQuotation();
        }

        protected override string MenuUID
        {
            get { return "2049"; }
        }

        internal override string ObjectName
        {
            get
            {
                // With ObjType "23", the key looked up is "Obj 23".
                return LanguageManager.T(Global.AddOn, "Obj " + ObjType);
            }
        }
    }
}
