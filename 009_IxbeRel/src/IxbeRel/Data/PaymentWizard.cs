/*
 * Registers two independent SQL sources, PaymentWizard and WizardErrors, both loaded from the
 * "IxbeRel.Data.Queries.Base.PaymentOverview" resource folder with no links between them. It sits
 * in category BAN behind the Payment permission. Otherwise it follows the common ISqlDataSource
 * pattern: AddSource copies entries, GetSources and SetSources expose the list, and parameters are
 * computed on the first call and cached.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    // ReSharper disable once UnusedMember.Global  
    // ReSharper disable once ClassNeverInstantiated.Global  
    sealed internal class PaymentWizard : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;

        public PaymentWizard()
        {
            string queryname = "PaymentWizard";
            // The resource key doubles as the source name, and the returned text becomes the
            // query.
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Base.PaymentOverview", queryname);
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
            // The queryname, key and newitem variables are reused, but the first entry has already
            // been added, so overwriting newitem does not affect it.
            queryname = "WizardErrors";
            key = Helper.GetRessource("IxbeRel.Data.Queries.Base.PaymentOverview", queryname);
            // WizardErrors is added as a separate entry rather than as the second query of
            // PaymentWizard, so the two are not joined by link fields.
            newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);


        }

        public UserPermission UserPermission
        {
            get { return new UserPermission("TALLANIX_D_PAY", "Payment"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        /// <summary>
        /// BAN sets this source apart from the FIN sources in this document.
        /// </summary>
        public string Category { get { return "BAN"; } }

        public string DataSourceName { get { return "PaymentWizard"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // Both entries feed Helper.GetValidParams together on the first call, and the cached
            // result is then reused.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // Replacing the list does not reset paramsSet.
            SourcesList = src;
        }
    }
}
