/*
 * Publishes the "CustomerRating" data source in the FIN category, guarded by the TALLANIX_CustRate
 * permission. It holds a single entry that pairs a customer rating query with a detail query, both
 * joined on CardCode. Both SQL texts come from the same V25 Cashflow resource group that CashFlow
 * reads from. Entry copying through AddSource and one-time parameter caching behave as in the
 * other data sources here.
 */
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;
using System.Collections.Generic;

namespace IxbeRel.Data
{
    internal sealed class CustomerRating : ISqlDataSource
    {

        //###BEGIN NewModuleConfig Datasource
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public CustomerRating()
        {
            //PRIMARY
            string PriQueryName = "CustomerRating";
            string PriQueryString = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", PriQueryName);
            // Field of the primary query that joins it to the detail query.
            string PriLnkFld = "CardCode";

            string SecQueryName = "CustomerRatingDetail";
            string SecQueryString = Helper.GetRessource("IxbeRel.Data.Queries.Base.V25.Cashflow", SecQueryName);
            string SecLnkFld = "CardCode";

            // Unlike CashFlow, primary and detail go into one entry rather than two, with both
            // form fields left empty.
            SqlSourceParam itemBP = new SqlSourceParam(PriQueryName, PriQueryString, PriLnkFld, SecQueryName, SecQueryString, SecLnkFld, "", "");
            SourcesList.Add(itemBP);
        }
        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_CustRate", "Customer Rating (FIN60006)");
            }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam sqlp in SourcesList)
            {
                // Each entry is copied field by field into a new object before it reaches the
                // caller's list.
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
                return "CustomerRating";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {

            // The cache is filled once; later changes to validFormTypes or SourcesList are not
            // reflected in the result.
            if (!paramsSet)
            {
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
