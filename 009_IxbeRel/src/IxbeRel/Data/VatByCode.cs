/*
 * Registers a FIN data source consisting of the single "VatByCode" query from the Vat query
 * location, loaded without any version check. It has no linked second query and no form types.
 * GetValidParameters therefore derives parameters from the empty form type dictionary and this one
 * entry on its first call and caches them.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class VatByCode : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public VatByCode()
    {
      string MyQueryName = "VatByCode";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.Vat", MyQueryName);

      // The empty strings leave the second query, both link fields, the form type and the
      // description unset.
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);
    }

    public UserPermission UserPermission
    {
      get { return new UserPermission("TALLANIX_D_VAT", "VAT"); }
    }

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
      get { return "VatByCode"; }
    }

    public Dictionary<string, LDFormType> GetValidFormTypes()
    {
      return validFormTypes;
    }

    /// <summary>
    /// Later SetSources calls leave the cached result unchanged because paramsSet stays true.
    /// </summary>
    public Dictionary<string, LDParam> GetValidParameters()
    {
      if (!paramsSet)
      {
        validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
        paramsSet = true;
      }
      return validParameters;
    }


    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<SqlSourceParam> GetSources()
    {
      return SourcesList;
    }

    public void SetSources(List<SqlSourceParam> src)
    {
      SourcesList = src;
    }
  }
}
