/*
 * Builds the pick list data source. The constructor loads one SQL text from an embedded resource
 * into a single entry with no detail query. The interface members hand that list out either as
 * copies or as the live list, and derive its macro parameters once.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using SAPbouiCOM;

using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;

namespace TALLANIX.SemanticLayer.DataSources
{
    public sealed class PickList : ISqlDataSource
    {

        #region Variable-Description

        /// <summary>
        /// Set by the first GetValidParameters call; later calls return the cached dictionary, even
        /// after SetSources.
        /// </summary>
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public PickList()
        {
            int version = B1Connector.GetB1Connector().Company.Version;

            // No version suffix is added, so every company version reads the same PickList text.
            string path = "EvnoDor.DataSources.STO";

            string PickList = Helper.GetRessource(path, "PickList");
            // The second query and link fields are empty, so GetValidParams scans only this one
            // text for macros.
            SqlSourceParam ssSalesDoc = new SqlSourceParam("PickList", PickList, ""
                , "", "", "", "", "");

            this.SourcesList.Add(ssSalesDoc);
        }

        #endregion

        #region ISqlDataSource Members

        public UserPermission UserPermission
        {
            get { return null; }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam p in SourcesList)
            {
                // Creates a new object per entry, so the caller cannot alter this source's entries
                // through them.
                sources.Add(new SqlSourceParam(
                    p.QueryName, p.QueryString, p.LinkFld,
                    p.QueryName2, p.QueryString2, p.LinkFld2, p.myFormType, p.myFormDesc));
            }
        }

        public string Category
        {
            get { return "STO"; }
        }

        public string DataSourceName
        {
            get { return "PickList"; }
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
            // Returns the live list; SetSources below swaps it without resetting the parameter
            // cache.
            return SourcesList;
        }
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }

        #endregion
    }
}
