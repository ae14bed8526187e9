/*
 * Configures the generic Document search for sales returns through table suffix, object type,
 * permission key, menu identifier and translated name. The class adds no logic of its own.
 * CreateDocument returns a new SalesReturn so built instances have this type.
 */
using GarsaTia;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System.Data.SqlClient;

namespace GarsaTia.Logic.SearchObjects.Documents
{
    class SalesReturn : Document, ISalesDocument
    {
        //---------- overrides ----------

        internal override string Tablename
        {
            get { return "RDN"; }
        }

        protected override Document CreateDocument()
        {
            return new SalesReturn();
        }
        protected override string PermissionKey
        {
            get { return "56"; }
        }

        public override string ObjType
        {
            get { return "16"; }
        }

        protected override string MenuUID
        {
            get { return "2052"; }
        }

        internal override string ObjectName
        {
            get { return LanguageManager.T(Global.AddOn, "Obj 16"); }
        }
    }
}
