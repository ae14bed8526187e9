/*
 * Publishes the "CashFlow" data source in the FIN category, guarded by the TALLANIX_D_CashFlow
 * permission. Its list holds two entries, both read from the V25 Cashflow resource group. The
 * first is the cashflow view on its own. The second is a finance view linked on AcctClsCode to a
 * second query, COR_FIN_ACCTCFLOW, which carries its own link field U_ClsCode. Copying, live
 * access and one-time parameter caching work as in the other data sources here.
 */
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;
using System.Collections.Generic;

namespace IxbeRel.Data
{
    internal sealed class CashFlow : ISqlDataSource
    {

        //###BEGIN NewModuleConfig Datasource
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public CashFlow()
        {
            //PRIMARY
            string PriQueryName = "ACCT_Cashflow_View";
            string PriQueryString = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", PriQueryName);

            // First entry: only name and SQL are set, and all link and second-query fields stay
            // empty.
            SqlSourceParam itemBP = new SqlSourceParam(PriQueryName, PriQueryString, "", "", "", "", "", "");
            SourcesList.Add(itemBP);

            string SecQueryName = "COR_VIEW_FIN_FINANCE";
            string SecQueryString = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", SecQueryName);
            // Link field of the finance view for joining to the second query.
            string LnkFld = "AcctClsCode";
           
            string SecLink2 = "COR_FIN_ACCTCFLOW";
            // The SQL is looked up under COR_FIN_ACCTCFLOW, and that same name is stored as the
            // entry's second query name.
            string SecLink3 = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", SecLink2);
            string LnkFld2 = "U_ClsCode";

            // Reuses the local variable; the first entry is already in the list, so it is not
            // replaced.
            itemBP = new SqlSourceParam(SecQueryName, SecQueryString, LnkFld, SecLink2, SecLink3, LnkFld2, "", "");
            SourcesList.Add(itemBP);

        }
        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_CashFlow", "Cashflow Statement (FIN60004)");
            }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam sqlp in SourcesList)
            {
                sources.Add(new SqlSourceParam(
                    sqlp.QueryName,
                    sqlp.QueryString,
                    sqlp.LinkFld,
                    sqlp.QueryName2,
                    sqlp.QueryString2,
                    sqlp.LinkFld2,
                    sqlp.myFormType,
                    sqlp.myFormDesc
                    ));
            }


        }
        public string Category
        {
            get
            {
                return "FIN";
            }
        }
        public string DataSourceName
        {
            get
            {
                return "CashFlow";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {

            if (!paramsSet)
            {
                // Computed once from both entries; a later SetSources call does not reset
                // paramsSet.
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
                paramsSet = true;
            }

            return validParameters;



        }

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            SourcesList = src;
        }

        //###END

    }
}
