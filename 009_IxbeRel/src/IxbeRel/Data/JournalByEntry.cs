/*
 * Registers the journal-by-entry query as a data source in the "FIN" filter group. The query text
 * is read from the base JournalByEntry resources. Access uses the same permission as the
 * account-movement sources. The constructor builds the only source entry. AddSource copies entries
 * to the caller, GetSources and SetSources share or replace the stored list, and
 * GetValidParameters computes and caches its parameter set on the first call.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    /// <summary>Data source JournalByEntry.</summary>
    internal sealed class JournalByEntry : ISqlDataSource
    {
        /// <summary>
        /// One entry after construction. SetSources can replace the whole list.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// No form types are added, so the parameter lookup receives an empty dictionary.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Marks that validParameters holds the computed result.
        /// </summary>
        public bool paramsSet = false;

        /// <summary>Data source JournalByEntry.</summary>
        public JournalByEntry()
        {
            // LOAD RESSOURCES
            String QueryName = "JournalByEntry";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.JournalByEntry", QueryName);

            // The query name and text fill the first two fields. The six empty strings leave the
            // link and form fields unset.
            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
        }

        #region IDataSource Members

        public UserPermission UserPermission
        {
            // Shares this permission with the account-movement sources, so granting it also opens
            // this journal source.
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in this.SourcesList)
            {
                // Creates a new object per entry with the same field values, so the caller does
                // not hold SourcesList's instances.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "JournalByEntry"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // The lookup happens once. A later SetSources does not trigger it again.
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the stored list itself, so edits by the caller change this instance's
            // sources.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
        #endregion
    }

}
