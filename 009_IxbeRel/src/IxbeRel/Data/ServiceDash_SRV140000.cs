/*
 * Builds six SQL sources for the SRV140000 dashboard: a text query, the shared company-name query
 * and four dashboard queries, all loaded from the "IxbeRel.Data.Queries.Dashboards" resource
 * folder with no link fields. It returns no UserPermission object and is filed under category SRV.
 * AddSource copies entries into a caller's list, GetSources and SetSources expose the list itself,
 * and GetValidParameters caches the map computed on its first call.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    sealed internal class ServiceDash_SRV140000 : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;
        public ServiceDash_SRV140000()
        {
            // As in the other dashboards, key ends up holding the query text, not a resource key,
            // and that text is stored as the QueryString.
            string queryname = "SRV140000_TEXT";
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            // The same GEN_CompanyName resource is registered by FinanceDash_FIN60001. There is no
            // local-currency query here.
            queryname = "GEN_CompanyName";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            // Entries keep their registration order: text, company name, Queue, ByResource,
            // Closed, Incoming.
            queryname = "SRV140000_Queue";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "SRV140000_ByResource";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "SRV140000_Closed";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "SRV140000_Incoming";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
            
           
        }

        public UserPermission UserPermission
        {
            // Returns null rather than a UserPermission, so any caller reading this property
            // receives no permission key or description.
            get { return null; }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        /// <summary>
        /// SRV is the only category of this kind in these sources. The others use FIN or BAN.
        /// </summary>
        public string Category { get { return "SRV"; } }

        public string DataSourceName { get { return "ServiceDash_SRV140000"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // With six sources, one call to Helper.GetValidParams covers them all, and later calls
            // return the same map.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Callers get the list object held here, the one SetSources can replace.
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            SourcesList = src;
        }
    }
}
