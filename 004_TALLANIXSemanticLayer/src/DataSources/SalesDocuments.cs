/*
 * Registers a single standalone SalesDocuments query for the "SAR" category. It is loaded from the
 * "EvnoDor.DataSources.SAR.SalesDocuments" resource set, with ".hana" appended to that name on
 * HANA. Unlike the other data sources shown, it returns a UserPermission. Otherwise it follows the
 * same pattern: AddSource copies entries out, GetSources and SetSources share the list itself, and
 * GetValidParameters computes once and caches.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;
using SwissAddonFramework;
namespace TALLANIX.SemanticLayer.DataSources
{
public sealed class SalesDocuments:ISqlDataSource
{
	public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
	public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
	public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
	public bool paramsSet = false;

	public SalesDocuments()
	{
		var dataSourceName = "EvnoDor.DataSources.SAR.SalesDocuments";

		if (Global.DbType == Global.DATABASE.HANA)
			dataSourceName = dataSourceName + ".hana";

		string SalesDocuments = Helper.GetRessource(dataSourceName, "SalesDocuments");

		// Empty link fields mark SalesDocuments as a standalone entry with no second query.
		SqlSourceParam newSP = new SqlSourceParam("SalesDocuments", SalesDocuments, "", "", "", "", "", "");
		this.SourcesList.Add(newSP);
	}


	#region Implement of IDataSource

		public UserPermission UserPermission
		{
			get
			{
				// Builds a new UserPermission object on each read, with the arguments
				// "SWALDSAR_SalesDoc" and "Sales Documents".
				return new UserPermission("SWALDSAR_SalesDoc", "Sales Documents");
			}
		}

	public void AddSource(List<SqlSourceParam> sources)
	{
		foreach (SqlSourceParam sp in SourcesList)
		{
			sources.Add(new SqlSourceParam(sp.QueryName, sp.QueryString, sp.LinkFld, sp.QueryName2, sp.QueryString2, sp.LinkFld2, sp.myFormType, sp.myFormDesc));
		}
	}

	public string Category
	{
		get { return "SAR"; }
	}

	public string DataSourceName
	{
		get { return "SalesDocuments"; }
	}

	public Dictionary<string, LDFormType> GetValidFormTypes()
	{
		return this.validFormTypes;
	}

	public Dictionary<string, LDParam> GetValidParameters()
	{
		// SetSources does not clear paramsSet, so only the first call reads SourcesList and
		// validFormTypes.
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
		// Returns the list itself rather than a copy, so caller edits affect later AddSource
		// calls.
		return this.SourcesList;
	}

	public void SetSources(List<SqlSourceParam> src)
	{
		this.SourcesList = src;
	}
}



}
