/*
 * Registers one SQL query, "MovementsAnalytics", as a report data source. The query text comes
 * from the French account-movement query resources. The constructor fills SourcesList once.
 * AddSource gives a caller copies of those entries, while GetSources and SetSources read or
 * replace the list itself. GetValidParameters works out the parameters from the form types and
 * sources on its first call and caches the result.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    using IxbeRel;

    /// <summary>Datasource for movements analytics report for French localization.</summary> 
    internal sealed class AccountMovementsAnalyticsFR : ISqlDataSource
    {
        /// <summary>
        /// Holds the one query built by the constructor until SetSources swaps in another list.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Stays empty, because the constructor adds no form type, so the parameter lookup only
        /// sees the sources.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Set to true after the first GetValidParameters call and never reset.
        /// </summary>
        public bool paramsSet = false;

        public AccountMovementsAnalyticsFR()
        {
            // LOAD RESSOURCES
            String QueryName = "MovementsAnalytics";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.FR.AccountMovements", QueryName);

            // Only the name and SQL text are filled. The six empty strings go to the link field,
            // second query and form fields, in the order AddSource copies them.
            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
         }

        public UserPermission UserPermission // Anzeigenrecht für die DataSource
        {
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in SourcesList)
            {
                // Each entry is rebuilt field by field, so the caller gets new objects and later
                // changes to them leave SourcesList alone.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "AccountMovementsAnalyticsFR"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Computed once. A later SetSources does not change what is returned, so sources
                // must be set before the first call.
                validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }

}
