/*
 * Registers a FIN data source that links a "Movements" query to an "AP_Invoice_Description" query
 * on "TransID"; both are loaded from the AccountMovements2 query location. The constructor also
 * registers form type "804". GetValidParameters builds the parameter list from that form type and
 * the source pair once, then returns the cached dictionary.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class AccountMovements2 : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public AccountMovements2()
    {
      string MyQueryName = "Movements";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements2", MyQueryName);
      string MyQueryName2 = "AP_Invoice_Description";
      string qry2 = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements2", MyQueryName2);
      // Both link fields are "TransID", so detail rows are matched to movements by that column.
      // The last two arguments, form type and form description, are left empty.
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "TransID", MyQueryName2, qry2, "TransID", "", "");
      SourcesList.Add(sqlSources);
      validFormTypes.Add("804", new LDFormType("804"));
    }

    public UserPermission UserPermission
    {
      // Shares its permission key and description with AccountMovements and BPAccountMovements.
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
      get { return "AccountMovements2"; }
    }

    public Dictionary<string, LDFormType> GetValidFormTypes()
    {
      return validFormTypes;
    }

    /// <summary>
    /// Helper.GetValidParams runs only on the first call; every later call returns the same
    /// dictionary instance.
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
    /// Returns the live list, so changes made by the caller alter this source's entries.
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
