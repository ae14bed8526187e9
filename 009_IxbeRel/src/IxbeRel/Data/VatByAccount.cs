/*
 * Registers a FIN data source with one "VatByAccount" query, picking its text from the Vat query
 * location according to Company.Version. The chosen text is stored under the plain name
 * "VatByAccount", so consumers see one name whichever variant was loaded. No form type is added.
 * GetValidParameters computes parameters from the sources once and caches them.
 */
using System;
using System.Collections.Generic;

using TALLANIX;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal sealed class VatByAccount : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public VatByAccount()
    {
      string MyQueryName = "VatByAccount";
      string myServerVersion = MyQueryName;
      // Versions above 881000 and below 900000 read the "_881" variant, 900000 or above read
      // "_90", and any other version reads the plain name. Example: 882000 gives
      // "VatByAccount_881", while exactly 881000 gives "VatByAccount".
      if (SwissAddonFramework.B1Connector.GetB1Connector().Company.Version > 881000 && SwissAddonFramework.B1Connector.GetB1Connector().Company.Version < 900000)
      {
        myServerVersion += "_881";
      }
      else if (SwissAddonFramework.B1Connector.GetB1Connector().Company.Version >= 900000)
      {
        myServerVersion += "_90";
      }
      string qry = Helper.GetRessource("IxbeRel.Data.Queries.Base.Vat", myServerVersion);
      SqlSourceParam sqlSources = new SqlSourceParam(MyQueryName, qry, "", "", "", "", "", "");
      SourcesList.Add(sqlSources);
    }

    public UserPermission UserPermission
    {
      // Shares the "TALLANIX_D_VAT" key with the other VAT sources.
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
      get { return "VatByAccount"; }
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
