/*
 * Builds the FIN-category data source AccountCalc from two standalone SQL queries, Prepare and
 * then AccountCalc. Their texts come from embedded resources, and the resource set is chosen by
 * database type. The rest of the class exposes that list as it is, copies it into a caller's list,
 * or derives a parameter set from it once and keeps it.
 */
namespace TALLANIX.SemanticLayer.DataSources
{
    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using TALLANIX.SemanticLayer.Util;
    using SwissAddonFramework;
    using System.Collections.Generic;

    internal sealed class AccountCalc : ISqlDataSource, IDataSource
    {
        /// <summary>
        /// Guards the lazy computation in GetValidParameters; nothing in the class sets it back to
        /// false.
        /// </summary>
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Starts empty and is handed as it is to Helper.GetValidParams and to GetValidFormTypes
        /// callers.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public AccountCalc()
        {
            // On HANA the resource set becomes "EvnoDor.DataSources.FIN.hana".
            string schema = "EvnoDor.DataSources.FIN";
            if (Global.DbType == Global.DATABASE.HANA)
            {
                schema = schema + ".hana";
            }
            string queryString = Helper.GetRessource(schema, "Prepare");
            string accountCalc = Helper.GetRessource(schema, "AccountCalc");
            // Both entries leave every link and form field empty, so neither query is linked to
            // another. Prepare is listed first.
            SqlSourceParam item = new SqlSourceParam("Prepare", queryString, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("AccountCalc", accountCalc, "", "", "", "", "", "");
            this.SourcesList.Add(item);
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            // Each entry is rebuilt field by field into a new object, so the caller's list and
            // SourcesList share no SqlSourceParam instances.
            foreach (SqlSourceParam param in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(param.QueryName, param.QueryString, param.LinkFld, param.QueryName2, param.QueryString2, param.LinkFld2, param.myFormType, param.myFormDesc));
            }
        }

        public string Category =>
            "FIN";

        public string DataSourceName =>
            "AccountCalc";

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!this.paramsSet)
            {
                // Runs only on the first call. Its result is kept even if SetSources later swaps
                // in a different list.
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
            // Stores the caller's list by reference, so later changes the caller makes to it show
            // up in this source.
            this.SourcesList = src;
        }

        public UserPermission UserPermission =>
            null;
    }
}
