/*
 * Builds the business partner ageing data source, choosing the ageing query text by database type
 * and Company.Version. It registers three source pairs: ageing to "BusinessPartner" by CardCode,
 * then "BusinessPartner" to "BPGroupCode" by GroupCode and to "BPPaymentTerm" by GroupNum.
 * BusinessPartnerAgeingBUP reuses the same sources and overrides the virtual Category to report
 * BUP instead of FIN. Parameters come from the empty form type dictionary and these sources on the
 * first GetValidParameters call, then stay cached.
 */
using System;
using System.Collections.Generic;

using TALLANIX;
using System.Data;
using SAPbouiCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
  internal class BusinessPartnerAgeing : ISqlDataSource
  {
    public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
    public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
    public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
    public bool paramsSet = false;

    public BusinessPartnerAgeing()
    {

      String fileLocation = "IxbeRel.Data.Queries.Base.Ageing";
      // On HANA every query of this source is read from the ".hana" sub-location, giving
      // "IxbeRel.Data.Queries.Base.Ageing.hana".
      if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
      {
        fileLocation += ".hana";
      }

      string src = "BusinessPartnerAgeing";
      string myServerVersion = src;

      int version = SwissAddonFramework.B1Connector.GetB1Connector().Company.Version;
      // Versions above 700000 and below 910000 get the "2007" variant, and 910000 or above on a
      // non-HANA database gets "9_1". Everything else, including HANA at 910000 or above and any
      // version at or below 700000, falls to "BusinessPartnerAgeing2007". Example: 920000 on HANA
      // reads "BusinessPartnerAgeing2007" from the ".hana" location.
      if (version > 700000 && version < 910000)
      {
        myServerVersion = src + "2007";
      }
      else if (version >= 910000 && SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
      {
        myServerVersion = src + "9_1";
      }
      else
      {
        myServerVersion = "BusinessPartnerAgeing2007";
      }

      string qry = Helper.GetRessource(fileLocation, myServerVersion);
      string qName = "BusinessPartner";

      string qry2 = Helper.GetRessource(fileLocation, qName);

      // Registered under "BusinessPartnerAgeing" whatever version-specific resource name supplied
      // the text.
      SqlSourceParam sqlSources = new SqlSourceParam(src, qry, "CardCode", qName, qry2, "CardCode", "", "");
      SourcesList.Add(sqlSources);

      string qName3 = "BPGroupCode";
      string qry3 = Helper.GetRessource(fileLocation, qName3);

      // The BusinessPartner query text serves as the first query here and in the payment term
      // pair, so it appears in all three entries.
      sqlSources = new SqlSourceParam(qName, qry2, "GroupCode", qName3, qry3, "GroupCode", "", "");
      SourcesList.Add(sqlSources);
      //add BP group codes
      
      string qName4 = "BPPaymentTerm";
      string qry4 = Helper.GetRessource(fileLocation, qName4);

      sqlSources = new SqlSourceParam(qName, qry2, "GroupNum", qName4, qry4, "GroupNum", "", "");
      SourcesList.Add(sqlSources);
      //add BP payment terms
    }

    public UserPermission UserPermission
    {
      get { return new UserPermission("TALLANIX_D_BPAgeing", "BP Ageing"); }
    }

    public void AddSource(List<SqlSourceParam> sources)
    {
      foreach (SqlSourceParam source in SourcesList)
      {
        sources.Add(new SqlSourceParam(source.QueryName, source.QueryString, source.LinkFld, source.QueryName2, source.QueryString2, source.LinkFld2, source.myFormType, source.myFormDesc));
      }
    }

    public virtual string Category
    {
      get { return "FIN"; }
    }

    public string DataSourceName
    {
      get { return "BusinessPartnerAgeing"; }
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
  internal sealed class BusinessPartnerAgeingBUP : BusinessPartnerAgeing
  {
    public override string Category
    {
      get { return "BUP"; }
    }

    public BusinessPartnerAgeingBUP() : base() {}
  }
}
