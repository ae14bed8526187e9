/*
 * Registers one SQL source, BPMovements, whose query text is chosen by database type and company
 * version and loaded through Helper.GetRessource. The rest of the program reaches it through
 * ISqlDataSource. AddSource appends copies of SourcesList to a caller's list, while GetSources and
 * SetSources hand out or replace the list object itself. GetValidParameters builds the parameter
 * map from validFormTypes and SourcesList once, on its first call.
 */
using System;
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    // ReSharper disable once UnusedMember.Global  
    // ReSharper disable once ClassNeverInstantiated.Global  
    sealed internal class BPJournalByAccount : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// The constructor adds no entries here, so GetValidFormTypes returns whatever other code
        /// has placed in this public dictionary.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;
        public BPJournalByAccount()
        {
            string FolderPath = "IxbeRel.Data.Queries.Base.V25.JournalByAccount";

            string queryname = "BPMovements";
            string key = queryname;
            // The HANA folder suffix must be applied before the lookup, so a HANA company reads
            // from "IxbeRel.Data.Queries.Base.V25.JournalByAccount.hana".
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) FolderPath += ".hana";
            // Only a non-HANA company with Version 910000 or higher reads key "BPMovements9_1". A
            // HANA company always reads plain "BPMovements", whatever its version.
            if (((SAPbobsCOM.ICompany)SwissAddonFramework.B1Connector.GetB1Connector().Company).Version >= 910000 &&
                 SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA) key += "9_1";
            string query = Helper.GetRessource(FolderPath, key);

            // The source keeps the unsuffixed name "BPMovements" even when the resource key
            // carries "9_1".
            SqlSourceParam newitem = new SqlSourceParam(queryname, query, "", "", "", "", "", "");
            SourcesList.Add(newitem);
        }

        public UserPermission UserPermission
        {
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "BPJournalByAccount"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // paramsSet is not cleared by SetSources, so parameters stay as computed from the list
            // present at the first call.
            if (!paramsSet) { validParameters = Helper.GetValidParams(validFormTypes, SourcesList); paramsSet = true; }            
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
