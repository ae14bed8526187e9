using System;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// One query of a data source, or a link between two: the parent query (QueryName/QueryString)
    /// joined on LinkFld to the child query (QueryName2/QueryString2) on LinkFld2. The form type it
    /// belongs to is optional.
    /// </summary>
    public class SqlSourceParam
    {
        public string QueryName;
        public string QueryString;
        public string LinkFld;
        public string QueryName2;
        public string QueryString2;
        public string LinkFld2;
        public string myFormType;
        public string myFormDesc;

        public SqlSourceParam(string queryName, string queryString, string linkFld)
            : this(queryName, queryString, linkFld, "", "", "", "", "")
        {
        }

        public SqlSourceParam(string queryName, string queryString, string linkFld, string queryName2, string queryString2, string linkFld2)
            : this(queryName, queryString, linkFld, queryName2, queryString2, linkFld2, "", "")
        {
        }

        public SqlSourceParam(string queryName, string queryString, string linkFld, string queryName2, string queryString2, string linkFld2, string formType, string formDesc)
        {
            QueryName = queryName;
            QueryString = queryString;
            LinkFld = linkFld;
            QueryName2 = queryName2;
            QueryString2 = queryString2;
            LinkFld2 = linkFld2;
            myFormType = formType;
            myFormDesc = formDesc;
        }
    }
}
