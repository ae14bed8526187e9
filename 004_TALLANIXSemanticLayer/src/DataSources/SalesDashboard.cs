/*
 * Describes one reporting data source made of five named SQL queries, each loaded by name at
 * construction and kept in SourcesList. Callers read the queries either as the live list through
 * GetSources or as copies appended by AddSource, and can swap the whole list through SetSources.
 * GetValidParameters builds its parameter dictionary from validFormTypes and SourcesList on its
 * first call and reuses that result afterwards, with paramsSet recording that it has been built.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;

namespace TALLANIX.SemanticLayer.DataSources
{
    public sealed class SalesDashboard : ISqlDataSource
    {
        #region "Member Variables"
        /// <summary>
        /// Stays false until GetValidParameters first builds validParameters, then stays true for
        /// the life of the instance.
        /// </summary>
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        #endregion

        #region "Constructors"
        /// <summary>
        /// Each block uses the query name both as the resource name passed to Helper.GetRessource
        /// and as the QueryName, leaving the other six constructor arguments empty, so SourcesList
        /// ends up holding five entries in this order.
        /// </summary>
        public SalesDashboard()
        {
            string fileName = "TopItemGroups";
            string source = Helper.GetRessource("EvnoDor.DataSources.SAR.SalesDashboard", fileName);
            SqlSourceParam sqlSrc = new SqlSourceParam(fileName, source, "", "", "", "", "", "");
            SourcesList.Add(sqlSrc);

            fileName = "TopBusinessPartner";
            source = Helper.GetRessource("EvnoDor.DataSources.SAR.SalesDashboard", fileName);
            sqlSrc = new SqlSourceParam(fileName, source, "", "", "", "", "", "");
            SourcesList.Add(sqlSrc);

            fileName = "TopDeals";
            source = Helper.GetRessource("EvnoDor.DataSources.SAR.SalesDashboard", fileName);
            sqlSrc = new SqlSourceParam(fileName, source, "", "", "", "", "", "");
            SourcesList.Add(sqlSrc);

            fileName = "TopSalesByCountry";
            source = Helper.GetRessource("EvnoDor.DataSources.SAR.SalesDashboard", fileName);
            sqlSrc = new SqlSourceParam(fileName, source, "", "", "", "", "", "");
            SourcesList.Add(sqlSrc);

            fileName = "RevenueByJournal";
            source = Helper.GetRessource("EvnoDor.DataSources.SAR.SalesDashboard", fileName);
            sqlSrc = new SqlSourceParam(fileName, source, "", "", "", "", "", "");
            SourcesList.Add(sqlSrc);

        }
        #endregion
        public UserPermission UserPermission
        {
            get
            {
                // Each read builds a new UserPermission object.
                return new UserPermission("SWALDSAR_SalesDash", "Sales Dashboard");
            }
        }

        /// <summary>
        /// Adds a new SqlSourceParam per entry, keeping list order, so later edits to those objects
        /// leave SourcesList untouched.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam src in SourcesList)
            {
                sources.Add(new SqlSourceParam(src.QueryName, src.QueryString, src.LinkFld, src.QueryName2, src.QueryString2, src.LinkFld2, src.myFormType, src.myFormDesc));
            }
        }

        public string Category
        {
            get { return "SAR"; }
        }

        public string DataSourceName
        {
            get { return "SalesDashboard"; }
        }

        /// <summary>
        /// Nothing in this class adds to this dictionary, so it stays empty unless a caller fills
        /// it.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Computed once from the current form types and sources, then cached.
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the same list object, not a copy, so a caller's changes affect this
            // instance.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // Keeps the caller's list by reference.
            SourcesList = src;
        }


    }
}
