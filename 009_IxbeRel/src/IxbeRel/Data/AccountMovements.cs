/*
 * Registers an SQL data source in the FIN category that pairs an "AccountHeader" query with an
 * "AccountDetails" query. Helper.GetRessource reads both from the AccountMovements query location,
 * and they are linked on the "Account" field. The constructor fills SourcesList and registers the
 * single form type "804". Callers then read the sources through GetSources or AddSource. On its
 * first call, GetValidParameters derives the parameter set from those two collections and caches
 * it.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class AccountMovements : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    /// <summary>
    /// Keyed by form type code; only "804" is added here, and GetValidFormTypes hands out this same
    /// instance.
    /// </summary>
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    /// <summary>
    /// Set once GetValidParameters has filled validParameters; while it is true, later changes to
    /// SourcesList or validFormTypes are not reflected in the returned parameters.
    /// </summary>
    public bool paramsSet = false;

    public AccountMovements()
    {
      string MyQueryName = "AccountHeader";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements", MyQueryName);
      string MyQueryName2 = "AccountDetails";
      string qry2 = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements", MyQueryName2);
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "Account", MyQueryName2, qry2, "Account", "", "");
      SourcesList.Add(sqlSources);
      validFormTypes.Add("804", new LDFormType("804"));
    }

    public UserPermission UserPermission
    {
      get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
    }

    /// <summary>
    /// Appends a fresh SqlSourceParam for each entry, copying all eight fields, so the caller's
    /// list gets new objects rather than this instance's entries.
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
      get { return "AccountMovements"; }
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
    /// Replaces the list reference without copying it; if GetValidParameters has already run, the
    /// cached parameters stay as they were.
    /// </summary>
    public void SetSources(List<SqlSourceParam> src)
    {
      SourcesList = src;
    }
  }
}
