/*
 * Keeps the link table @COR_CUSTOM_FIELD2 in step with the rule table @LANVAVEL_FIELD. Each link
 * row stores a rule's Code as U_RuleCode together with its name. Reads are SQL through QueryUtils,
 * which FormatQuery rewrites for HANA. Writes go through the DI API general service of the same
 * name. SynchronizeLinks adds a link for each live rule that has none, and RemoveStaleLinks
 * deletes links whose rule is marked deleted. Save chooses between add and update by whether
 * ObjectKey is set.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SAPbobsCOM;
using SwissAddonFramework;

namespace JalteTix.Logic.FieldOptimizer
{
    internal class OptimizerUDOLink
    {
        /// <summary>
        /// This is a shared select, and callers append their own WHERE clause. ISNULL turns missing
        /// codes and names into empty strings.
        /// </summary>
        private const string GetRulesQuery = @"
            SELECT
                [Code]
                ,ISNULL([U_RuleCode],'') AS [RuleCode]
                ,ISNULL([U_RuleName],'') AS [RuleName]
            FROM [@COR_CUSTOM_FIELD2]";
        
        public string ObjectKey { get; set; }
        public string RuleCode { get; set; }
        public string RuleName { get; set; }

        public void Save()
        {
            // A null or empty ObjectKey marks a row that does not exist yet. Its key comes from
            // the table's highest Code plus one, so "00000007" gives "00000008" and an empty table
            // gives "00000001".
            bool isNew = false;
            if (string.IsNullOrEmpty(ObjectKey))
            {
                ObjectKey = GetNextAvailableObjectKey();
                isNew = true;
            }

            var cs = B1Connector.GetB1Connector().Company.GetCompanyService();
            var gs = cs.GetGeneralService("COR_CUSTOM_FIELD2");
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
                // A preset key is sent as an update of the row with that Code.
                gs.Update(gd);
            }
        }

        public void Delete()
        {
            var cs = B1Connector.GetB1Connector().Company.GetCompanyService();
            var gs = cs.GetGeneralService("COR_CUSTOM_FIELD2");
            GeneralDataParams dp = (GeneralDataParams)gs.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralDataParams);
            // The row is removed by Code alone, so ObjectKey has to come from GetByRuleCode or an
            // earlier Save.
            dp.SetProperty("Code", ObjectKey);
            gs.Delete(dp);
        }

        public static OptimizerUDOLink GetByRuleCode(string ruleCode)
        {
            OptimizerUDOLink link = null;

            // Null becomes empty and single quotes are doubled so the code stays inside the SQL
            // literal. Only the first matching row is read, and null is returned when nothing
            // matches.
            string query = QueryUtils.FormatQuery(string.Format(@"{0} WHERE [U_RuleCode] = '{1}'", GetRulesQuery, (ruleCode ?? string.Empty).Replace("'", "''")));

            using (DbDataReader dr = QueryUtils.ExecuteReader(query))
            {
                if (dr.Read())
                {
                    link = new OptimizerUDOLink();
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
            return QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_FIELD2");
        }

        /// <summary>
        /// Checks if a given rule name exists in custom field rules with DeletedF = N.
        /// </summary>
        /// <param name="ruleName">Name of custom field rule.</param>
        /// <returns>True if it exists.</returns>
        public static bool RuleExists(string ruleName)
        {
            // Any U_DeletedF value other than 'Y', including NULL, counts as a live rule, and the
            // rule exists when the count is above zero.
            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT COUNT(*) FROM [@LANVAVEL_FIELD]
                WHERE ISNULL([U_RuleName],'') = '{0}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (ruleName ?? string.Empty).Replace("'", "''")));
            int searchResult = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
            return searchResult > 0;
        }
        
        public static void SynchronizeLinks()
        {
            string query = QueryUtils.FormatQuery(@"
                SELECT [Code], ISNULL([U_RuleName],'') AS [RuleName]
                FROM [@LANVAVEL_FIELD]
                WHERE ISNULL([U_DeletedF],'') != 'Y'
                AND [Code] NOT IN (SELECT [U_RuleCode] FROM [@COR_CUSTOM_FIELD2])");

            // Rows are collected first and saved only after the reader is disposed, so no reader
            // is open while Save runs its own query. Dictionary.Add throws if the same Code comes
            // back twice.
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
                OptimizerUDOLink link = new OptimizerUDOLink();
                link.RuleCode = staleLink.Key;
                link.RuleName = staleLink.Value;
                // Each Save asks again for the next key, and the previous Add has already raised
                // the highest Code, so new keys follow one another.
                link.Save();
            }
        }
        
        public static void RemoveStaleLinks()
        {
            // Only links whose joined rule has U_DeletedF 'Y' are selected. A link whose rule row
            // is gone joins to NULL, which ISNULL turns into '', so that link stays in place.
            string query = QueryUtils.FormatQuery(@"
                SELECT F2.[U_RuleCode] AS [RuleCode]
                FROM [@COR_CUSTOM_FIELD2] AS F2 
                LEFT JOIN [@LANVAVEL_FIELD] AS F ON (F.[Code] = F2.[U_RuleCode])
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
                // Each code is looked up again to get the row key that Delete needs.
                OptimizerUDOLink link = GetByRuleCode(ruleCode);
                link.Delete();
            }
        }

        #endregion
    }
}
