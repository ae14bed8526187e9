/*
 * Supplies one SQL source, JournalEntry, whose text is loaded from the
 * "IxbeRel.Data.Queries.Base.JournalEntry" resource folder, with no link fields and no database-
 * or version-dependent key. Callers either receive copies through AddSource or use the list itself
 * through GetSources and SetSources. GetValidParameters derives its map from validFormTypes and
 * SourcesList on the first call and caches it.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    sealed internal class JournalEntry : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;

        public JournalEntry()
        {
            string queryname = "JournalEntry";
            // The same string is both the resource key and the source name. There is no HANA
            // subfolder here, so every database type reads the same query text.
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Base.JournalEntry", queryname);
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
        }

        public UserPermission UserPermission
        {
            // Access is governed by the Chart Of Account permission rather than a journal-specific
            // key.
            get { return new UserPermission("TALLANIX_D_ChartOfAct", "Chart Of Account"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "JournalEntry"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // After the first call the stored map is returned unchanged, even if SetSources has
            // since replaced the list.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // The caller's list becomes this instance's list, so later changes the caller makes to
            // it show up here too.
            SourcesList = src;
        }
    }
}
