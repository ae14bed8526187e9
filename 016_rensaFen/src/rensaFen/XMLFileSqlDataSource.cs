/*
 * Holds one SQL data source: its category, name, ordered list of SqlSourceParam and the form types
 * it serves. It also works out on demand which parameters its queries use. TemplateData fills it
 * through the setters and AddFormType before handing it to the semantic manager.
 * GetValidParameters scans the query strings for parameter names, loads their definitions from the
 * parameter user tables, and caches the result after the first call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace rensaFen {
    public sealed class XMLFileSqlDataSource : IXmlSqlDataSource {

        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        private Dictionary<string, LDFormType> validFormtypes = new Dictionary<string, LDFormType>();
        private Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        private string category = "";
        /// <summary>
        /// Set by the first GetValidParameters call, after which validParameters is returned as it
        /// stands.
        /// </summary>
        private bool paramsScratched = false;

        /// <summary>
        /// Appends a new SqlSourceParam for each entry to the caller's list, copying every field,
        /// so the caller's entries are distinct objects from those in SourcesList.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources) {
            foreach (SqlSourceParam sqlSource in SourcesList) {
                sources.Add(new SqlSourceParam(sqlSource.QueryName, sqlSource.QueryString, sqlSource.LinkFld, sqlSource.QueryName2, sqlSource.QueryString2, sqlSource.LinkFld2, sqlSource.myFormType, sqlSource.myFormDesc));
            }
        }
        /// <summary>
        /// Returns the live list, so changes made by the caller show up in this source.
        /// </summary>
        public List<SqlSourceParam> GetSources() {
            return SourcesList;
        }

        /// <summary>
        /// Replaces the list reference without copying, so this source and the supplier then share
        /// one list.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src) {
            SourcesList = src;
        }


        private string dataSourceName;
        public string DataSourceName {
            get { return dataSourceName; }
            set { dataSourceName = value; }
        }

        public string Category {
            get { return category; }
            set { category = value; }
        }

        #region IDataSource implementation
        public UserPermission UserPermission {
            get { return null; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes() {
            return validFormtypes;
        }

        /// <summary>
        /// Dictionary.Add throws if a form type with the same key was already added.
        /// </summary>
        public void AddFormType(LDFormType ft) {
            validFormtypes.Add(ft.Key, ft);
        }



        public Dictionary<string, LDParam> GetValidParameters() {
            // Later changes to SourcesList or to the form types are not reflected once this has
            // run.
            if (!paramsScratched) {
                Hashtable parameterNames = new Hashtable();

                foreach (SqlSourceParam sqlSource in SourcesList) {
                    if (sqlSource.QueryString != null && sqlSource.QueryString != "") {
                        // Globals.GetParams collects names into the keys of parameterNames, so a
                        // parameter used by several queries is listed once.
                        Globals.GetParams(sqlSource.QueryString, parameterNames);
                    }
                    if (sqlSource.QueryString2 != null && sqlSource.QueryString2 != "") {
                        Globals.GetParams(sqlSource.QueryString2, parameterNames);
                    }
                }

                string query = "";

                //if form types are known load Parameters for this formtype
                string first = "";
                string names = "";
                foreach (string key in parameterNames.Keys) {
                    // Each name is quoted and inner quotes are doubled: the keys A and O'B give
                    // 'A','O''B' once the trailing comma is cut.
                    names += "'" + key.Replace("'", "''") + "',";
                }
                if (names != "") {
                    names = names.Substring(0, names.Length - 1);
                }
                // Picks the first key other than "all" that the dictionary enumeration yields; if
                // "all" is the only key, first stays empty and the form type query is skipped.
                foreach (string key in validFormtypes.Keys) {
                    if (key != "all") {
                        first = key;
                        break;
                    }
                }

                if (first != "" && names != "") {
                    query = LayoutHelper.QueryUtils.FormatQuery("SELECT T0.[Code],T0.[U_Key], T0.[U_PType], T0.[U_ItemId], T0.[U_MatrixId],T0.[U_VisOrder] FROM [@TALLANIX_PARAM] AS T0 " +
                        "INNER JOIN [@TALLANIX_PARAMFTYPE] AS T1 " +
                        " ON T0.[Code] = T1.[Code] " +
                        "INNER JOIN [@TALLANIX_FORMTYPE] AS T2" +
                            " ON T1.[U_FormType] = T2.[Code] " +
                        "WHERE T2.[U_FormType] = '" + first.Replace("'", "''") + "' AND T0.[U_Key] IN (" + names + ")");

                    // Rows from this form type query are added first, so for a key it returns,
                    // they win over the general rows read below.
                    using (System.Data.Common.DbDataReader rs = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query)) {
                        while (rs.Read()) {
                            string key = rs["U_Key"].ToString();
                            if (!validParameters.ContainsKey(key)) {
                                LDParam param = new LDParam();
                                param.Id = rs["Code"].ToString();
                                param.Key = key;
                                param.Type = rs["U_PType"].ToString();
                                param.ItemId = rs["U_ItemId"].ToString();
                                param.MatrixId = rs["U_MatrixId"].ToString();
                                param.VisOrder = rs["U_VisOrder"].ToString();
                                validParameters.Add(key, param);
                            }
                        }
                    }

                }

                //load more parameters
                if (names != "") {
                    // Adds parameters that have no item id, but only for keys the first query did
                    // not supply.
                    query = LayoutHelper.QueryUtils.FormatQuery("SELECT T0.[Code],T0.[U_Key], T0.[U_PType], T0.[U_ItemId], T0.[U_MatrixId],T0.[U_VisOrder] FROM [@TALLANIX_PARAM] AS T0 WHERE ISNULL(T0.[U_ItemId],'') = '' AND T0.[U_Key] IN (" + names + ")");

                    using (System.Data.Common.DbDataReader rs = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(query)) {
                        while (rs.Read()) {
                            string key = rs["U_Key"].ToString();
                            if (!validParameters.ContainsKey(key)) {
                                LDParam param = new LDParam();
                                param.Id = rs["Code"].ToString();
                                param.Key = key;
                                param.Type = rs["U_PType"].ToString();
                                param.ItemId = rs["U_ItemId"].ToString();
                                param.MatrixId = rs["U_MatrixId"].ToString();
                                param.VisOrder = rs["U_VisOrder"].ToString();
                                validParameters.Add(key, param);
                            }
                        }
                    }

                }


                // Also set when there were no names, so in that case an empty dictionary is cached
                // and returned.
                paramsScratched = true;
            }
            return validParameters;
        }
        #endregion

    }

}
