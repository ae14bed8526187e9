/*
 * Registers a FIN data source that links a "GPHeader" query to a "GPDetails" query on "ShortName".
 * Both are read from the AccountMovements query location rather than a location of their own.
 * Unlike the two account movement sources, it adds no form type. validFormTypes therefore stays
 * empty when GetValidParameters passes it to Helper.GetValidParams together with the sources.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class BPAccountMovements : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public BPAccountMovements()
    {
      string MyQueryName = "GPHeader";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements", MyQueryName);
      string MyQueryName2 = "GPDetails";
      string qry2 = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements", MyQueryName2);
      // QueryName becomes "GPHeader" and QueryName2 "GPDetails"; form type and description are
      // empty strings.
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "ShortName", MyQueryName2, qry2, "ShortName", "", "");
      SourcesList.Add(sqlSources);
    }

    public UserPermission UserPermission
    {
      // Builds a new UserPermission on each read, with the same key as the account movement
      // sources.
      get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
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
      get { return "BPAccountMovements"; }
    }

    public Dictionary<string, LDFormType> GetValidFormTypes()
    {
      return validFormTypes;
    }

    /// <summary>
    /// The paramsSet flag makes this compute once per instance; a later SetSources call does not
    /// trigger a recomputation.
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
