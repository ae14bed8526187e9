/*
 * Registers a FIN data source for the "VatCH_2010" query, choosing between two texts in the Vat
 * query location by Company.Version. The entry keeps the name "VatCH_2010" whichever text was
 * loaded. It has no linked query and no form type. GetValidParameters derives parameters from it
 * on first use and caches them.
 */
using System;
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class VatCH_2010 : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public VatCH_2010()
    {
      string MyQueryName = "VatCH_2010";
      string myServerVersion = MyQueryName;
      // Versions strictly above 880000 load "VatCH_2010_88"; at 880000 or below the plain
      // "VatCH_2010" text is used. Example: 881000 selects the "_88" variant.
      if (SwissAddonFramework.B1Connector.GetB1Connector().Company.Version > 880000) myServerVersion += "_88";
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.Vat", myServerVersion);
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
      get { return "VatCH_2010"; }
    }

    public Dictionary<string, LDFormType> GetValidFormTypes()
    {
      return validFormTypes;
    }

    /// <summary>
    /// Computed once per instance; after that, paramsSet blocks recomputation even if the sources
    /// are replaced.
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
