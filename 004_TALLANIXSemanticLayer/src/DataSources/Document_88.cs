namespace TALLANIX.SemanticLayer.DataSources
{
    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using TALLANIX.SemanticLayer.Util;
    using SwissAddonFramework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Sales-document data source. Each SqlSourceParam joins a parent query, through its link
    /// field, to a child query on the child's key field. An entry with empty link fields stands
    /// alone and joins nothing.
    /// </summary>
    public sealed class Document_88 : ISqlDataSource, IDataSource
    {
        /// <summary>
        /// Set once the valid parameters have been built, so GetValidParameters builds them only on
        /// its first call.
        /// </summary>
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public Document_88()
        {
            // From version 880000 up, the "88" resource variants are used; anything lower uses
            // "2007". For example, 880000 gives "88" and 870000 gives "2007".
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            int num = company.Version;
            string str = "";
            if (num >= 880000)
            {
                str = "88";
            }
            else
            {
                str = "2007";
            }
            // On HANA the resource set name becomes "EvnoDor.DataSources.DOC.hana", so every
            // query text below comes from the HANA variant.
            string str2 = "EvnoDor.DataSources.DOC";
            if (Global.DbType == Global.DATABASE.HANA)
            {
                str2 = str2 + ".hana";
            }
            string ressource = Helper.GetRessource(str2, "DocumentPrepare");
            string str4 = Helper.GetRessource(str2, "BillToAddress");
            string str5 = Helper.GetRessource(str2, "BillToPayCodeAddress");
            string str6 = Helper.GetRessource(str2, "BPGroupCode");
            string str7 = Helper.GetRessource(str2, "BPHouseBankAccounts");
            string str8 = Helper.GetRessource(str2, "BusinessPartner");
            string str9 = Helper.GetRessource(str2, "Document");
            string str10 = Helper.GetRessource(str2, "DocumentChannelBP");
            string str11 = Helper.GetRessource(str2, "DocumentContactPerson");
            string str12 = Helper.GetRessource(str2, "DocumentDeliveryPackages");
            // The version suffix picks the down payment, batch number and serial number queries,
            // e.g. "DocumentDownPayment_88".
            string str13 = Helper.GetRessource(str2, "DocumentDownPayment_" + str);
            Helper.GetRessource(str2, "DocumentDpmVatSum");
            string str14 = Helper.GetRessource(str2, "DocumentDrawnDownPayments");
            string str15 = Helper.GetRessource(str2, "DocumentEmployee");
            string str16 = Helper.GetRessource(str2, "DocumentExpenses");
            Helper.GetRessource(str2, "DocumentExpVatSum");
            string str17 = Helper.GetRessource(str2, "DocumentFirstTextLines");
            string str18 = Helper.GetRessource(str2, "DocumentInstallments");
            string str19 = Helper.GetRessource(str2, "DocumentItemsInPackage");
            string str20 = Helper.GetRessource(str2, "DocumentOwner");
            string str21 = Helper.GetRessource(str2, "DocumentPackageDetails");
            string str22 = Helper.GetRessource(str2, "DocumentPackages");
            string str23 = Helper.GetRessource(str2, "DocumentPaymentDetails");
            string str24 = Helper.GetRessource(str2, "DocumentPaymentMethod");
            string str25 = Helper.GetRessource(str2, "DocumentPaymentTerm");
            string str26 = Helper.GetRessource(str2, "DocumentProject");
            string str27 = Helper.GetRessource(str2, "DocumentShippingType");
            string str28 = Helper.GetRessource(str2, "DocumentTaxExtension");
            string str29 = Helper.GetRessource(str2, "DocumentVATTransactions");
            Helper.GetRessource(str2, "DocumentVatSum");
            string str30 = Helper.GetRessource(str2, "DocumentWithExpDpmVatSum");
            Helper.GetRessource(str2, "DocumentWithExpVatSum");
            string str31 = Helper.GetRessource(str2, "OpenOrderQuantities");
            string str32 = Helper.GetRessource(str2, "Row");
            Helper.GetRessource(str2, "RowBaseDocDetails");
            string str33 = Helper.GetRessource(str2, "RowBaseDocument");
            string str34 = Helper.GetRessource(str2, "RowBatchNumbers_" + str);
            string str35 = Helper.GetRessource(str2, "BatchNumbersMaster");
            string str36 = Helper.GetRessource(str2, "RowExpenses");
            string str37 = Helper.GetRessource(str2, "RowItemGroup");
            string str38 = Helper.GetRessource(str2, "RowItems");
            string str39 = Helper.GetRessource(str2, "RowSalesTaxAuthorities");
            string str40 = Helper.GetRessource(str2, "RowSalesTaxAuthoritiesLines");
            string str41 = Helper.GetRessource(str2, "RowSalesTaxAuthoritiesType");
            string str42 = Helper.GetRessource(str2, "RowSalesTaxCodes");
            string str43 = Helper.GetRessource(str2, "RowSerialNumbers_" + str);
            string str44 = Helper.GetRessource(str2, "SerialNumbersMaster");
            string str45 = Helper.GetRessource(str2, "RowSubtotalText");
            string str46 = Helper.GetRessource(str2, "RowVAT");
            string str47 = Helper.GetRessource(str2, "RowWithholdingTax");
            string str48 = Helper.GetRessource(str2, "Series");
            string str49 = Helper.GetRessource(str2, "ShipToAddress");
            string str50 = Helper.GetRessource(str2, "StockProductionOrder");
            // Always loaded, but linked only when the suffix is "88".
            string str51 = Helper.GetRessource(str2, "Addresses_88");
            Helper.GetRessource(str2, "DocumentUnPrepare");
            // Added first, with no link fields, so it runs as a standalone query rather than a
            // join.
            SqlSourceParam item = new SqlSourceParam("DocumentPrepare", ressource, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            // Every entry carries its own copy of the parent query text, so the Document query
            // text appears once per link below.
            item = new SqlSourceParam("Document", str9, "CardCode", "BusinessPartner", str8, "CardCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartner", str8, "GroupCode", "BPGroupCode", str6, "GroupCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BusinessPartner", str8, "BankCode", "BPHouseBankAccounts", str7, "BankCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("BillToAddress", str4, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "PayToCode", "BillToPayCodeAddress", str5, "Address", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "ShipToCode", "ShipToAddress", str49, "Address", "", "");
            this.SourcesList.Add(item);
            // Document is also listed unlinked, next to its many linked entries.
            item = new SqlSourceParam("Document", str9, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "Series", "Series", str48, "Series", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentChannelBP", str10, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentContactPerson", str11, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "OwnerCode", "DocumentOwner", str20, "empID", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentFirstTextLines", str17, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "PeyMethod", "DocumentPaymentMethod", str24, "PayMethCod", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "GroupNum", "DocumentPaymentTerm", str25, "GroupNum", "", "");
            this.SourcesList.Add(item);
            // The parent here is DocumentPaymentTerm, not Document, so payment details hang below
            // the payment term.
            item = new SqlSourceParam("DocumentPaymentTerm", str25, "DocEntry", "DocumentPaymentDetails", str23, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "Project", "DocumentProject", str26, "PrjCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "SlpCode", "DocumentEmployee", str15, "SlpCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "TrnspCode", "DocumentShippingType", str27, "TrnspCode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentExpenses", str16, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentInstallments", str18, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentDeliveryPackages", str12, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentItemsInPackage", str19, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // DocumentPackageDetails has a second parent. It is reached from Document by DocEntry
            // here and from DocumentPackages by PackageNum further down.
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentPackageDetails", str21, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentWithExpDpmVatSum", str30, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentDownPayment", str13, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentDrawnDownPayments", str14, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentTaxExtension", str28, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentVATTransactions", str29, "DocEntry", "", "");
            this.SourcesList.Add(item);
            // OpenOrderQuantities is joined at document level through ThisEntry. A later entry
            // joins it at line level through ThisLine.
            item = new SqlSourceParam("Document", str9, "DocEntry", "OpenOrderQuantities", str31, "ThisEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "Row", str32, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Document", str9, "DocEntry", "DocumentPackages", str22, "DocEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("DocumentPackages", str22, "PackageNum", "DocumentPackageDetails", str21, "PackageNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowItems", str38, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowItemGroup", str37, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowVAT", str46, "LineNum", "", "");
            this.SourcesList.Add(item);
            // StaCode links to two children whose key fields have different names: Code here and
            // STACode for the authority lines.
            item = new SqlSourceParam("RowVAT", str46, "StaCode", "RowSalesTaxAuthorities", str39, "Code", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", str46, "StcCode", "RowSalesTaxCodes", str42, "Code", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", str46, "staType", "RowSalesTaxAuthoritiesType", str41, "AbsId", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowVAT", str46, "StaCode", "RowSalesTaxAuthoritiesLines", str40, "STACode", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowWithholdingTax", str47, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowExpenses", str36, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowBatchNumbers", str34, "LineNum", "", "");
            this.SourcesList.Add(item);
            // This is a two-step chain, Row to RowBatchNumbers by LineNum, then to the master
            // record by AbsEntry. The serial numbers use the same pattern.
            item = new SqlSourceParam("RowBatchNumbers", str34, "AbsEntry", "BatchNumbersMaster", str35, "AbsEntry", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowSerialNumbers", str43, "LineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("RowSerialNumbers", str43, "AbsEntry", "SerialNumbersMaster", str44, "AbsEntry", "", "");
            this.SourcesList.Add(item);
            // The join uses VisOrder rather than LineNum, matched against AftLineNum on the
            // subtotal text rows.
            item = new SqlSourceParam("Row", str32, "VisOrder", "RowSubtotalText", str45, "AftLineNum", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "OpenOrderQuantities", str31, "ThisLine", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("StockProductionOrder", str50, "", "", "", "", "", "");
            this.SourcesList.Add(item);
            item = new SqlSourceParam("Row", str32, "LineNum", "RowBaseDocument", str33, "ThisLineNum", "", "");
            this.SourcesList.Add(item);
            // Only the "88" branch gets the address link. Below version 880000 there is no
            // Addresses_88 source at all.
            if (str == "88")
            {
                item = new SqlSourceParam("Document", str9, "DocEntry", "Addresses_88", str51, "DocEntry", "", "");
                this.SourcesList.Add(item);
            }
        }

        /// <summary>
        /// Appends new SqlSourceParam objects built from the field values, so the caller's list
        /// never holds the instances kept in SourcesList. The sources argument must not be null.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam param in this.SourcesList)
            {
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

        /// <summary>
        /// Built once from validFormTypes and SourcesList, then cached. Later changes to either
        /// list are not picked up.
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
        /// Replaces the list reference only. Parameters that are already cached are kept and are
        /// not rebuilt from the new list.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }

        /// <summary>
        /// Always null for this source.
        /// </summary>
        public UserPermission UserPermission =>
            null;
    }
}
