/*
 * Defines the "BalanceTemplate" FIN data source, with one query from the
 * "IxbeRel.Data.Queries.Base.Balance" resource whose key depends on the connected company's
 * version. The constructor needs the B1 connector's company to be available, because the version
 * is read before any query is loaded.
 */
namespace IxbeRel.Data
{
    using System;
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using SwissAddonFramework;

    /// <summary>
    /// class that creates the balance
    /// </summary>
    sealed class BalanceTemplate : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public BalanceTemplate()
        {
            string key = "BalanceTemplate";
            string qkey = key;

            // The cast to SAPbobsCOM.ICompany throws InvalidCastException if the connector's
            // company is of another type.
            var Company = (SAPbobsCOM.ICompany)B1Connector.GetB1Connector().Company; 

            // Example: version 881312 or higher reads "BalanceTemplate_881", while 881311 reads
            // plain "BalanceTemplate".
            if (Company.Version >= 881312)
            {
                qkey += "_881";
            }

            var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.Balance", qkey);

            // The source is named "BalanceTemplate" for both query variants, so callers see one
            // name either way.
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
        /// Appends a fresh copy of every entry, field by field, so the caller's list and
        /// SourcesList share no SqlSourceParam objects.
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
            get { return "BalanceTemplate"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Lazily built: only the first call runs Helper.GetValidParams, and the cached result is
        /// returned after that.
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
        /// Later calls to GetValidParameters do not see the new list once parameters have been
        /// cached.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
