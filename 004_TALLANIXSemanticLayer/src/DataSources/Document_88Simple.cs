/*
 * Registers a fixed set of document queries for the "DOC" category. The constructor loads each
 * query text from the "EvnoDor.DataSources.DOC" resource set and records it in SourcesList, either
 * on its own or paired with a second query through a field on each side. Callers read the list
 * through AddSource, which hands out copies, or GetSources, which returns the list itself.
 * GetValidParameters derives parameters from that list and validFormTypes once and then caches
 * them. The resource set name here gets no ".hana" suffix, so the same texts are read whatever
 * Global.DbType is.
 */
using System;
using System.Collections.Generic;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;
using SwissAddonFramework;
namespace TALLANIX.SemanticLayer.DataSources
{
public sealed class Document_88Simple:ISqlDataSource
{
	/// <summary>
	/// Entries kept in constructor order. AddSource and GetValidParameters both read this list, and
	/// SetSources can replace it wholesale.
	/// </summary>
	public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
	/// <summary>
	/// Nothing in this class adds to this dictionary. It stays empty unless a caller fills this
	/// public field before GetValidParameters first runs.
	/// </summary>
	public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
	public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
	/// <summary>
	/// Becomes true after the first GetValidParameters call, and nothing here sets it back to
	/// false.
	/// </summary>
	public bool paramsSet = false;

	public Document_88Simple()
	{
		int version = B1Connector.GetB1Connector().Company.Version;


		string dataSourceName = "EvnoDor.DataSources.DOC";

		string DocumentPrepare = Helper.GetRessource(dataSourceName, "DocumentPrepare");
		string BPHouseBankAccounts = Helper.GetRessource(dataSourceName, "BPHouseBankAccounts");
		string Document = Helper.GetRessource(dataSourceName, "Document");
		string DocumentContactPerson = Helper.GetRessource(dataSourceName, "DocumentContactPerson");
		string DocumentEmployee = Helper.GetRessource(dataSourceName, "DocumentEmployee");
		string DocumentExpenses = Helper.GetRessource(dataSourceName, "DocumentExpenses");
		string DocumentOwner = Helper.GetRessource(dataSourceName, "DocumentOwner");
		string DocumentPaymentDetails = Helper.GetRessource(dataSourceName, "DocumentPaymentDetails");
		string DocumentPaymentMethod = Helper.GetRessource(dataSourceName, "DocumentPaymentMethod");
		string DocumentPaymentTerm = Helper.GetRessource(dataSourceName, "DocumentPaymentTerm");
		string DocumentWithExpDpmVatSum = Helper.GetRessource(dataSourceName, "DocumentWithExpDpmVatSum");
		string RowSimple = Helper.GetRessource(dataSourceName, "RowSimple");
		string DocumentUnPrepare = Helper.GetRessource(dataSourceName, "DocumentUnPrepare");


		// Standalone entries leave every link argument empty. AddSource rebuilds each entry by
		// passing QueryName, QueryString, LinkFld, QueryName2, QueryString2, LinkFld2, myFormType
		// and myFormDesc in this same argument order.
		SqlSourceParam newSP = new SqlSourceParam("DocumentPrepare", DocumentPrepare, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentContactPerson", DocumentContactPerson, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		// This entry pairs Document's OwnerCode with DocumentOwner's empID, which shows that the
		// two field names need not match.
		newSP = new SqlSourceParam("Document", Document, "OwnerCode", "DocumentOwner", DocumentOwner, "empID", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "PeyMethod", "DocumentPaymentMethod", DocumentPaymentMethod, "PayMethCod", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "GroupNum", "DocumentPaymentTerm", DocumentPaymentTerm, "GroupNum", "", "");
		this.SourcesList.Add(newSP);
		// The first query here is DocumentPaymentTerm rather than Document, so payment details
		// hang off the payment term entry, matched by DocEntry on both sides.
		newSP = new SqlSourceParam("DocumentPaymentTerm", DocumentPaymentTerm, "DocEntry", "DocumentPaymentDetails", DocumentPaymentDetails, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "SlpCode", "DocumentEmployee", DocumentEmployee, "SlpCode", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentExpenses", DocumentExpenses, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "DocumentWithExpDpmVatSum", DocumentWithExpDpmVatSum, "DocEntry", "", "");
		this.SourcesList.Add(newSP);
		newSP = new SqlSourceParam("Document", Document, "DocEntry", "RowSimple", RowSimple, "DocEntry", "", "");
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
	/// Appends one new SqlSourceParam per entry, in list order. The caller's list gets fresh entry
	/// objects, and this instance's entries are left as they were. An empty SourcesList adds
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
		get { return "Document_88Simple"; }
	}

	public Dictionary<string, LDFormType> GetValidFormTypes()
	{
		return this.validFormTypes;
	}

	public Dictionary<string, LDParam> GetValidParameters()
	{
		// Computed on the first call only. Later changes made through SetSources, or to
		// validFormTypes, are not reflected because paramsSet stays true.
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
		// Returns the live list, not a copy. Edits the caller makes show up in later AddSource
		// calls and in a first GetValidParameters call.
		return this.SourcesList;
	}

	public void SetSources(List<SqlSourceParam> src)
	{
		// Stores the given reference as it is. If src is null, the foreach in AddSource throws
		// when it enumerates the list.
		this.SourcesList = src;
	}
}



}
