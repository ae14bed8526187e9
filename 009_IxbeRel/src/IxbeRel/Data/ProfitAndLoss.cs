/*
 * Defines the "ProfitAndLoss" FIN data source. It holds one query read under the key
 * "ProfitAndLoss" from the "IxbeRel.Data.Queries.Base.ProfitAndLoss" resource, with no database or
 * version check. Its list is copied by AddSource, returned by GetSources and read once for the
 * cached parameters.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;

    /// <summary>
    /// class that creates the profit and loss
    /// </summary>
    sealed class ProfitAndLoss : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public ProfitAndLoss()
        {
            string key = "ProfitAndLoss";
            var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.ProfitAndLoss", key);

            // The single entry takes its name from the key used to read the query.
            SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);
        }

        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_AccountData", " Accounting Data");
            }
        }

        /// <summary>
        /// Rebuilds each entry as a new SqlSourceParam with all eight fields and appends it to the
        /// caller's list.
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
            get { return "ProfitAndLoss"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// The first call computes validParameters from validFormTypes and SourcesList; every later
        /// call returns that cached result.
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
        /// Returns the live list rather than a copy, so changes to it affect later AddSource calls.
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
