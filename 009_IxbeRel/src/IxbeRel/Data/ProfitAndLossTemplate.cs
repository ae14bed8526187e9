/*
 * Defines the "ProfitAndLossTemplate" FIN data source. It reads the "ProfitAndLossTemplate" key
 * from the same "IxbeRel.Data.Queries.Base.ProfitAndLoss" resource that the "ProfitAndLoss" source
 * uses, and loads that one query without any database or version check.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;

    /// <summary>
    /// class that creates the profit and loss
    /// </summary>
    sealed class ProfitAndLossTemplate : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public ProfitAndLossTemplate()
        {
            string key = "ProfitAndLossTemplate";
            var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.ProfitAndLoss", key);

            // The entry is named after the key it was read with, "ProfitAndLossTemplate".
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
        /// Appends a new copy of every entry, so the caller's list and SourcesList share no
        /// SqlSourceParam objects.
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
            get { return "ProfitAndLossTemplate"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Parameters are derived from validFormTypes and SourcesList on the first call only, then
        /// served from validParameters.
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
        /// Once parameters have been cached, a list set here is not used by GetValidParameters.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
