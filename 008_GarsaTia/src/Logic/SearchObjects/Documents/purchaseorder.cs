using System.Linq;
using System.Data.SqlClient;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    /// <summary>
    /// purchase order
    /// </summary>
    internal class PurchaseOrder : Document, IPurchaseDocument
    {
        /// <summary>
        /// tablename
        /// </summary>
        internal override string Tablename
        {
            // These overrides are the purchase order's identifiers: table name, permission key,
            // object type and the menu entry that opens the form.
            get { return "POR"; }
        }

        /// <summary>
        /// get a new object instance of this document
        /// </summary>
        /// <returns></returns>
        protected override Document CreateDocument()
        {
            return new PurchaseOrder();
        }

        /// <summary>
        /// permission key in GarsaTia
        /// </summary>
        protected override string PermissionKey
        {
            get { return "63"; }
        }

        /// <summary>
        /// objtype
        /// </summary>
        public override string ObjType
        {
            get { return "22"; }
        }

        /// <summary>
        /// menuuid to open the purchase order
        /// </summary>
        protected override string MenuUID
        {
            get { return "2305"; }
        }

        /// <summary>
        /// get the object name from B1
        /// </summary>
        internal override string ObjectName
            {
                // The translation key carries the same object type as ObjType, "22".
                get { return SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Obj 22"); }
            }
        }
    }
