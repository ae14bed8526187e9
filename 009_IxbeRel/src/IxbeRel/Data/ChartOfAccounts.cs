/*
 * Defines the "ChartOfAccounts" FIN data source, whose set of queries depends on the database
 * type, not just the resource suffix. Outside HANA it loads three entries from the V25 AccountCalc
 * resource: "Prepare", then "AccountPlan" with "OACT_Account" attached as a second query linked on
 * "AcctCode", then "OCR1_DistributionRules". On HANA it loads "OACT_Account" and
 * "OCR1_DistributionRules" as two plain entries from the ".hana" resource.
 */
namespace IxbeRel.Data
{
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using SwissAddonFramework;


    sealed class ChartOfAccounts : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public ChartOfAccounts()
        {

            // Every DbType other than HANA takes this branch.
            if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
            {
                // initialize the account data
                string key = "Prepare";
                string ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc", key);
                SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
                this.SourcesList.Add(source);

                // initialize the Chart of account data
                key = "AccountPlan";
                ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc", key);
                string query2 = "OACT_Account";
                string subquery = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc", query2);
                // Argument order, as AddSource shows: name, text, link field, second name, second
                // text, second link field, form type and form description. Both link fields here
                // are "AcctCode".
                source = new SqlSourceParam(key, ls_Query, "AcctCode", query2, subquery, "AcctCode", "", "");
                this.SourcesList.Add(source);

                key = "OCR1_DistributionRules";
                ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc", key);
                source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
                this.SourcesList.Add(source);
            }

            else
            {
                // On HANA, "OACT_Account" becomes a top-level entry, and there is no "Prepare" or
                // "AccountPlan" entry, so the list has two entries instead of three.
                string key = "OACT_Account";
                string subquery = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc.hana", key);
                SqlSourceParam source = new SqlSourceParam(key, subquery, "", "", "", "", "", "");
                this.SourcesList.Add(source);

                key = "OCR1_DistributionRules";
                var ls_Query = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.AccountCalc.hana", key);
                source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");


                this.SourcesList.Add(source);
            }

        }

        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_ChartOfAct", "Chart Of Account");
            }
        }

        /// <summary>
        /// LinkFld, QueryName2, QueryString2 and LinkFld2 are copied along with the other fields,
        /// so the copy of the "AccountPlan" entry keeps its linked second query.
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
            get { return "ChartOfAccounts"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Parameters come from whichever branch's entries the constructor built; they are computed
        /// on the first call and cached after that.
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
        /// Swaps the list reference without clearing paramsSet, so cached parameters stay as they
        /// were.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
