/*
 * Defines the BUP-category data source CRM_88, which is centred on the query
 * BusinessPartnerByCode. The constructor loads thirteen query texts and stores the
 * business-partner query once on its own. It then adds twelve entries that each link that query's
 * CardCode field to a field of one related query, such as activities, documents, payments or
 * service calls. The rest of the class hands out the list as it is, copies it into another list,
 * or works out a parameter set from it once and keeps the result for later calls.
 */
namespace TALLANIX.SemanticLayer.DataSources
{
    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using TALLANIX.SemanticLayer.Util;
    using SwissAddonFramework;
    using System;
    using System.Collections.Generic;

    public sealed class CRM_88 : ISqlDataSource, IDataSource
    {
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        /// <summary>
        /// Filled by the first GetValidParameters call and then returned unchanged.
        /// </summary>
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public CRM_88()
        {
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            int version = company.Version;
            // Every query comes from the "EvnoDor.DataSources.BUP" set with no ".hana" suffix, so
            // the same query texts are used on every database type.
            string activities = Helper.GetRessource("EvnoDor.DataSources.BUP", "Activities");
            string businessPartnerByCode = Helper.GetRessource("EvnoDor.DataSources.BUP", "BusinessPartnerByCode");
            string businessPartnerDetails = Helper.GetRessource("EvnoDor.DataSources.BUP", "BusinessPartnerDetails");
            string contactPerson = Helper.GetRessource("EvnoDor.DataSources.BUP", "ContactPerson");
            string deliveryDocuments = Helper.GetRessource("EvnoDor.DataSources.BUP", "DeliveryDocuments");
            string invoiceDocuments = Helper.GetRessource("EvnoDor.DataSources.BUP", "InvoiceDocuments");
            string journalEntries = Helper.GetRessource("EvnoDor.DataSources.BUP", "JournalEntries");
            string opportunities = Helper.GetRessource("EvnoDor.DataSources.BUP", "Opportunities");
            string payments = Helper.GetRessource("EvnoDor.DataSources.BUP", "Payments");
            string quotationDocuments = Helper.GetRessource("EvnoDor.DataSources.BUP", "QuotationDocuments");
            string salesOrderDocuments = Helper.GetRessource("EvnoDor.DataSources.BUP", "SalesOrderDocuments");
            string salesVolume = Helper.GetRessource("EvnoDor.DataSources.BUP", "SalesVolume");
            string serviceCalls = Helper.GetRessource("EvnoDor.DataSources.BUP", "ServiceCalls");
            // Standalone entry with no link, added before any linked entry that uses the same
            // query as its parent.
            SqlSourceParam item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            // Each linked entry repeats BusinessPartnerByCode with its full text as the parent and
            // links it on CardCode. For example, this one matches CardCode to the CardCode field
            // of BusinessPartnerDetails.
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "BusinessPartnerDetails", businessPartnerDetails, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "SalesVolume", salesVolume, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "Activities", activities, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "ContactPerson", contactPerson, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "DeliveryDocuments", deliveryDocuments, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "InvoiceDocuments", invoiceDocuments, "CardCode", "", "");
            this.SourcesList.Add(item);
            // Unlike most of the children, JournalEntries is matched on its ShortName field rather
            // than CardCode.
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "JournalEntries", journalEntries, "ShortName", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "Opportunities", opportunities, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "Payments", payments, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "QuotationDocuments", quotationDocuments, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "SalesOrderDocuments", salesOrderDocuments, "CardCode", "", "");
            this.SourcesList.Add(item);
            // ServiceCalls is matched on its customer field rather than CardCode.
            item = new SqlSourceParam("BusinessPartnerByCode", businessPartnerByCode, "CardCode", "ServiceCalls", serviceCalls, "customer", "", "");
            this.SourcesList.Add(item);
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam param in this.SourcesList)
            {
                // Copies each entry field by field into a new object at the end of the caller's
                // list. The entries go in the same order as in SourcesList.
                sources.Add(new SqlSourceParam(param.QueryName, param.QueryString, param.LinkFld, param.QueryName2, param.QueryString2, param.LinkFld2, param.myFormType, param.myFormDesc));
            }
        }

        public string Category =>
            "BUP";

        public string DataSourceName =>
            "CRM_88";

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!this.paramsSet)
            {
                // Computed from validFormTypes, which starts empty, and from the SourcesList as it
                // stands at this first call.
                this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
                this.paramsSet = true;
            }
            return this.validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Gives out the live list, so any change a caller makes to it also changes what
            // AddSource copies later.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // Replaces the list reference but leaves the stored parameter set as it is.
            this.SourcesList = src;
        }

        public UserPermission UserPermission =>
            null;
    }
}
