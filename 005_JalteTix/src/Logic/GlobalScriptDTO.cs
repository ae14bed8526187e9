/*
 * Maps one row of the [@COR_CUSTOM_GSCRIPT] user table, holding script text, code type, usings and
 * a debug value. It also builds a code-keyed dictionary of all rows not marked deleted, loading
 * each one through its code.
 */
using System.Collections.Generic;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;
using SwissAddonFramework;
using System.Data.Common;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic
{
    class GlobalScriptDTO : LogicDTOUserTable<Data.GlobalScriptDTO>
    {
        private string script;
        [Map]
        public string Script
        {
            get { return script; }
            set { script = value; }
        }
        private string codeType;
        [Map]
        public string CodeType
        {
            get { return codeType; }
            set { codeType = value; }
        }
        private string usings;
        [Map]
        public string Usings
        {
            get { return usings; }
            set { usings = value; }
        }
        private string debug;
        [Map]
        public string Debug
        {
            get { return debug; }
            set { debug = value; }
        }

        public GlobalScriptDTO()
        {
        }

        public GlobalScriptDTO(string code)
        {
            this.Code = code;
        }

        /// <summary>
        /// Returns an empty dictionary when no row qualifies; rows with a NULL U_DeletedF are kept
        /// because ISNULL maps them to 'N'. Code is set before Load on each new object, and a code
        /// read twice would make Add throw.
        /// </summary>
        public static Dictionary<string, GlobalScriptDTO> GetDTOs()
        {
            Dictionary<string, GlobalScriptDTO> ret = new Dictionary<string, GlobalScriptDTO>();

            string query = QueryUtils.FormatQuery("SELECT [Code] FROM [@COR_CUSTOM_GSCRIPT] WHERE ISNULL([U_DeletedF], 'N') != 'Y'");

            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
                while (reader.Read())
                {
                    string code = reader["Code"].ToString();
                    GlobalScriptDTO dto = new GlobalScriptDTO();
                    dto.Code = code;
                    dto.Load();
                    ret.Add(code, dto);
                }

            return ret;
        }
    }
}
