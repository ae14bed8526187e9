/*
 * Supplies the fixed codes the Document base needs for sales orders: permission key, object type,
 * table name, menu id and a factory for new instances. DueDateIsLimit is not overridden, so the
 * base value applies.
 */
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.Windows.Controls;
using SwissAddonFramework.Language;
using GarsaTia.Data;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesOrder: Document, ISalesDocument
    {
        protected override string PermissionKey
        {
            get { return "54"; }
        }

        public override string ObjType
        {
            get { return "17"; }
        }
      
       
        internal override string Tablename
        {
            get
            {
                return "RDR";
            }
        }

        protected override Document CreateDocument()
        {
            return new SalesOrder();
        }

        protected override string MenuUID
        {
            get { return "2050"; }
        }

        internal override string ObjectName
        {
            get
            {
                // With ObjType "17", the key looked up is "Obj 17".
                return LanguageManager.T(Global.AddOn, "Obj " + ObjType);
            }
        }
    }

}
