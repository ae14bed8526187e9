/*
 * Supplies one SQL source, Reconciliation, loaded from the
 * "IxbeRel.Data.Queries.Base.AccountMovements" resource folder. It has no link fields and no
 * database or version variants. AddSource hands out copies, GetSources and SetSources share the
 * list itself, and GetValidParameters evaluates Helper.GetValidParams once and returns the stored
 * map after that.
 */
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    // ReSharper disable once UnusedMember.Global  
    // ReSharper disable once ClassNeverInstantiated.Global  
    sealed internal class Reconciliation : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;
        public Reconciliation()
        {
            string queryname = "Reconciliation";
            // Unlike the journal-by-account sources, this lookup uses one fixed folder and key for
            // every database type and company version.
            string key = Helper.GetRessource("IxbeRel.Data.Queries.Base.AccountMovements", queryname);
            SqlSourceParam newitem = new SqlSourceParam(queryname, key, "", "", "", "", "", "");
            SourcesList.Add(newitem);
        }

        public UserPermission UserPermission
        {
            // Shares the Account Movements permission key with JournalByAccount and
            // BPJournalByAccount, so one grant covers all three.
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "Reconciliation"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // The first call decides the result from the single Reconciliation entry, or from
            // whatever list SetSources installed before that call.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // No copy is made, and any entries the caller adds to src afterwards are seen by
            // AddSource and GetSources.
            SourcesList = src;
        }
    }
}
