/*
 * Holds global script records in the table COR_CUSTOM_GSCRIPT, where CodeType "0" is the row
 * picked by GetCSInstance and "1" the row picked by GetVBInstance. Both lookups scan every DTO the
 * DAO returns and fall back to a fresh unsaved instance when no row matches. DebugMode presents
 * the one-character Debug column as a bool.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data
{
    [Description("customize global script")]
    [Tablename("COR_CUSTOM_GSCRIPT")]
    class GlobalScriptDTO : DTOUserTable
    {
        private string script;
        private string codeType;
        private string usings;
        private string debug;


        public GlobalScriptDTO() { }

        public GlobalScriptDTO(string code)
        {
            this.Code = code;
        }


        public static GlobalScriptDTO GetCSInstance()
        {
            // This instance exists only to reach the inherited DAO; each returned item is cast to
            // GlobalScriptDTO, so an item of another type would throw InvalidCastException.
            GlobalScriptDTO dumbo = new GlobalScriptDTO();
            List<IDTO> list = dumbo.DAO.GetByWhereClause("");
            GlobalScriptDTO result = null;
            // The loop does not stop at the first match, so with two rows of CodeType "0" the
            // later one in the list is returned.
            foreach (var item in list)
            {
                if (((GlobalScriptDTO)item).CodeType == "0")
                {
                    result = (GlobalScriptDTO)item;
                }
            }
            if (result != null)
            {
                return result;
            }
            // The fallback is not saved here; Usings stays null, and DebugMode false writes "N"
            // into Debug.
            return new GlobalScriptDTO() { CodeType = "0", Script = "", DebugMode = false };
        }

        public static GlobalScriptDTO GetVBInstance()
        {
            GlobalScriptDTO dumbo = new GlobalScriptDTO();
            List<IDTO> list = dumbo.DAO.GetByWhereClause("");
            GlobalScriptDTO result = null;
            foreach (var item in list)
            {
                if (((GlobalScriptDTO)item).CodeType == "1")
                {
                    result = (GlobalScriptDTO)item;
                }
            }
            if (result != null)
            {
                return result;
            }
            return new GlobalScriptDTO() { CodeType = "1", Script = "", DebugMode = false };
        }

        [Description("Script")]
        [FieldType(FieldTypes.db_Memo)]
        [ToPersist()]
        [DefaultValue("")]
        public string Script { get { return script; } set { script = value; } }



        [Description("Code Type")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("0")]
        public string CodeType { get { return codeType; } set { codeType = value; } }


        [Description("Usings")]
        [FieldType(FieldTypes.db_Memo)]
        [ToPersist()]
        [DefaultValue("")]
        public string Usings { get { return usings; } set { usings = value; } }



        [Description("Debug")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Debug { get { return debug; } set { debug = value; } }

        public bool DebugMode
        {
            get
            {
                // Only an exact "Y" gives true; "y", "N", null or any other value gives false.
                return this.Debug == "Y" ? true : false;
            }
            set
            {
                this.Debug = value == true ? "Y" : "N";
            }
        }
    }
}
