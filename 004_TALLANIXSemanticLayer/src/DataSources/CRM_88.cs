namespace TALLANIX.SemanticLayer.DataSources
{
    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using TALLANIX.SemanticLayer.Util;
    using SwissAddonFramework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Customer relationship data source. Every child query hangs directly off
    /// BusinessPartnerByCode through CardCode, so the tree has only one level.
    /// </summary>
    public sealed class CRM_88 : ISqlDataSource, IDataSource
    {
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public CRM_88()
        {
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            int num = company.Version;
            // Every query comes from the "EvnoDor.DataSources.BUP" set with no ".hana" suffix, so
            // the same query texts are used on every database type.
            string ressource = Helper.GetRessource("EvnoDor.DataSources.BUP", "Activities");
            string str2 = Helper.GetRessource("EvnoDor.DataSources.BUP", "BusinessPartnerByCode");
            string str3 = Helper.GetRessource("EvnoDor.DataSources.BUP", "BusinessPartnerDetails");
            string str4 = Helper.GetRessource("EvnoDor.DataSources.BUP", "ContactPerson");
            string str5 = Helper.GetRessource("EvnoDor.DataSources.BUP", "DeliveryDocuments");
            string str6 = Helper.GetRessource("EvnoDor.DataSources.BUP", "InvoiceDocuments");
            string str7 = Helper.GetRessource("EvnoDor.DataSources.BUP", "JournalEntries");
            string str8 = Helper.GetRessource("EvnoDor.DataSources.BUP", "Opportunities");
            string str9 = Helper.GetRessource("EvnoDor.DataSources.BUP", "Payments");
            string str10 = Helper.GetRessource("EvnoDor.DataSources.BUP", "QuotationDocuments");
            string str11 = Helper.GetRessource("EvnoDor.DataSources.BUP", "SalesOrderDocuments");
            string str12 = Helper.GetRessource("EvnoDor.DataSources.BUP", "SalesVolume");
            string str13 = Helper.GetRessource("EvnoDor.DataSources.BUP", "ServiceCalls");
            // The root is added first and unlinked, so it runs on its own and supplies the
            // CardCode values the children join on.
            SqlSourceParam item = new SqlSourceParam("BusinessPartnerByCode", str2, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "BusinessPartnerDetails", str3, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "SalesVolume", str12, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "Activities", ressource, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "ContactPerson", str4, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "DeliveryDocuments", str5, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "InvoiceDocuments", str6, "CardCode", "", "");
            this.SourcesList.Add(item);
            // On the journal entry side the partner code is matched against ShortName, not
            // CardCode.
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "JournalEntries", str7, "ShortName", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "Opportunities", str8, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "Payments", str9, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "QuotationDocuments", str10, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "SalesOrderDocuments", str11, "CardCode", "", "");
            this.SourcesList.Add(item);
            // On the service call side the partner code is matched against the customer field.
            item = new SqlSourceParam("BusinessPartnerByCode", str2, "CardCode", "ServiceCalls", str13, "customer", "", "");
            this.SourcesList.Add(item);
        }

        /// <summary>
        /// Copies each entry into new objects before appending them, so the caller never holds the
        /// instances kept in SourcesList.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam param in this.SourcesList)
            {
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

        /// <summary>
        /// Built once from validFormTypes and SourcesList, then cached. Changes made afterwards are
        /// not reflected.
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
        /// Returns the live list, not a copy. Changes made by the caller alter this source.
        /// </summary>
        public List<SqlSourceParam> GetSources()
        {
            return this.SourcesList;
        }

        /// <summary>
        /// Replaces the list reference only. Cached parameters stay as they were.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }

        public UserPermission UserPermission =>
            null;
    }
}
