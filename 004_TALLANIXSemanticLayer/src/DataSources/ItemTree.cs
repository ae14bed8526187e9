/*
 * Registers one standalone query, ItemTree, for the "PRD" category under the data source name
 * "BillOfMaterial". Its text is read from the "EvnoDor.DataSources.PRD" resource set, or from that
 * name with ".hana" appended on HANA. AddSource copies the entry out, GetSources and SetSources
 * expose or replace the list itself, and GetValidParameters derives parameters once and caches
 * them.
 */
using System;
using System.Collections.Generic;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;
using SwissAddonFramework;
namespace TALLANIX.SemanticLayer.DataSources
{
public sealed class ItemTree:ISqlDataSource
{
	public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
	public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
	public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
	public bool paramsSet = false;

	public ItemTree()
	{
		int version = B1Connector.GetB1Connector().Company.Version;

		string dataSourceName = "EvnoDor.DataSources.PRD";

		if (Global.DbType == Global.DATABASE.HANA)
			dataSourceName = dataSourceName + ".hana";


		string ItemTree = Helper.GetRessource(dataSourceName, "ItemTree");



		// All link fields are empty, so ItemTree stands alone and is paired with no other query.
		SqlSourceParam newSP = new SqlSourceParam("ItemTree", ItemTree, "", "", "", "", "", "");
		SourcesList.Add(newSP);

	}

	#region Implement of IDataSource

		public UserPermission UserPermission
		{
			get
			{
				// No permission is attached to this data source, so callers receive null.
				return null;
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
		get { return "PRD"; }
	}

	public string DataSourceName
	{
		get { return "BillOfMaterial"; }
	}

	public Dictionary<string, LDFormType> GetValidFormTypes()
	{
		return this.validFormTypes;
	}

	public Dictionary<string, LDParam> GetValidParameters()
	{
		// Cached after the first call. A later SetSources or change to validFormTypes does not
		// change the returned dictionary.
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
		return this.SourcesList;
	}

	public void SetSources(List<SqlSourceParam> src)
	{
		// Replaces the list without copying, so the ItemTree entry is dropped unless src contains
		// it.
		this.SourcesList = src;
	}
}



}
