/*
 * Builds the "AccountBalance" data source in the FIN category from two SQL queries, "Prepare" and
 * "Balance", picked by database type and SAP version when the object is constructed. AddSource
 * copies the resulting list, GetSources exposes it, and GetValidParameters reads it once to build
 * its cached parameters.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using SwissAddonFramework;

    /// <summary>
    /// class that creates the balance
    /// </summary>
    sealed class AccountBalance : ISqlDataSource
    {
        /// <summary>
        /// Entries keep insertion order, so "Prepare" comes before "Balance" here and in every copy
        /// that AddSource makes.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        /// <summary>
        /// Set to true once GetValidParameters has filled validParameters; no member here sets it
        /// back to false.
        /// </summary>
        public bool paramsSet = false;

        public AccountBalance()
        {
            // initialize the account data
            string key = "Prepare";
            // On HANA, ".hana" is appended to the resource name, so both queries come from
            // "IxbeRel.Data.Queries.Base.V25.AccountCalc.hana"; any other database reads the name
            // without the suffix.
            string lqueryRessource = "IxbeRel.Data.Queries.Base.V25.AccountCalc";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                lqueryRessource += ".hana";

            string ls_Query = Helper.GetRessource(lqueryRessource, key);
            SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);

            key = "Balance";
            if (Global.SAPVersion >= 910000 && SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                key += "9_1";

            ls_Query = Helper.GetRessource(lqueryRessource, key);
            source = new SqlSourceParam("Balance", ls_Query, "", "", "", "", "", "");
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
        /// Appends a new SqlSourceParam built from all eight fields of each entry, so the caller's
        /// list gets new objects rather than references to this list's objects.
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
            get { return "AccountBalance"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Computes the parameters from validFormTypes and SourcesList on the first call only.
        /// Later calls return the cached dictionary, even if SetSources has replaced the list since
        /// then.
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

        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
