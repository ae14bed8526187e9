/*
 * Registers two linked source pairs for account movements. Each pair joins the Movements query to
 * an invoice-description query, one for the AP side and one for the AR side. All three query texts
 * come from one resource folder, which switches to a HANA subfolder. Their keys take an "_881"
 * suffix when the company Version exceeds 881000. The rest follows the shared ISqlDataSource
 * pattern: copy-out in AddSource, direct list access in GetSources and SetSources, and parameters
 * computed once.
 */
using System;
using System.Collections.Generic;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;

namespace IxbeRel.Data
{
    // ReSharper disable once UnusedMember.Global  
    // ReSharper disable once ClassNeverInstantiated.Global  
    sealed internal class JournalByAccount : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, TALLANIX.SemanticLayer.Sql.LDParam>();
        public bool paramsSet = false;
        public JournalByAccount()
        {
            string queryname = "Movements";
            string key = queryname;
            string FolderPath = "IxbeRel.Data.Queries.Base.V25.JournalByAccount";
            // The folder is settled before any lookup, so all three queries come from the same
            // HANA or non-HANA folder.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA) FolderPath += ".hana";
            // The check is strictly greater than 881000. At Version 881000 the plain key
            // "Movements" is used, and at 881001 or more the key becomes "Movements_881".
            if (((SAPbobsCOM.ICompany)SwissAddonFramework.B1Connector.GetB1Connector().Company).Version > 881000) key += "_881";
            string query = Helper.GetRessource(FolderPath, key);

            string queryname2 = "AP_Invoice_Description";
            // key is reset to the bare secondary name before the version suffix is added, so the
            // suffix is never applied twice.
            key = queryname2;
            if (((SAPbobsCOM.ICompany)SwissAddonFramework.B1Connector.GetB1Connector().Company).Version > 881000) key += "_881";
            string query2 = Helper.GetRessource(FolderPath, key);
            // The primary query links on TransID and TransType, and the secondary on TransID and
            // ObjType. The two lists pair up position by position, with TransType matching
            // ObjType.
            SqlSourceParam newitem = new SqlSourceParam(queryname, query, "TransID;TransType", queryname2, query2, "TransID;ObjType", "", "");
            SourcesList.Add(newitem);

            string queryname3 = "AR_Invoice_Description";
            key = queryname3;
            if (((SAPbobsCOM.ICompany)SwissAddonFramework.B1Connector.GetB1Connector().Company).Version > 881000) key += "_881";
            string query3 = Helper.GetRessource(FolderPath, key);
            // This reuses the Movements name, text and link fields from the first pair, so both
            // entries share one primary query and differ only in their AR or AP description query.
            SqlSourceParam newitem2 = new SqlSourceParam(queryname, query, "TransID;TransType", queryname3, query3, "TransID;ObjType", "", "");
            SourcesList.Add(newitem2);

        }

        public UserPermission UserPermission
        {
            // Uses the same permission key as BPJournalByAccount and Reconciliation.
            get { return new UserPermission("TALLANIX_D_ActMovement", "Account Movements"); }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam item in SourcesList)
                sources.Add(new SqlSourceParam(item.QueryName, item.QueryString, item.LinkFld, item.QueryName2, item.QueryString2,
                    item.LinkFld2, item.myFormType, item.myFormDesc));
        }

        public string Category { get { return "FIN"; } }

        public string DataSourceName { get { return "JournalByAccount"; } }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // Computes the parameters once from whatever SourcesList holds at the first call, here
            // both linked pairs.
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
