/*
 * Registers the French business partner movements query, "BP_Movements", as a report data source.
 * The constructor loads one query text and stores it as the only source. No form type is added.
 * AddSource hands out copies of the sources, GetSources returns the list itself, and SetSources
 * replaces it. Valid parameters are computed from the empty form-type set and the sources on first
 * request, then cached.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    using IxbeRel;

    /// <summary>Datasource for business partner movements report for French localization.</summary> 
    internal sealed class BPAccountMovementsFR : ISqlDataSource
    {
        /// <summary>
        /// Filled by the constructor with one entry, or replaced entirely by SetSources.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Once true, GetValidParameters skips the lookup and returns the stored dictionary.
        /// </summary>
        public bool paramsSet = false;

        public BPAccountMovementsFR()
        {
            // LOAD RESSOURCES
            String QueryName = "BP_Movements";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.FR.AccountMovements", QueryName);

            // Name and SQL text are set. The link, second-query and form fields are passed as
            // empty strings.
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
                // Rebuilds each entry with identical field values, so the caller gets new objects.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "BPAccountMovementsFR"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Runs once per instance. SetSources must be called before this to change the
                // parameter set.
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
            // Stores the given list by reference, so later changes the caller makes to it also
            // apply here.
            this.SourcesList = src;
        }
    }

}
