/*
 * Describes one SQL data source named JournalFR for the semantic layer. Its constructor loads a
 * single query from a resource under the source name "Journal". The interface members hand out
 * that source list, its category and its permission. Valid parameters are computed from the form
 * types and sources on the first request and then cached in validParameters.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer;
namespace IxbeRel.Data
{
    internal sealed class JournalFR : ISqlDataSource
    {
        #region Members
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();
        public bool paramsSet = false;
        #endregion

        public JournalFR()
        {
            string cstrJournal = "Journal";
            string cstrFrAct = Helper.GetRessource("IxbeRel.Data.Queries.FR.AccountMovements", cstrJournal);
            // Only the name and the query text are filled; the link fields, the second query and
            // the form fields are empty strings.
            SqlSourceParam tmpDis = new SqlSourceParam(cstrJournal, cstrFrAct, "", "", "", "", "", "");
            SourcesList.Add(tmpDis);
        }
        public UserPermission UserPermission
        {
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }
        
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (var src in SourcesList)
            {
                // Copies each entry into the caller's list as a new SqlSourceParam, so the caller
                // gets its own objects rather than the ones held in SourcesList.
                sources.Add(new SqlSourceParam(src.QueryName, src.QueryString, src.LinkFld, src.QueryName2, src.QueryString2, src.LinkFld2, src.myFormType, src.myFormDesc));
            }
        }
        #region IDataSource Members
        public string Category
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "JournalFR"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }



        public Dictionary<string, LDParam> GetValidParameters()
        {
            // SetSources does not reset paramsSet, so parameters computed before a replacement of
            // the sources stay in use.
            if (paramsSet == false)
            {
                validParameters = Helper.GetValidParams(validFormTypes, SourcesList);
                paramsSet = true;
            }
            return validParameters;
        }
        #endregion

        #region ISqlDataSource Members

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            SourcesList = src;
        }
        #endregion
    }
}
