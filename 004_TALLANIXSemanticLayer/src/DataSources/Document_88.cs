/*
 * Defines the DOC-category data source Document_88. It is a tree of linked SQL queries for a
 * document, its business partner, header details and rows. The constructor picks a version suffix
 * from the company version and a resource set from the database type. It loads the query texts and
 * then adds entries that each name a parent query, a parent field, a child query and the child
 * field it links to. A few entries have no link at all. GetSources, AddSource and
 * GetValidParameters then serve that list the same way as in the other data sources.
 */
namespace TALLANIX.SemanticLayer.DataSources
{
    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using TALLANIX.SemanticLayer.Util;
    using SwissAddonFramework;
    using System;
    using System.Collections.Generic;

    public sealed class Document_88 : ISqlDataSource, IDataSource
    {
        /// <summary>
        /// Marks that validParameters already holds the result of Helper.GetValidParams.
        /// </summary>
        public bool paramsSet = false;
        /// <summary>
        /// Entry order follows the order of the Add calls in the constructor. Several child queries
        /// appear in more than one entry, each time under a different parent or link field.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public Document_88()
        {
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            int version = company.Version;
            string versionSuffix = "";
            // Picks between two sets of versioned resources. For example, a company version of
            // 880000 or higher gives "88", which loads DocumentDownPayment_88, RowBatchNumbers_88
            // and RowSerialNumbers_88. A version of 870000 gives "2007" and the matching _2007
            // names.
            if (version >= 880000)
            {
                versionSuffix = "88";
            }
            else
            {
                versionSuffix = "2007";
            }
            // On HANA the resource set name becomes "EvnoDor.DataSources.DOC.hana", so every
            // query text below comes from the HANA variant.
            string resPath = "EvnoDor.DataSources.DOC";
            if (Global.DbType == Global.DATABASE.HANA)
            {
                resPath = resPath + ".hana";
            }
            string documentPrepare = Helper.GetRessource(resPath, "DocumentPrepare");
            string billToAddress = Helper.GetRessource(resPath, "BillToAddress");
            string billToPayCodeAddress = Helper.GetRessource(resPath, "BillToPayCodeAddress");
            string bpGroupCode = Helper.GetRessource(resPath, "BPGroupCode");
            string bpHouseBankAccounts = Helper.GetRessource(resPath, "BPHouseBankAccounts");
            string businessPartner = Helper.GetRessource(resPath, "BusinessPartner");
            string document = Helper.GetRessource(resPath, "Document");
            string documentChannelBP = Helper.GetRessource(resPath, "DocumentChannelBP");
            string documentContactPerson = Helper.GetRessource(resPath, "DocumentContactPerson");
            string documentDeliveryPackages = Helper.GetRessource(resPath, "DocumentDeliveryPackages");
            // The suffix joins the resource name here and for the row batch and serial number
            // queries, so only these three texts change with the version.
            string documentDownPayment = Helper.GetRessource(resPath, "DocumentDownPayment_" + versionSuffix);
            Helper.GetRessource(resPath, "DocumentDpmVatSum");
            string documentDrawnDownPayments = Helper.GetRessource(resPath, "DocumentDrawnDownPayments");
            string documentEmployee = Helper.GetRessource(resPath, "DocumentEmployee");
            string documentExpenses = Helper.GetRessource(resPath, "DocumentExpenses");
            Helper.GetRessource(resPath, "DocumentExpVatSum");
            string documentFirstTextLines = Helper.GetRessource(resPath, "DocumentFirstTextLines");
            string documentInstallments = Helper.GetRessource(resPath, "DocumentInstallments");
            string documentItemsInPackage = Helper.GetRessource(resPath, "DocumentItemsInPackage");
            string documentOwner = Helper.GetRessource(resPath, "DocumentOwner");
            string documentPackageDetails = Helper.GetRessource(resPath, "DocumentPackageDetails");
            string documentPackages = Helper.GetRessource(resPath, "DocumentPackages");
            string documentPaymentDetails = Helper.GetRessource(resPath, "DocumentPaymentDetails");
            string documentPaymentMethod = Helper.GetRessource(resPath, "DocumentPaymentMethod");
            string documentPaymentTerm = Helper.GetRessource(resPath, "DocumentPaymentTerm");
            string documentProject = Helper.GetRessource(resPath, "DocumentProject");
            string documentShippingType = Helper.GetRessource(resPath, "DocumentShippingType");
            string documentTaxExtension = Helper.GetRessource(resPath, "DocumentTaxExtension");
            string documentVATTransactions = Helper.GetRessource(resPath, "DocumentVATTransactions");
            Helper.GetRessource(resPath, "DocumentVatSum");
            string documentWithExpDpmVatSum = Helper.GetRessource(resPath, "DocumentWithExpDpmVatSum");
            Helper.GetRessource(resPath, "DocumentWithExpVatSum");
            string openOrderQuantities = Helper.GetRessource(resPath, "OpenOrderQuantities");
            string row = Helper.GetRessource(resPath, "Row");
            Helper.GetRessource(resPath, "RowBaseDocDetails");
            string rowBaseDocument = Helper.GetRessource(resPath, "RowBaseDocument");
            string rowBatchNumbers = Helper.GetRessource(resPath, "RowBatchNumbers_" + versionSuffix);
            string batchNumbersMaster = Helper.GetRessource(resPath, "BatchNumbersMaster");
            string rowExpenses = Helper.GetRessource(resPath, "RowExpenses");
            string rowItemGroup = Helper.GetRessource(resPath, "RowItemGroup");
            string rowItems = Helper.GetRessource(resPath, "RowItems");
            string rowSalesTaxAuthorities = Helper.GetRessource(resPath, "RowSalesTaxAuthorities");
            string rowSalesTaxAuthoritiesLines = Helper.GetRessource(resPath, "RowSalesTaxAuthoritiesLines");
            string rowSalesTaxAuthoritiesType = Helper.GetRessource(resPath, "RowSalesTaxAuthoritiesType");
            string rowSalesTaxCodes = Helper.GetRessource(resPath, "RowSalesTaxCodes");
            string rowSerialNumbers = Helper.GetRessource(resPath, "RowSerialNumbers_" + versionSuffix);
            string serialNumbersMaster = Helper.GetRessource(resPath, "SerialNumbersMaster");
            string rowSubtotalText = Helper.GetRessource(resPath, "RowSubtotalText");
            string rowVAT = Helper.GetRessource(resPath, "RowVAT");
            string rowWithholdingTax = Helper.GetRessource(resPath, "RowWithholdingTax");
            string series = Helper.GetRessource(resPath, "Series");
            string shipToAddress = Helper.GetRessource(resPath, "ShipToAddress");
            string stockProductionOrder = Helper.GetRessource(resPath, "StockProductionOrder");
            // Addresses_88 is loaded for every version, but it goes into the list only when the
            // suffix is "88".
            string addresses = Helper.GetRessource(resPath, "Addresses_88");
            Helper.GetRessource(resPath, "DocumentUnPrepare");
            // DocumentPrepare has no link fields and is added first, ahead of every Document-based
            // entry.
            SqlSourceParam item = new SqlSourceParam("DocumentPrepare", documentPrepare, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            // Links Document to BusinessPartner on CardCode. BusinessPartner is then the parent of
            // the next two entries, giving the chain Document, BusinessPartner, then BPGroupCode
            // on GroupCode and BPHouseBankAccounts on BankCode.
            item = new SqlSourceParam("Document", document, "CardCode", "BusinessPartner", businessPartner, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartner", businessPartner, "GroupCode", "BPGroupCode", bpGroupCode, "GroupCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartner", businessPartner, "BankCode", "BPHouseBankAccounts", bpHouseBankAccounts, "BankCode", "", "");
            this.SourcesList.Add(item);
            // BillToAddress stands alone with empty link fields, as do the plain Document entry
            // and StockProductionOrder further down.
            item = new SqlSourceParam("BillToAddress", billToAddress, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            // Both the pay-to and ship-to entries match a Document code field, PayToCode or
            // ShipToCode, against a field named Address in the address query.
            item = new SqlSourceParam("Document", document, "PayToCode", "BillToPayCodeAddress", billToPayCodeAddress, "Address", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "ShipToCode", "ShipToAddress", shipToAddress, "Address", "", "");
            this.SourcesList.Add(item);
            // Document also appears once on its own with no child. Every other Document entry
            // carries a link.
            item = new SqlSourceParam("Document", document, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "Series", "Series", series, "Series", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentChannelBP", documentChannelBP, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentContactPerson", documentContactPerson, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // The two sides use different field names here: OwnerCode on Document matches empID on
            // DocumentOwner.
            item = new SqlSourceParam("Document", document, "OwnerCode", "DocumentOwner", documentOwner, "empID", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentFirstTextLines", documentFirstTextLines, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // PeyMethod on Document is matched against PayMethCod on DocumentPaymentMethod. Both
            // names are used exactly as written.
            item = new SqlSourceParam("Document", document, "PeyMethod", "DocumentPaymentMethod", documentPaymentMethod, "PayMethCod", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "GroupNum", "DocumentPaymentTerm", documentPaymentTerm, "GroupNum", "", "");
            this.SourcesList.Add(item);
            // DocumentPaymentTerm serves as a parent here, so DocumentPaymentDetails hangs under
            // the payment term on DocEntry rather than directly under Document.
            item = new SqlSourceParam("DocumentPaymentTerm", documentPaymentTerm, "DocEntry", "DocumentPaymentDetails", documentPaymentDetails, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "Project", "DocumentProject", documentProject, "PrjCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "SlpCode", "DocumentEmployee", documentEmployee, "SlpCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "TrnspCode", "DocumentShippingType", documentShippingType, "TrnspCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentExpenses", documentExpenses, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentInstallments", documentInstallments, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentDeliveryPackages", documentDeliveryPackages, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentItemsInPackage", documentItemsInPackage, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // DocumentPackageDetails is linked twice: here to Document on DocEntry, and below to
            // DocumentPackages on PackageNum.
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentPackageDetails", documentPackageDetails, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentWithExpDpmVatSum", documentWithExpDpmVatSum, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // The child text is the version-specific down-payment resource chosen by
            // versionSuffix.
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentDownPayment", documentDownPayment, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentDrawnDownPayments", documentDrawnDownPayments, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentTaxExtension", documentTaxExtension, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentVATTransactions", documentVATTransactions, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // OpenOrderQuantities is also linked twice: here from Document DocEntry to ThisEntry,
            // and later from Row LineNum to ThisLine.
            item = new SqlSourceParam("Document", document, "DocEntry", "OpenOrderQuantities", openOrderQuantities, "ThisEntry", "", "");
            this.SourcesList.Add(item);
            // Links Row to Document on DocEntry. Row is then the parent of most entries that
            // follow, which link on LineNum.
            item = new SqlSourceParam("Document", document, "DocEntry", "Row", row, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", document, "DocEntry", "DocumentPackages", documentPackages, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("DocumentPackages", documentPackages, "PackageNum", "DocumentPackageDetails", documentPackageDetails, "PackageNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowItems", rowItems, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowItemGroup", rowItemGroup, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowVAT", rowVAT, "LineNum", "", "");
            this.SourcesList.Add(item);
            // RowVAT is the parent of four tax lookups. StaCode is used twice, once matched to
            // Code and once to STACode. StcCode is matched to Code and staType to AbsId.
            item = new SqlSourceParam("RowVAT", rowVAT, "StaCode", "RowSalesTaxAuthorities", rowSalesTaxAuthorities, "Code", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", rowVAT, "StcCode", "RowSalesTaxCodes", rowSalesTaxCodes, "Code", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", rowVAT, "staType", "RowSalesTaxAuthoritiesType", rowSalesTaxAuthoritiesType, "AbsId", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", rowVAT, "StaCode", "RowSalesTaxAuthoritiesLines", rowSalesTaxAuthoritiesLines, "STACode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowWithholdingTax", rowWithholdingTax, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowExpenses", rowExpenses, "LineNum", "", "");
            this.SourcesList.Add(item);
            // The batch-number child uses the versioned text. It then becomes the parent that
            // links to BatchNumbersMaster on AbsEntry, and the serial-number pair below follows
            // the same pattern.
            item = new SqlSourceParam("Row", row, "LineNum", "RowBatchNumbers", rowBatchNumbers, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowBatchNumbers", rowBatchNumbers, "AbsEntry", "BatchNumbersMaster", batchNumbersMaster, "AbsEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "RowSerialNumbers", rowSerialNumbers, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowSerialNumbers", rowSerialNumbers, "AbsEntry", "SerialNumbersMaster", serialNumbersMaster, "AbsEntry", "", "");
            this.SourcesList.Add(item);
            // Subtotal text is matched by the row's VisOrder against AftLineNum, not by LineNum
            // like the other row children.
            item = new SqlSourceParam("Row", row, "VisOrder", "RowSubtotalText", rowSubtotalText, "AftLineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", row, "LineNum", "OpenOrderQuantities", openOrderQuantities, "ThisLine", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("StockProductionOrder", stockProductionOrder, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            // RowBaseDocument is matched from Row LineNum to its ThisLineNum field.
            item = new SqlSourceParam("Row", row, "LineNum", "RowBaseDocument", rowBaseDocument, "ThisLineNum", "", "");
            this.SourcesList.Add(item);
            // Only the "88" suffix adds the Addresses_88 child, linked to Document on DocEntry.
            // With "2007" the list ends at RowBaseDocument.
            if (versionSuffix == "88")
            {
                item = new SqlSourceParam("Document", document, "DocEntry", "Addresses_88", addresses, "DocEntry", "", "");
                this.SourcesList.Add(item);
            }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam param in this.SourcesList)
            {
                // Adds a fresh copy of every entry, in list order, after whatever the caller's
                // list already holds.
                sources.Add(new SqlSourceParam(param.QueryName, param.QueryString, param.LinkFld, param.QueryName2, param.QueryString2, param.LinkFld2, param.myFormType, param.myFormDesc));
            }
        }

        public string Category =>
            "DOC";

        public string DataSourceName =>
            "Document_88";

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!this.paramsSet)
            {
                // Takes the parameters from the SourcesList present at the first call, which
                // already contains the version-dependent entries chosen in the constructor.
                this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
                this.paramsSet = true;
            }
            return this.validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the live list, so a caller's additions or removals change what AddSource
            // copies later.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // Swaps in the caller's list by reference. A parameter set that was already worked out
            // is not rebuilt.
            this.SourcesList = src;
        }

        /// <summary>
        /// Always null for this data source.
        /// </summary>
        public UserPermission UserPermission =>
            null;
    }
}
