/*
 * Registers the French account movements query, "Movements", as a report data source with one
 * allowed form type, "804". The constructor loads the query text, wraps it in a SqlSourceParam and
 * records the form type. Callers either copy the sources into their own list through AddSource or
 * use the live list through GetSources. GetValidParameters builds the parameter set from both
 * collections the first time it is called and returns that cached set afterwards.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    using IxbeRel;

    /// <summary>Datasource for movements report for French localization.</summary> 
    internal sealed class AccountMovementsFR : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Holds one entry keyed "804", so the parameter lookup gets a non-empty form-type set
        /// here.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Set to true once validParameters has been computed; no member sets it back.
        /// </summary>
        public bool paramsSet = false;

        public AccountMovementsFR()
        {
            // LOAD RESSOURCES
            String QueryName = "Movements";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.FR.AccountMovements", QueryName);

            // The six empty strings leave the link field, second query and form fields unset. The
            // form type is kept in validFormTypes instead.
            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);

            // The same code is used as the dictionary key and as the constructor argument, so the
            // two must be changed together.
            LDFormType myFormType = new LDFormType("804");
            validFormTypes.Add("804", myFormType);
        }

        public UserPermission UserPermission // Anzeigenrecht für die DataSource
        {
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in SourcesList)
            {
                // Builds a new SqlSourceParam for each entry, so the two lists do not share
                // instances.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "AccountMovementsFR"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Runs only on the first call. Because of that, SetSources or changes to
                // validFormTypes must happen before the first call to affect the result.
                validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the list itself rather than a copy, so changes made by the caller show up in
            // this instance.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }

}
