/*
 * Builds the full document query graph for the "DOC" category. Query texts come from the
 * "EvnoDor.DataSources.DOC" resource set or, on HANA, from that name with ".hana" appended. The
 * constructor registers a few standalone queries plus pairs that hang related queries off Document
 * (by DocEntry or a code field), off Row (mostly by LineNum), and off intermediate queries such as
 * BusinessPartner, RowVAT, RowBatchNumbers and RowSerialNumbers. This gives chains such as
 * Document, BusinessPartner, BPGroupCode. AddSource hands out copies of the entries, GetSources
 * and SetSources expose the list itself, and GetValidParameters computes parameters from it once
 * and caches them.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;
using SwissAddonFramework;
namespace TALLANIX.SemanticLayer.DataSources
{
public sealed class Document_88WithBin:ISqlDataSource
{
	/// <summary>
	/// Entry order follows the constructor. Some second queries appear in more than one entry, such
	/// as OpenOrderQuantities and DocumentPackageDetails, each time with a different first query or
	/// field.
	/// </summary>
	public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
	/// <summary>
	/// Nothing in this class adds to this dictionary. It stays empty unless a caller fills this
	/// public field before the first GetValidParameters call.
	/// </summary>
	public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
	public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
	/// <summary>
	/// Becomes true after the first GetValidParameters call and is not reset anywhere in this
	/// class.
	/// </summary>
	public bool paramsSet = false;

	public Document_88WithBin()
	{
		string dataSourceName = "EvnoDor.DataSources.DOC";
		// The HANA check runs before any resource is read, so every query below comes from the
		// same resource set.
		if (Global.DbType == Global.DATABASE.HANA)
			dataSourceName = dataSourceName + ".hana";

		string DocumentPrepare = Helper.GetRessource(dataSourceName, "DocumentPrepare");
		string BillToAddress = Helper.GetRessource(dataSourceName, "BillToAddress");
		string BillToPayCodeAddress = Helper.GetRessource(dataSourceName, "BillToPayCodeAddress");
		string BPGroupCode = Helper.GetRessource(dataSourceName, "BPGroupCode");
		string BPHouseBankAccounts = Helper.GetRessource(dataSourceName, "BPHouseBankAccounts");
		string BusinessPartner = Helper.GetRessource(dataSourceName, "BusinessPartner");
		string Document = Helper.GetRessource(dataSourceName, "Document");
		string DocumentChannelBP = Helper.GetRessource(dataSourceName, "DocumentChannelBP");
		string DocumentContactPerson = Helper.GetRessource(dataSourceName, "DocumentContactPerson");
		string DocumentDeliveryPackages = Helper.GetRessource(dataSourceName, "DocumentDeliveryPackages");
		string DocumentDownPayment_88 = Helper.GetRessource(dataSourceName, "DocumentDownPayment_88");
		string DocumentDpmVatSum = Helper.GetRessource(dataSourceName, "DocumentDpmVatSum");
		string DocumentDrawnDownPayments = Helper.GetRessource(dataSourceName, "DocumentDrawnDownPayments");
		string DocumentEmployee = Helper.GetRessource(dataSourceName, "DocumentEmployee");
		string DocumentExpenses = Helper.GetRessource(dataSourceName, "DocumentExpenses");
		string DocumentExpVatSum = Helper.GetRessource(dataSourceName, "DocumentExpVatSum");
		string DocumentFirstTextLines = Helper.GetRessource(dataSourceName, "DocumentFirstTextLines");
		string DocumentInstallments = Helper.GetRessource(dataSourceName, "DocumentInstallments");
		string DocumentItemsInPackage = Helper.GetRessource(dataSourceName, "DocumentItemsInPackage");
		string DocumentOwner = Helper.GetRessource(dataSourceName, "DocumentOwner");
		string DocumentPackageDetails = Helper.GetRessource(dataSourceName, "DocumentPackageDetails");
		string DocumentPackages = Helper.GetRessource(dataSourceName, "DocumentPackages");
		string DocumentPaymentDetails = Helper.GetRessource(dataSourceName, "DocumentPaymentDetails");
		string DocumentPaymentMethod = Helper.GetRessource(dataSourceName, "DocumentPaymentMethod");
		string DocumentPaymentTerm = Helper.GetRessource(dataSourceName, "DocumentPaymentTerm");
		string DocumentProject = Helper.GetRessource(dataSourceName, "DocumentProject");
		string DocumentShippingType = Helper.GetRessource(dataSourceName, "DocumentShippingType");
		string DocumentTaxExtension = Helper.GetRessource(dataSourceName, "DocumentTaxExtension");
		string DocumentVATTransactions = Helper.GetRessource(dataSourceName, "DocumentVATTransactions");
		string DocumentVatSum = Helper.GetRessource(dataSourceName, "DocumentVatSum");
		string DocumentWithExpDpmVatSum = Helper.GetRessource(dataSourceName, "DocumentWithExpDpmVatSum");
		string DocumentWithExpVatSum = Helper.GetRessource(dataSourceName, "DocumentWithExpVatSum");
		string OpenOrderQuantities = Helper.GetRessource(dataSourceName, "OpenOrderQuantities");
		string Row = Helper.GetRessource(dataSourceName, "Row");
		string RowBaseDocDetails = Helper.GetRessource(dataSourceName, "RowBaseDocDetails");
		string RowBaseDocument = Helper.GetRessource(dataSourceName, "RowBaseDocument");
		// Resource keys and registered names can differ. RowBatchNumbers and RowSerialNumbers are
		// read from keys ending in _88, while the entries below name them without that suffix.
		string RowBatchNumbers = Helper.GetRessource(dataSourceName, "RowBatchNumbers_88");
		string RowBinLocation = Helper.GetRessource(dataSourceName, "RowBinLocation");
		string BatchNumbersMaster = Helper.GetRessource(dataSourceName, "BatchNumbersMaster");
		string RowExpenses = Helper.GetRessource(dataSourceName, "RowExpenses");
		string RowItemGroup = Helper.GetRessource(dataSourceName, "RowItemGroup");
		string RowItems = Helper.GetRessource(dataSourceName, "RowItems");
		string RowSalesTaxAuthorities = Helper.GetRessource(dataSourceName, "RowSalesTaxAuthorities");
		string RowSalesTaxAuthoritiesLines = Helper.GetRessource(dataSourceName, "RowSalesTaxAuthoritiesLines");
		string RowSalesTaxAuthoritiesType = Helper.GetRessource(dataSourceName, "RowSalesTaxAuthoritiesType");
		string RowSalesTaxCodes = Helper.GetRessource(dataSourceName, "RowSalesTaxCodes");
		string RowSerialNumbers = Helper.GetRessource(dataSourceName, "RowSerialNumbers_88");
		string SerialNumbersMaster = Helper.GetRessource(dataSourceName, "SerialNumbersMaster");
		string RowSubtotalText = Helper.GetRessource(dataSourceName, "RowSubtotalText");
		string RowVAT = Helper.GetRessource(dataSourceName, "RowVAT");
		string RowWithholdingTax = Helper.GetRessource(dataSourceName, "RowWithholdingTax");
		string Series = Helper.GetRessource(dataSourceName, "Series");
		string ShipToAddress = Helper.GetRessource(dataSourceName, "ShipToAddress");
		string StockProductionOrder = Helper.GetRessource(dataSourceName, "StockProductionOrder");
		// Read from key Addresses_88 and registered later under that same name, Addresses_88.
		string Addresses = Helper.GetRessource(dataSourceName, "Addresses_88");
		string DocumentUnPrepare = Helper.GetRessource(dataSourceName, "DocumentUnPrepare");
		string RowItemUOM = Helper.GetRessource(dataSourceName, "RowItemUOM");
		string RowItemUOMGroup = Helper.GetRessource(dataSourceName, "RowItemUOMGroup");


		// An entry with empty link fields stands alone. A paired entry lists the first query's
		// name and text, its link field, the second query's name and text, and the second query's
		// field, then an empty form type and description. This is the same order AddSource reads
		// them back.
		SqlSourceParam newSP = new SqlSourceParam("DocumentPrepare", DocumentPrepare, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		// Starts a chain: Document.CardCode is paired with BusinessPartner.CardCode. The next two
		// entries then hang BPGroupCode (on GroupCode) and BPHouseBankAccounts (on BankCode) off
		// BusinessPartner.
		newSP = new SqlSourceParam("Document", Document, "CardCode", "BusinessPartner", BusinessPartner, "CardCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("BusinessPartner", BusinessPartner, "GroupCode", "BPGroupCode", BPGroupCode, "GroupCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("BusinessPartner", BusinessPartner, "BankCode", "BPHouseBankAccounts", BPHouseBankAccounts, "BankCode", "", "");
		this.SourcesList.Add(newSP);
		// BillToAddress is registered with no link. The pay-to and ship-to entries below link
		// Document's PayToCode and ShipToCode to the Address field of their second query.
		newSP = new SqlSourceParam("BillToAddress", BillToAddress, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "PayToCode", "BillToPayCodeAddress", BillToPayCodeAddress, "Address", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "ShipToCode", "ShipToAddress", ShipToAddress, "Address", "", "");
		this.SourcesList.Add(newSP);
		// Document appears here as a standalone entry, alongside the many entries where it is the
		// first query of a pair.
		newSP = new SqlSourceParam("Document", Document, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "Series", "Series", Series, "Series", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentChannelBP", DocumentChannelBP, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentContactPerson", DocumentContactPerson, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "OwnerCode", "DocumentOwner", DocumentOwner, "empID", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentFirstTextLines", DocumentFirstTextLines, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "PeyMethod", "DocumentPaymentMethod", DocumentPaymentMethod, "PayMethCod", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "GroupNum", "DocumentPaymentTerm", DocumentPaymentTerm, "GroupNum", "", "");
		this.SourcesList.Add(newSP);
		// Payment details hang off DocumentPaymentTerm rather than Document, matched by DocEntry
		// on both sides.
		newSP = new SqlSourceParam("DocumentPaymentTerm", DocumentPaymentTerm, "DocEntry", "DocumentPaymentDetails", DocumentPaymentDetails, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "Project", "DocumentProject", DocumentProject, "PrjCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "SlpCode", "DocumentEmployee", DocumentEmployee, "SlpCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "TrnspCode", "DocumentShippingType", DocumentShippingType, "TrnspCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentExpenses", DocumentExpenses, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentInstallments", DocumentInstallments, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDeliveryPackages", DocumentDeliveryPackages, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentItemsInPackage", DocumentItemsInPackage, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentPackageDetails", DocumentPackageDetails, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentWithExpDpmVatSum", DocumentWithExpDpmVatSum, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		// Registered as DocumentDownPayment although its text comes from resource key
		// DocumentDownPayment_88. The name given here is the one the list carries.
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDownPayment", DocumentDownPayment_88, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentDrawnDownPayments", DocumentDrawnDownPayments, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentTaxExtension", DocumentTaxExtension, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentVATTransactions", DocumentVATTransactions, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		// Pairs Document.DocEntry with OpenOrderQuantities.ThisEntry. A later entry pairs the same
		// query again, this time with Row, matching LineNum to ThisLine.
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "OpenOrderQuantities", OpenOrderQuantities, "ThisEntry", "", "");
		this.SourcesList.Add(newSP);
		// Row becomes the first query for most of the line-level entries that follow, and most of
		// those match LineNum to LineNum.
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "Row", Row, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentPackages", DocumentPackages, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		// DocumentPackageDetails is paired twice: above with Document by DocEntry, and here with
		// DocumentPackages by PackageNum.
		newSP = new SqlSourceParam("DocumentPackages", DocumentPackages, "PackageNum", "DocumentPackageDetails", DocumentPackageDetails, "PackageNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowItems", RowItems, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowItemGroup", RowItemGroup, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowItemUOMGroup", RowItemUOMGroup, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowItemUOM", RowItemUOM, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowVAT", RowVAT, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		// RowVAT feeds four lookups. StaCode is used twice, matched against Code in
		// RowSalesTaxAuthorities and against STACode in RowSalesTaxAuthoritiesLines. StcCode goes
		// to Code and staType to AbsId.
		newSP = new SqlSourceParam("RowVAT", RowVAT, "StaCode", "RowSalesTaxAuthorities", RowSalesTaxAuthorities, "Code", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("RowVAT", RowVAT, "StcCode", "RowSalesTaxCodes", RowSalesTaxCodes, "Code", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("RowVAT", RowVAT, "staType", "RowSalesTaxAuthoritiesType", RowSalesTaxAuthoritiesType, "AbsId", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("RowVAT", RowVAT, "StaCode", "RowSalesTaxAuthoritiesLines", RowSalesTaxAuthoritiesLines, "STACode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowWithholdingTax", RowWithholdingTax, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowExpenses", RowExpenses, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowBatchNumbers", RowBatchNumbers, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		// Registered as RowBinLocation_90 although it is loaded from key RowBinLocation. It is
		// matched on DocLineNum rather than LineNum.
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowBinLocation_90", RowBinLocation, "DocLineNum", "", "");
		this.SourcesList.Add(newSP);
		// The batch master links one level below the row entry, by AbsEntry on both sides. The
		// serial master entry further down does the same.
		newSP = new SqlSourceParam("RowBatchNumbers", RowBatchNumbers, "AbsEntry", "BatchNumbersMaster", BatchNumbersMaster, "AbsEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowSerialNumbers", RowSerialNumbers, "LineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("RowSerialNumbers", RowSerialNumbers, "AbsEntry", "SerialNumbersMaster", SerialNumbersMaster, "AbsEntry", "", "");
		this.SourcesList.Add(newSP);
		// Unlike the other Row links, this one uses VisOrder, matched against AftLineNum in
		// RowSubtotalText.
		newSP = new SqlSourceParam("Row", Row, "VisOrder", "RowSubtotalText", RowSubtotalText, "AftLineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Row", Row, "LineNum", "OpenOrderQuantities", OpenOrderQuantities, "ThisLine", "", "");
		this.SourcesList.Add(newSP);
		// StockProductionOrder stands alone, with no link to Document or Row.
		newSP = new SqlSourceParam("StockProductionOrder", StockProductionOrder, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		// Matches Row.LineNum against RowBaseDocument.ThisLineNum rather than a LineNum field.
		newSP = new SqlSourceParam("Row", Row, "LineNum", "RowBaseDocument", RowBaseDocument, "ThisLineNum", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "Addresses_88", Addresses, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
	}


	#region Implement of IDataSource

		public UserPermission UserPermission
		{
			get
			{
				return null;
			}
		}

	/// <summary>
	/// Adds one new SqlSourceParam per entry in list order, copying each property. The caller's
	/// list gets its own entry objects, separate from this instance's entries. An empty list adds
	/// nothing.
	/// </summary>
	public void AddSource(List<SqlSourceParam> sources)
	{
		foreach (SqlSourceParam sp in SourcesList)
		{
			sources.Add(new SqlSourceParam(sp.QueryName, sp.QueryString, sp.LinkFld, sp.QueryName2, sp.QueryString2, sp.LinkFld2, sp.myFormType, sp.myFormDesc));
		}
	}

	public string Category
	{
		get { return "DOC"; }
	}

	public string DataSourceName
	{
		get { return "Document_88WithBin"; }
	}

	public Dictionary<string, LDFormType> GetValidFormTypes()
	{
		return this.validFormTypes;
	}

	public Dictionary<string, LDParam> GetValidParameters()
	{
		// Computed once. After the first call, SetSources or changes to validFormTypes no longer
		// affect the result because paramsSet stays true.
		if (!paramsSet)
		{
			this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
			this.paramsSet = true;
		}
		return this.validParameters;
	}

	#endregion

	public List<SqlSourceParam> GetSources()
	{
		// Returns the list itself, so caller edits change what AddSource later copies.
		return this.SourcesList;
	}

	public void SetSources(List<SqlSourceParam> src)
	{
		// Replaces the list reference without copying. The constructor's entries are dropped
		// unless src contains them.
		this.SourcesList = src;
	}
}



}
