/*
 * Registers the business partner movements control query, "BP_Movements_Control", as a French
 * report data source. It loads its text from the same French account-movement resources as the
 * other movement sources. The source has no form types. GetValidParameters therefore derives
 * parameters from the sources alone and caches them after the first call. AddSource copies entries
 * into a caller's list, while GetSources and SetSources work on the stored list directly.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    using IxbeRel;

    /// <summary>Datasource for business partner movements control report for French localization.</summary> 
    internal sealed class BPAccountMovementsControlFR : ISqlDataSource
    {
        /// <summary>
        /// Starts with the single control query. SetSources replaces this list by reference.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Guards the one-time computation in GetValidParameters.
        /// </summary>
        public bool paramsSet = false;

        public BPAccountMovementsControlFR()
        {
            // LOAD RESSOURCES
            String QueryName = "BP_Movements_Control";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.FR.AccountMovements", QueryName);

            // Only the query name and SQL text are given. The remaining six fields stay empty
            // strings.
            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
         }

        public UserPermission UserPermission // Anzeigenrecht für die DataSource
        {
            // Uses the same permission identifier as the other account-movement sources, so one
            // grant covers all of them.
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in SourcesList)
            {
                // Copies every field into a new object, so the caller's list stays independent of
                // SourcesList.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "BPAccountMovementsControlFR"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // The result is stored and reused. Sources set after this call do not change the
                // parameters returned.
                validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // The stored list is returned as it is, not a copy.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }

}
