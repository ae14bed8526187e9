/*
 * Registers one outgoing-payment query, "OutPayment", as a data source in the "BAN" filter group.
 * Its text is loaded from the base payment query resources. The source needs the "TALLANIX_D_PAY"
 * permission rather than the account-movement one. The constructor fills the source list once.
 * AddSource copies its entries out, and GetValidParameters computes the parameters on the first
 * call and caches them.
 */
using System;
using System.Collections.Generic;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    /// <summary>Data source DocumentPayment.</summary>
    internal sealed class DocumentPayment : ISqlDataSource
    {
        /// <summary>
        /// Holds the single OutPayment query unless SetSources swaps the list.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Stays empty, because no form type is registered for this source.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        /// <summary>
        /// Set to true after the first parameter computation and never cleared.
        /// </summary>
        public bool paramsSet = false;

        /// <summary>Data source DocumentPayment.</summary>
        public DocumentPayment()
        {
            // LOAD RESSOURCES
            String QueryName = "OutPayment";
            String QueryText = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Payment", QueryName);

            // Only name and SQL text are filled; the other six fields are empty strings.
            SqlSourceParam myParam = new SqlSourceParam(QueryName, QueryText, "", "", "", "", "", "");
            SourcesList.Add(myParam);
        }

        #region IDataSource Members

        public UserPermission UserPermission
        {
            // A different permission from the account-movement sources, so access to this source
            // is granted separately.
            get { return new UserPermission("TALLANIX_D_PAY", "Payment"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam s in this.SourcesList)
            {
                // Every entry is copied into a new SqlSourceParam before it is added to the
                // caller's list.
                sources.Add(new SqlSourceParam(s.QueryName, s.QueryString, s.LinkFld, s.QueryName2, s.QueryString2, s.LinkFld2, s.myFormType, s.myFormDesc));
            }
        }

        public string Category // Filtergruppe der DataSource
        {
            get { return "BAN"; }
        }

        public string DataSourceName
        {
            get { return "DocumentPayment"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Computed only on the first call. Sources set later are not reflected in the
                // returned parameters.
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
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
        #endregion
    }

}
