/*
 * Provides a single SQL source, LiqPlan, loaded from the "IxbeRel.Data.Queries.Base.V25.Cashflow"
 * resource folder with no link fields. It follows the same ISqlDataSource shape as the other
 * sources: AddSource copies entries out, GetSources and SetSources share the list, and
 * GetValidParameters caches its result after the first call.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    // ReSharper disable once UnusedMember.Global  
    // ReSharper disable once ClassNeverInstantiated.Global  
    sealed internal class LiqPlan : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;
        public LiqPlan()
        {

            string queryname = "LiqPlan";
            // The folder is fixed, with no HANA suffix or version check, unlike the
            // journal-by-account sources in the same V25 tree.
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", queryname);

            // The six empty strings leave the link fields, secondary query, form type and
            // description unset.
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
        }

        public UserPermission UserPermission
        {
            // The permission key is LiqPlan-specific, and its label names the FIN60000 dashboard
            // code.
            get { return new UserPermission("TALLANIX_D_LiqPlan", "Liquidity Plan (FIN60000)"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "LiqPlan"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // Helper.GetValidParams runs only while paramsSet is false. Clearing paramsSet is the
            // only way to rebuild the map.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the live list, not a copy, so callers that modify it change what AddSource
            // later copies.
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            SourcesList = src;
        }
    }
}
