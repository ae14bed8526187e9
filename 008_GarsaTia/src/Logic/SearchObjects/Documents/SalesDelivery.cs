/*
 * Defines sales deliveries for the generic Document search. It supplies table name "DLN", object
 * type "15", permission key "55", menu UID "2051" and a localized name read under the key "Obj
 * 15".
 */
using SwissAddonFramework.Language;
using Debug = SwissAddonFramework.Messaging.Debug;
using B1 = SAPbobsCOM;
using System.Data.SqlClient;
using SwissAddonFramework.Messaging;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesDelivery : Document, ISalesDocument
    {
        #region Properties
        internal override string Tablename
        {
            get
            {
                return "DLN";
            }
        }

        /// <summary>
        /// Lets the base class create new instances of this document kind.
        /// </summary>
        protected override Document CreateDocument()
        {
            return new SalesDelivery();
        }

        protected override string PermissionKey
        {
            get
            {
                return "55";
            }
        }

        public override string ObjType
        {
            get
            {
                return "15";
            }
        }

        protected override string MenuUID
        {
            get
            {
                return "2051";
            }
        }

        internal override string ObjectName
        {
            get
            {
                // Translated on every get, so the name follows the current language.
                return LanguageManager.T(Global.AddOn, "Obj 15");
            }
        }

        #endregion
    }

}
