/*
 * Provides the sales revenue dashboard with ten SQL queries, all loaded from the dashboards query
 * resources. The constructor reads each query in turn and appends it to SourcesList, so the list
 * order follows the load order. Two of the queries are general company queries; the other eight
 * are dashboard-specific. The source has its own permission and the "SAR" filter group. AddSource
 * copies all ten entries to a caller's list, and GetValidParameters works out the parameters from
 * the empty form-type set and the ten sources once, then caches them.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TALLANIX;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;


namespace IxbeRel.Data
{
    using IxbeRel;
    using SemanticLayer = TALLANIX.SemanticLayer;
    using System;

    /// <summary>Data source SalesDash_SAR130003.</summary> 
    internal sealed class SalesDash_SAR130003 : ISqlDataSource
    {
        /// <summary>
        /// Holds the ten dashboard queries in load order, or whatever list SetSources last
        /// supplied.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Never filled here, so parameter lookup rests on the sources alone.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Set after the first GetValidParameters call so the lookup over all ten sources runs only
        /// once.
        /// </summary>
        public bool paramsSet = false;

        /// <summary>
        /// Each query is loaded with the same three steps: set the name, fetch the text, and add a
        /// new SqlSourceParam. An added query needs all three steps and lands at the position it is
        /// added.
        /// </summary>
        public SalesDash_SAR130003()
        {
            // LOAD RESSOURCES
            String QueryName = "SAR130003_TEXT";
            // Every query in this constructor uses this same resource path. Only the query name
            // differs.
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);

            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            // Reassigning QueryName, QueryText and myParam does not alter the entry already added,
            // because each SqlSourceParam is a separate object.
            QueryName = "GEN_CompanyName";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            // A new SqlSourceParam is created rather than the previous one being changed. Changing
            // the earlier one would overwrite the entry already in the list.
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            // The two GEN_ queries are the only ones without the SAR130003 prefix.
            QueryName = "GEN_LocalCurrency";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            // From here on, five of the dashboard queries follow one another: countries,
            // customers, label, item groups and sales employees.
            QueryName = "SAR130003_Countries";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            QueryName = "SAR130003_Customers";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            QueryName = "SAR130003_Label";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
            
            QueryName = "SAR130003_ItemGroups";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            QueryName = "SAR130003_SalesEmp";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            // The open-documents query and then the key-figures query close the list, which ends
            // with ten entries in total.
            QueryName = "SAR130003_OpenDocs";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            QueryName = "SAR130003_KeyFigures";
            QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Dashboards", QueryName);
            myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
         }


        #region IDataSource Members

        public UserPermission UserPermission
        {
            // Uses its own permission identifier, separate from the FIN data sources, so access to
            // this dashboard is granted on its own.
            get { return new UserPermission("TALRERA_SAR_SAR130003", "Sales Revenue Dashboard - XC (SAR130003)"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in SourcesList)
            {
                // Copies all ten entries, in list order, into new objects appended to the caller's
                // list.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "SAR"; } // Sales Analysis Report
        }

        public string DataSourceName
        {
            get { return "SalesDash_SAR130003"; }
        }


        /// <summary>
        /// Erlaubte Formulartypen für diese Query
        /// </summary>
        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        /// <summary>
        /// Erlaubte Parameter für diese Query
        /// </summary>
        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // The stored result covers the sources present at the first call. Later SetSources
                // calls leave it unchanged.
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the live list, so adding or removing entries through it changes what
            // AddSource later copies.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // Replaces the ten queries by reference. GetValidParameters keeps any result it has
            // already cached.
            this.SourcesList = src;
        }
        #endregion
    }
}
