/*
 * Keeps the link table @COR_CUSTOM_FUNCB2 in step with the function button table
 * @COR_CUSTOM_FUNCB. Each link stores a button's Code as U_RuleCode and its U_FunctionName as the
 * rule name. Queries go through QueryUtils and are adapted to HANA by FormatQuery. Writes use the
 * DI API general service named after the link table. SynchronizeLinks creates links for live
 * buttons that lack one, and RemoveStaleLinks drops links to buttons flagged deleted. Save adds
 * when ObjectKey is empty and updates otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SAPbobsCOM;
using SwissAddonFramework;

namespace JalteTix.Logic.FunctionButton
{
    internal class FunctionButtonUDOLink
    {
        /// <summary>
        /// Callers append a WHERE clause to this select, and ISNULL maps missing code or name
        /// values to empty strings.
        /// </summary>
        private const string GetRulesQuery = @"
            SELECT
                [Code]
                ,ISNULL([U_RuleCode],'') AS [RuleCode]
                ,ISNULL([U_RuleName],'') AS [RuleName]
            FROM [@COR_CUSTOM_FUNCB2]";
        
        public string ObjectKey { get; set; }
        public string RuleCode { get; set; }
        public string RuleName { get; set; }

        public void Save()
        {
            // An empty key means a new row. The key is taken from the current highest Code plus
            // one as eight digits, so "00000012" yields "00000013" and an empty table yields
            // "00000001".
            bool isNew = false;
            if (string.IsNullOrEmpty(ObjectKey))
            {
                ObjectKey = GetNextAvailableObjectKey();
                isNew = true;
            }

            var cs = B1Connector.GetB1Connector().Company.GetCompanyService();
            var gs = cs.GetGeneralService("COR_CUSTOM_FUNCB2");
            GeneralData gd = (GeneralData)gs.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);
            gd.SetProperty("Code", ObjectKey);
            gd.SetProperty("U_RuleCode", RuleCode);
            gd.SetProperty("U_RuleName", RuleName);

            if (isNew)
            {
                gs.Add(gd);
            }
            else
            {
                // With ObjectKey already set, the row of that Code is updated.
                gs.Update(gd);
            }
        }

        public void Delete()
        {
            var cs = B1Connector.GetB1Connector().Company.GetCompanyService();
            var gs = cs.GetGeneralService("COR_CUSTOM_FUNCB2");
            GeneralDataParams dp = (GeneralDataParams)gs.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralDataParams);
            // Deletion is by Code only, so ObjectKey must be filled by GetByRuleCode or Save
            // first.
            dp.SetProperty("Code", ObjectKey);
            gs.Delete(dp);
        }

        public static FunctionButtonUDOLink GetByRuleCode(string ruleCode)
        {
            FunctionButtonUDOLink link = null;

            // Null is treated as empty and quotes are doubled to keep the value inside the
            // literal. The first matching row is used, and null comes back when there is none.
            string query = QueryUtils.FormatQuery(string.Format(@"{0} WHERE [U_RuleCode] = '{1}'", GetRulesQuery, (ruleCode ?? string.Empty).Replace("'", "''")));

            using (DbDataReader dr = QueryUtils.ExecuteReader(query))
            {
                if (dr.Read())
                {
                    link = new FunctionButtonUDOLink();
                    link.ObjectKey = dr["Code"].ToString();
                    link.RuleCode = dr["RuleCode"].ToString();
                    link.RuleName = dr["RuleName"].ToString();
                }
            }
            
            return link;
        }

        #region Synchronize Methods

        public static string GetNextAvailableObjectKey()
        {
            return QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_FUNCB2");
        }
        
        /// <summary>
        /// Checks if a given function name exists in function button rules with DeletedF = N.
        /// </summary>
        /// <param name="ruleName">Name of function button rule.</param>
        /// <returns>True if it exists.</returns>
        public static bool RuleExists(string ruleName)
        {
            // The match is on U_FunctionName. A U_DeletedF of NULL or anything other than 'Y'
            // counts as not deleted.
            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT COUNT(*) 
                FROM [@COR_CUSTOM_FUNCB]
                WHERE ISNULL([U_FunctionName],'') = '{0}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (ruleName ?? string.Empty).Replace("'", "''")));
            int searchResult = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
            return searchResult > 0;
        }

        public static void SynchronizeLinks()
        {
            string query = QueryUtils.FormatQuery(@"
                SELECT [Code], ISNULL([U_FunctionName],'') AS [RuleName]
                FROM [@COR_CUSTOM_FUNCB]
                WHERE ISNULL([U_DeletedF],'') != 'Y'
                AND [Code] NOT IN (SELECT [U_RuleCode] FROM [@COR_CUSTOM_FUNCB2])");

            // All rows are read and the reader is closed before any Save, because Save queries the
            // table again. A repeated Code would make Dictionary.Add throw.
            Dictionary<string, string> staleLinks = new Dictionary<string, string>();
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string ruleCode = reader["Code"].ToString();
                    string ruleName = reader["RuleName"].ToString();
                    staleLinks.Add(ruleCode, ruleName);
                }
            }
            
            foreach (KeyValuePair<string, string> staleLink in staleLinks)
            {
                FunctionButtonUDOLink link = new FunctionButtonUDOLink();
                link.RuleCode = staleLink.Key;
                link.RuleName = staleLink.Value;
                // Every Save takes a fresh key after the previous Add, so the keys come out
                // consecutive.
                link.Save();
            }
        }
        
        public static void RemoveStaleLinks()
        {
            // The join keeps only links whose button has U_DeletedF 'Y'. Links pointing at a
            // button row that no longer exists get NULL, become '', and are not selected.
            string query = QueryUtils.FormatQuery(@"
                SELECT F2.[U_RuleCode] AS [RuleCode]
                FROM [@COR_CUSTOM_FUNCB2] AS F2 
                LEFT JOIN [@COR_CUSTOM_FUNCB] AS F ON (F.[Code] = F2.[U_RuleCode])
                WHERE ISNULL(F.[U_DeletedF],'') = 'Y'");

            List<string> rulesToRemove = new List<string>();
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string ruleCode = reader["RuleCode"].ToString();
                    rulesToRemove.Add(ruleCode);
                }
            }
            
            foreach (string ruleCode in rulesToRemove)
            {
                // The link is fetched by rule code to recover its row key for Delete.
                FunctionButtonUDOLink link = GetByRuleCode(ruleCode);
                link.Delete();
            }
        }

        #endregion
    }
}
