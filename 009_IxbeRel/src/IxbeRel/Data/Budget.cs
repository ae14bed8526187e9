/*
 * Registers a FIN data source backed by one "Budget" query from the Budget query location, with no
 * second query and no link fields. validFormTypes is never filled. GetValidParameters therefore
 * hands an empty form type dictionary and the single source to Helper.GetValidParams, caching the
 * result after the first call.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class Budget : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public Budget()
    {
      string MyQueryName = "Budget";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.Budget", MyQueryName);
      // Only the first two arguments carry values; the second query, both link fields, the form
      // type and the description are left as empty strings.
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);
    }

    public UserPermission UserPermission
    {
      get { return new UserPermission("TALLANIX_D_Budget", "Budget"); }
    }

    /// <summary>
    /// Copies each entry into a new SqlSourceParam before adding it, so the caller receives
    /// separate objects from this source's own list.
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
      get { return "Budget"; }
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
    /// Takes the given list as is, with no copy and no reset of paramsSet.
    /// </summary>
    public void SetSources(List<SqlSourceParam> src)
    {
      SourcesList = src;
    }
  }
}
