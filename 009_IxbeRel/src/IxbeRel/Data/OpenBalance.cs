/*
 * Defines the "OpenBalance" FIN data source. It holds one query, read under the key "OpenBalance"
 * from the "IxbeRel.Data.Queries.Base.OpeningBalance" resource with no database or version check.
 * The list it builds feeds AddSource, GetSources and the cached parameters.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;

    /// <summary>
    /// class that creates the open balance
    /// </summary>
    sealed class OpenBalance : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public OpenBalance()
        {
            string key = "OpenBalance";
            var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.OpeningBalance", key);

            // The key serves as both the resource entry name and the source's QueryName.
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
        /// Appends a new SqlSourceParam rebuilt from every field of each entry, so the caller's
        /// list gets copies rather than shared objects.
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
            get { return "OpenBalance"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Calls Helper.GetValidParams only the first time; paramsSet makes later calls return the
        /// stored dictionary.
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
        /// Replacing the list here does not refresh parameters that GetValidParameters has already
        /// cached.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
