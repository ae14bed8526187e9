/*
 * Registers a BAN category data source made of two unrelated queries, "Wizard" and "WizardErrors",
 * both read from the PaymentOverview query location. Neither entry has a second query or link
 * field, so they stand as separate result sets. No form type is registered. On its first call,
 * GetValidParameters derives parameters from the empty form type dictionary and both entries and
 * caches them.
 */
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class PaymentOverview : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public PaymentOverview()
    {
      string MyQueryName = "Wizard";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.PaymentOverview", MyQueryName);
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);

      // MyQueryName, qry and sqlSources are reused here; the first entry was already added to the
      // list, so overwriting these variables does not change it.
      MyQueryName = "WizardErrors";
      qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.PaymentOverview", MyQueryName);
      sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);
    }

    public UserPermission UserPermission
    {
      // The permission key "TALLANIX_D_PAY" differs from the keys of the FIN sources.
      get { return new UserPermission("TALLANIX_D_PAY", "Payment"); }
    }

    /// <summary>
    /// Adds two copied entries per call, in the order Wizard then WizardErrors.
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
      get { return "BAN"; }
    }

    public string DataSourceName
    {
      get { return "PaymentOverview"; }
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

    public void SetSources(List<SqlSourceParam> src)
    {
      SourcesList = src;
    }
  }
}
