/*
 * Builds a fixed catalogue of named SQL queries for one document layout and exposes it through
 * ISqlDataSource. The constructor loads each query text from embedded resources, either from the
 * layout path "EvnoDor.DataSources.DOC.DIN90" or from the shared "EvnoDor.DataSources.DOC" path.
 * It then appends SqlSourceParam entries to SourcesList. A standalone entry carries one query. A
 * linked entry pairs a first query and field with a second query and field, for example
 * Document.CardCode with BusinessPartner.CardCode, and these links form Document, Row and package
 * chains. Callers read the list through GetSources or AddSource, and GetValidParameters derives
 * parameters from it on its first call and caches them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TALLANIX.SemanticLayer.Util;
using TALLANIX.SemanticLayer.DataSources;
using TALLANIX.SemanticLayer.Sql;

namespace TALLANIX.SemanticLayer.DataSources
{
    /// <summary>
    /// Category "DOC" and DataSourceName "Document_90" identify this source. All its state lives in
    /// the four public fields, which outside code can read or overwrite directly.
    /// </summary>
    public sealed class Document_90 : ISqlDataSource
    {
        /// <summary>
        /// The first GetValidParameters call sets this flag. While it is true, validParameters is
        /// returned as it is and never rebuilt.
        /// </summary>
        public bool paramsSet = false;

        /// <summary>
        /// Holds the entries in the order the constructor adds them. GetSources hands out this same
        /// list object, and SetSources swaps it for another.
        /// </summary>
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        /// <summary>
        /// Stays empty until the first GetValidParameters call stores the result of
        /// Helper.GetValidParams here.
        /// </summary>
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        /// <summary>
        /// Passed to Helper.GetValidParams and returned by GetValidFormTypes; this class adds no
        /// entries to it itself.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();

        public UserPermission UserPermission
        {
            get
            {
                // Always null, so this source supplies no permission object.
                return null;
            }
        }

        /// <summary>
        /// The constructor first reads the company version through the B1 connector. Constructing
        /// this class therefore needs a connector whose Company implements SAPbobsCOM.ICompany;
        /// otherwise the cast or a member access throws before any query is loaded.
        /// </summary>
        public Document_90()
        {
            decimal SystemVersion = ((SAPbobsCOM.ICompany)SwissAddonFramework.B1Connector.GetB1Connector().Company).Version;
            string resPath;
            // Queries specific to this layout come from resPath, and queries shared with the other
            // DOC sources come from resPathD; each GetRessource call below picks one of the two.
            resPath = "EvnoDor.DataSources.DOC.DIN90";
            string resPathD = "EvnoDor.DataSources.DOC";

            string DocumentPrepare = Helper.GetRessource(resPath, "DocumentPrepare");
            string BillToAddress = Helper.GetRessource(resPath, "BillToAddress");
            string BillToPayCodeAddress = Helper.GetRessource(resPath, "BillToPayCodeAddress");
            string BPHouseBankAccounts = Helper.GetRessource(resPath, "BPHouseBankAccounts");
            string BusinessPartner = Helper.GetRessource(resPath, "BusinessPartner");
            string Document = Helper.GetRessource(resPath, "Document");
            string DocumentChannelBP = Helper.GetRessource(resPathD, "DocumentChannelBP");
            string DocumentContactPerson = Helper.GetRessource(resPathD, "DocumentContactPerson");
            string DocumentDeliveryPackages = Helper.GetRessource(resPathD, "DocumentDeliveryPackages");
            // The down payment, row batch and row serial queries are the shared variants with the
            // _88 suffix, while SerialNumbersMaster comes from the layout path.
            string DocumentDownPayment = Helper.GetRessource(resPathD, "DocumentDownPayment_88");
            string DocumentDpmVatSum = Helper.GetRessource(resPathD, "DocumentDpmVatSum");
            string DocumentDrawnDownPayments = Helper.GetRessource(resPath, "DocumentDrawnDownPayments");
            string DocumentEmployee = Helper.GetRessource(resPath, "DocumentEmployee");
            string DocumentExpenses = Helper.GetRessource(resPath, "DocumentExpenses");
            string DocumentExpVatSum = Helper.GetRessource(resPathD, "DocumentExpVatSum"); ;
            string DocumentFirstTextLines = Helper.GetRessource(resPath, "DocumentFirstTextLines");
            string DocumentInstallments = Helper.GetRessource(resPathD, "DocumentInstallments");
            string DocumentItemsInPackage = Helper.GetRessource(resPathD, "DocumentItemsInPackage");
            string DocumentOwner = Helper.GetRessource(resPath, "DocumentOwner");
            string DocumentPackageDetails = Helper.GetRessource(resPath, "DocumentPackageDetails");
            string DocumentPackages = Helper.GetRessource(resPathD, "DocumentPackages");
            string DocumentPaymentDetails = Helper.GetRessource(resPathD, "DocumentPaymentDetails");
            string DocumentPaymentMethod = Helper.GetRessource(resPath, "DocumentPaymentMethod");
            string DocumentPaymentTerm = Helper.GetRessource(resPath, "DocumentPaymentTerm");
            string DocumentProject = Helper.GetRessource(resPath, "DocumentProject");
            string DocumentShippingType = Helper.GetRessource(resPath, "DocumentShippingType");
            string DocumentTaxExtension = Helper.GetRessource(resPathD, "DocumentTaxExtension");
            string DocumentVATTransactions = Helper.GetRessource(resPath, "DocumentVATTransactions");
            string DocumentVatSum = Helper.GetRessource(resPathD, "DocumentVatSum");
            string DocumentWithExpDpmVatSum = Helper.GetRessource(resPath, "DocumentWithExpDpmVatSum");
            string DocumentWithExpVatSum = Helper.GetRessource(resPathD, "DocumentWithExpVatSum");
            string OpenOrderQuantities = Helper.GetRessource(resPathD, "OpenOrderQuantities");
            string Row = Helper.GetRessource(resPath, "Row");
            string RowBaseDocDetails = Helper.GetRessource(resPathD, "RowBaseDocDetails");
            string RowBaseDocument = Helper.GetRessource(resPath, "RowBaseDocument");
            string RowBatchNumbers = Helper.GetRessource(resPathD, "RowBatchNumbers_88");
            string BatchNumbersMaster = Helper.GetRessource(resPathD, "BatchNumbersMaster");
            string RowExpenses = Helper.GetRessource(resPath, "RowExpenses");
            string RowItems = Helper.GetRessource(resPath, "RowItems");
            string RowSerialNumbers = Helper.GetRessource(resPathD, "RowSerialNumbers_88");
            string SerialNumbersMaster = Helper.GetRessource(resPath, "SerialNumbersMaster");
            string RowSubtotalText = Helper.GetRessource(resPathD, "RowSubtotalText");
            string RowVAT = Helper.GetRessource(resPath, "RowVAT");
            string RowWithholdingTax = Helper.GetRessource(resPath, "RowWithholdingTax");
            string Series = Helper.GetRessource(resPath, "Series");
            string ShipToAddress = Helper.GetRessource(resPath, "ShipToAddress");
            string StockProductionOrder = Helper.GetRessource(resPath, "StockProductionOrder");
            string DocumentUnPrepare = Helper.GetRessource(resPathD, "DocumentUnPrepare");
            string RowBinLocation = Helper.GetRessource(resPathD, "RowBinLocation");
            string RowItemUOM = Helper.GetRessource(resPathD, "RowItemUOM");
            string RowItemUOMGroup = Helper.GetRessource(resPathD, "RowItemUOMGroup");

            SqlSourceParam q;

            // DocumentPrepare is the first entry in the list, added standalone with an empty link
            // field.
            q = new SqlSourceParam("DocumentPrepare", DocumentPrepare, "");
            this.SourcesList.Add(q);

            // In the linked form, the first query's name, SQL and field come first, then the
            // second query's name, SQL and field. Here Document's CardCode pairs with
            // BusinessPartner's CardCode, and the next entry chains BusinessPartner to
            // BPHouseBankAccounts on BankCode.
            q = new SqlSourceParam("Document", Document, "CardCode", "BusinessPartner", BusinessPartner, "CardCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("BusinessPartner", BusinessPartner, "BankCode", "BPHouseBankAccounts", BPHouseBankAccounts, "BankCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("BillToAddress", BillToAddress, "");
            this.SourcesList.Add(q);

            // Document links to two address queries on different fields: PayToCode pairs with
            // BillToPayCodeAddress.Address and ShipToCode pairs with ShipToAddress.Address.
            // BillToAddress, added above, stands alone.
            q = new SqlSourceParam("Document", Document, "PayToCode", "BillToPayCodeAddress", BillToPayCodeAddress, "Address");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "ShipToCode", "ShipToAddress", ShipToAddress, "Address");
            this.SourcesList.Add(q);

            // Document also appears once as a standalone entry, besides being the first query of
            // most linked entries.
            q = new SqlSourceParam("Document", Document, "");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "Series", "Series", Series, "Series");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentChannelBP", DocumentChannelBP, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentContactPerson", DocumentContactPerson, "DocEntry");
            this.SourcesList.Add(q);

            // The field names on the two sides differ where the tables do: OwnerCode pairs with
            // empID, PeyMethod with PayMethCod, and Project with PrjCode.
            q = new SqlSourceParam("Document", Document, "OwnerCode", "DocumentOwner", DocumentOwner, "empID");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentFirstTextLines", DocumentFirstTextLines, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "PeyMethod", "DocumentPaymentMethod", DocumentPaymentMethod, "PayMethCod");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "GroupNum", "DocumentPaymentTerm", DocumentPaymentTerm, "GroupNum");
            this.SourcesList.Add(q);

            // This is a second-level link. DocumentPaymentTerm, the second query of the previous
            // entry, is the first query here and pairs with DocumentPaymentDetails on DocEntry.
            q = new SqlSourceParam("DocumentPaymentTerm", DocumentPaymentTerm, "DocEntry", "DocumentPaymentDetails", DocumentPaymentDetails, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "Project", "DocumentProject", DocumentProject, "PrjCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "SlpCode", "DocumentEmployee", DocumentEmployee, "SlpCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "TrnspCode", "DocumentShippingType", DocumentShippingType, "TrnspCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentExpenses", DocumentExpenses, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentInstallments", DocumentInstallments, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDeliveryPackages", DocumentDeliveryPackages, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentItemsInPackage", DocumentItemsInPackage, "DocEntry");
            this.SourcesList.Add(q);

            // DocumentPackageDetails is registered twice: here from Document on DocEntry, and
            // later from DocumentPackages on PackageNum.
            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentPackageDetails", DocumentPackageDetails, "DocEntry");
            this.SourcesList.Add(q);

            // This Row link sits among the document-level entries and uses the name
            // RowBinLocation_90 rather than the variable's name. Row's LineNum pairs with
            // DocLineNum.
            q = new SqlSourceParam("Row", Row, "LineNum", "RowBinLocation_90", RowBinLocation, "DocLineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentWithExpDpmVatSum", DocumentWithExpDpmVatSum, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDownPayment", DocumentDownPayment, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDrawnDownPayments", DocumentDrawnDownPayments, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentTaxExtension", DocumentTaxExtension, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentVATTransactions", DocumentVATTransactions, "DocEntry");
            this.SourcesList.Add(q);

            // OpenOrderQuantities is linked at two levels: here Document.DocEntry pairs with
            // ThisEntry, and further down Row.LineNum pairs with ThisLine.
            q = new SqlSourceParam("Document", Document, "DocEntry", "OpenOrderQuantities", OpenOrderQuantities, "ThisEntry");
            this.SourcesList.Add(q);

            // Row is the line query of the document. The entries after it that begin with Row link
            // to it through its LineNum or VisOrder.
            q = new SqlSourceParam("Document", Document, "DocEntry", "Row", Row, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "DocumentPackages", DocumentPackages, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("DocumentPackages", DocumentPackages, "PackageNum", "DocumentPackageDetails", DocumentPackageDetails, "PackageNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowItems", RowItems, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowVAT", RowVAT, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowWithholdingTax", RowWithholdingTax, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowExpenses", RowExpenses, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowBatchNumbers", RowBatchNumbers, "LineNum");
            this.SourcesList.Add(q);

            // The batch and serial masters sit at the third level. Document links to Row, Row
            // links to RowBatchNumbers or RowSerialNumbers on LineNum, and those link to the
            // master query on AbsEntry.
            q = new SqlSourceParam("RowBatchNumbers", RowBatchNumbers, "AbsEntry", "BatchNumbersMaster", BatchNumbersMaster, "AbsEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowSerialNumbers", RowSerialNumbers, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("RowSerialNumbers", RowSerialNumbers, "AbsEntry", "SerialNumbersMaster", SerialNumbersMaster, "AbsEntry");
            this.SourcesList.Add(q);

            // Subtotal text pairs the row's VisOrder, not its LineNum, with AftLineNum.
            q = new SqlSourceParam("Row", Row, "VisOrder", "RowSubtotalText", RowSubtotalText, "AftLineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "OpenOrderQuantities", OpenOrderQuantities, "ThisLine");
            this.SourcesList.Add(q);

            // StockProductionOrder is added standalone with no link field.
            q = new SqlSourceParam("StockProductionOrder", StockProductionOrder, "");
            this.SourcesList.Add(q);

            // Row's LineNum pairs here with ThisLineNum on RowBaseDocument.
            q = new SqlSourceParam("Row", Row, "LineNum", "RowBaseDocument", RowBaseDocument, "ThisLineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowItemUOMGroup", RowItemUOMGroup, "LineNum");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "LineNum", "RowItemUOM", RowItemUOM, "LineNum");
            this.SourcesList.Add(q);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. For each entry, in SourcesList order,
        /// it adds a new SqlSourceParam rebuilt from the entry's eight properties, so the added
        /// objects are not the ones stored here. The sources argument must not be null while
        /// SourcesList has entries.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam p in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(p.QueryName, p.QueryString,
                    p.LinkFld, p.QueryName2, p.QueryString2, p.LinkFld2, p.myFormType, p.myFormDesc));
            }
        }

        public string Category
        {
            get
            {
                return "DOC";
            }
        }

        public string DataSourceName
        {
            get
            {
                return "Document_90";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// Builds the parameters on the first call from validFormTypes and the current SourcesList,
        /// then caches them. Replacing the list later through SetSources does not change what this
        /// returns.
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
        /// Returns the stored list itself, not a copy, so a caller's changes to it also change what
        /// AddSource copies.
        /// </summary>
        public List<SqlSourceParam> GetSources()
        {
            return this.SourcesList;
        }

        /// <summary>
        /// Replaces the list reference without copying it. If src is null, AddSource throws when it
        /// iterates.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
