/*
 * Defines the "ChartOfAccount" FIN data source from two queries, "AccountList" and
 * "DistributionRules", read from one resource whose name gets ".hana" on HANA databases. It
 * requires the "TALLANIX_D_ChartOfAct" permission rather than the accounting-data permission that
 * the balance sources use. It shares their copying, lazy-parameter and list-replacement behaviour.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using SwissAddonFramework;


    sealed class ChartOfAccount : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public ChartOfAccount()
        {
            // initialize the account data
            string key = "AccountList";
            // On HANA this becomes "IxbeRel.Data.Queries.Base.ChartOfAccount.hana"; any other
            // DbType reads the name without the suffix.
            string lqueryRessource = "IxbeRel.Data.Queries.Base.ChartOfAccount";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                lqueryRessource += ".hana";

            string ls_Query = Helper.GetRessource(lqueryRessource, key);
            SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);

            // initialize the Chart of account data
            key = "DistributionRules";
            // Reuses lqueryRessource, so both queries always come from the same database variant.
            ls_Query = Helper.GetRessource(lqueryRessource, key);
            source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);


        }

        /// <summary>
        /// Each read of this property creates a new UserPermission object.
        /// </summary>
        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_ChartOfAct", "Chart Of Account");
            }
        }

        /// <summary>
        /// Copies every entry into a new SqlSourceParam before appending it to the caller's list.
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
            get { return "ChartOfAccount"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Builds the parameters from validFormTypes and both entries on the first call, then
        /// returns the cached dictionary.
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

        public List<SqlSourceParam> GetSources()
        {
            return this.SourcesList;
        }

        /// <summary>
        /// The replacement list is not seen by GetValidParameters once its result has been cached.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }

}
