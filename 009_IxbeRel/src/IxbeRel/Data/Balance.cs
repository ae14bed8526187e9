/*
 * Defines the "Balance" FIN data source. It holds a single query read under the key "Balance" from
 * the "IxbeRel.Data.Queries.Base.Balance" resource and, unlike the version-aware sources, checks
 * neither database type nor company version.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;

    /// <summary>
    /// class that creates the balance
    /// </summary>
    sealed class Balance : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public Balance()
        {
            // The same key names both the resource entry and the resulting source.
            string key = "Balance";
            var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.Balance", key);

            SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);

           
        }

        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_AccountData", "Accounting Data");
            }
        }

        /// <summary>
        /// Each entry is rebuilt as a new SqlSourceParam with all eight fields before being added,
        /// so later changes to the copies leave SourcesList's entries untouched.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam source in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(source.QueryName, source.QueryString, source.LinkFld, source.QueryName2, source.QueryString2, source.LinkFld2, source.myFormType, source.myFormDesc));
            }
        }

        public string Category
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "Balance"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// The first call computes and caches the parameters; paramsSet stops later calls from
        /// recomputing, including after SetSources.
        /// </summary>
        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!this.paramsSet)
            {
                this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
                this.paramsSet = true;
            }
            return this.validParameters;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so anything a caller adds to it is included in
        /// what AddSource copies next.
        /// </summary>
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
