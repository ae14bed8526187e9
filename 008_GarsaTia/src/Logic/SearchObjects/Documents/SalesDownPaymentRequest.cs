/*
 * Describes one searchable sales document kind by supplying the fixed values that Document and
 * SearchObject require: a table name, permission key, object type, menu UID, due-date flag and a
 * translated display name, plus a factory for new instances.
 */
using System;
using GarsaTia.Logic.SearchObjects.Documents;
using SwissAddonFramework.Language;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesDownPaymentRequest : Document, ISalesDocument
    {
        #region implemented abstract members of SearchObject

        internal override string Tablename
        {
            get { return "DPI"; }
        }

        /// <summary>
        /// Each call returns a separate new instance of this exact class.
        /// </summary>
        protected override Document CreateDocument()
        {
            return new SalesDownPaymentRequest();
        }

        #endregion

        #region implemented abstract members of Document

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
            get
            {
                return "2079";
            }
        }

        public override bool DueDateIsLimit
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region implemented abstract members of SearchObject

        /// <summary>
        /// The name is looked up through LanguageManager.T with a fixed key on every read rather
        /// than stored.
        /// </summary>
        internal override String ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 203REQUEST"); }
        }

        #endregion
    }
}
