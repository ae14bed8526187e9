/*
 * Registers a FIN data source for the single "VatCH" query, read from the Vat query location
 * whatever the database version. The constructor adds one unlinked entry and no form type.
 * GetValidParameters runs Helper.GetValidParams once and returns the cached dictionary after that.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class VatCH : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public VatCH()
    {
      string MyQueryName = "VatCH";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.Vat", MyQueryName);

      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);
    }

    /// <summary>
    /// Uses the VAT permission key shared by VatByAccount, VatByCode and VatCH_2010.
    /// </summary>
    public UserPermission UserPermission
    {
      get { return new UserPermission("TALLANIX_D_VAT", "VAT"); }
    }

    /// <summary>
    /// Each call adds new copies, so calling it twice on the same list adds the entry twice.
    /// </summary>
    public void AddSource(List<SqlSourceParam> sources)
    {
      foreach (SqlSourceParam source in SourcesList)
      {
        sources.Add(new SqlSourceParam(source.QueryName, source.QueryString, source.LinkFld, source.QueryName2, source.QueryString2, source.LinkFld2, source.myFormType, source.myFormDesc));
      }
    }

    public string Category
    {
      get { return "FIN"; }
    }

    public string DataSourceName
    {
      get { return "VatCH"; }
    }

    public Dictionary<string, LDFormType> GetValidFormTypes()
    {
      return validFormTypes;
    }

    public Dictionary<string, LDParam> GetValidParameters()
    {
      if (!paramsSet)
      {
        validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
        paramsSet = true;
      }
      return validParameters;
    }


    public List<SqlSourceParam> GetSources()
    {
      return SourcesList;
    }

    /// <summary>
    /// Adopts the list by reference; validParameters is not rebuilt if it was already computed.
    /// </summary>
    public void SetSources(List<SqlSourceParam> src)
    {
      SourcesList = src;
    }
  }
}
