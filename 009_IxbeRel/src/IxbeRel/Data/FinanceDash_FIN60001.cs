/*
 * Builds a fixed list of eleven SQL sources for the FIN60001 dashboard, each loaded by name from
 * the "IxbeRel.Data.Queries.Dashboards" resource folder with no link fields, form type or
 * description. The list starts with a text query, then two general queries for company name and
 * local currency, then four figures registered as plain/Prev pairs. As with the other data
 * sources, AddSource copies the entries into a caller's list, and GetSources and SetSources expose
 * the list itself. GetValidParameters computes its map from validFormTypes and SourcesList on
 * first use and then reuses it.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    sealed internal class FinanceDash_FIN60001 : ISqlDataSource
    {
        /// <summary>
        /// Each entry is appended in the order the constructor registers it, and AddSource
        /// preserves that order when copying.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        /// <summary>
        /// Guards GetValidParameters so Helper.GetValidParams runs only once per instance.
        /// </summary>
        public bool paramsSet = false;
        public FinanceDash_FIN60001 ()
        {
            
            // Despite its name, key holds the query text returned by Helper.GetRessource, and that
            // text is what goes into the SqlSourceParam.
            string queryname = "FIN60001_TEXT";
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
            
            // GEN_CompanyName is loaded from the same folder as the dashboard-specific queries and
            // is also registered by the SRV140000 dashboard source.
            queryname = "GEN_CompanyName";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "GEN_LocalCurrency";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            // Each figure is registered twice, once as itself and once with a Prev prefix, for
            // gross profit, turnover, profit/loss and total cost.
            queryname = "FIN60001_Grossprofit";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "FIN60001_PrevGrossprofit";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
            
            queryname = "FIN60001_Turnover";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "FIN60001_PrevTurnover";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
            
            queryname = "FIN60001_Profitloss";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "FIN60001_PrevProfitloss";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

            queryname = "FIN60001_TotalCost";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);

             // The last entry completes the TotalCost pair, giving eleven sources in all: one text
             // query, two general queries and eight figure queries.
             queryname = "FIN60001_PrevTotalCost";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards",queryname);
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
        }

        public UserPermission UserPermission
        {
            // Unlike the TALLANIX_D_ keys of the base sources, this key carries the dashboard code
            // FIN60001.
            get { return new UserPermission("TALRERA_FIN_FIN60001", "Profit/Loss Dashboard - XC (FIN60001)"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            // Each item is rebuilt as a new SqlSourceParam with the same eight values, so the
            // caller's list gets separate instances rather than the ones held here.
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "FinanceDash_FIN60001"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // The first call fixes the result. Entries added later through SetSources or to
            // validFormTypes are not reflected unless paramsSet is reset.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // This replaces the list reference outright. Later AddSource and GetSources calls use
            // the new list, but already cached parameters are kept.
            SourcesList = src;
        }
    }
}
