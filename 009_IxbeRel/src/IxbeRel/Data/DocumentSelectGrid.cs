/*
 * Publishes one SQL query, read by name from the DOC resource group, as the "DocumentSelectGrid"
 * data source in the DOC category with no user permission. AddSource hands out field-by-field
 * copies of its entries, while GetSources and SetSources expose and replace the live list. Valid
 * parameters are built from the sources and form types on the first request and then kept.
 */
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;
using System.Collections.Generic;

namespace IxbeRel.Data
{
    internal sealed class DocumentSelectGrid : ISqlDataSource
    {
        //###BEGIN NewModuleConfig Datasource
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Starts empty and is filled nowhere in this class; callers may fill it, since it is
        /// public.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public DocumentSelectGrid()
        {
            string QueryName = "DocumentSelectGrid";
            string QueryString = Helper.GetRessource("IxbeRel.Data.Queries.DOC", QueryName);

            SqlSourceParam item = new SqlSourceParam(QueryName, QueryString, "", "", "", "", "", "");
            SourcesList.Add(item);
        }


        public UserPermission UserPermission
        {
            get
            {
                // Returns null for every caller, so no permission object is attached to this
                // source.
                return null;
            }
        }


        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam sqlp in SourcesList)
            {
                // A new entry per source keeps the caller's list separate from this object's
                // entries.
                sources.Add(new SqlSourceParam(
                    sqlp.QueryName,
                    sqlp.QueryString,
                    sqlp.LinkFld,
                    sqlp.QueryName2,
                    sqlp.QueryString2,
                    sqlp.LinkFld2,
                    sqlp.myFormType,
                    sqlp.myFormDesc
                    ));
            }
        }
        public string Category
        {
            get
            {
                return "DOC";
            }
        }
        public string DataSourceName
        {
            get
            {
                return "DocumentSelectGrid";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {

            // Once set, paramsSet is never cleared, so the first result is returned even after
            // SetSources.
            if (!paramsSet)
            {
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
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

        //###END
    }
}
