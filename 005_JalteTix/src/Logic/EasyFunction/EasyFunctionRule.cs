/*
 * Keeps an in-memory cache of rule records read from the @COR_CUSTOM_EFRULE table, each with its
 * conditions, and runs a rule against a form event. RefreshRules must run before any lookup. It
 * rebuilds both static dictionaries and registers every C# condition as a method with the C# code
 * manager. Execute fills the rule's query from the form, runs it as a scalar and uses the result
 * as a key into Conditions. Import and Delete write to the database and then call RefreshRules so
 * the cache matches it.
 */
using JalteTix.Logic.Code;
using JalteTix.Logic.FieldOptimizer;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace JalteTix.Logic.EasyFunction
{
    /// <summary>
    /// One rule: a query whose scalar result selects a condition, plus the conditions themselves.
    /// Instances come either from RefreshRules or from the public constructor, which is used before
    /// Import.
    /// </summary>
    class EasyFunctionRule
    {
        /// <summary>
        /// ISNULL turns missing text columns into empty strings and a missing ProcInnerEvents flag
        /// into 'N', so RefreshRules can call ToString on every column. The column order must match
        /// the DR[0]..DR[4] indexes read there.
        /// </summary>
        private const string getRulesQuery = @"
            SELECT 
                [Code]
                ,ISNULL([U_RuleName],'') AS [RuleName] 
                ,ISNULL([U_RuleDesc],'') AS [RuleDesc] 
                ,ISNULL([U_Query],'') AS [Query] 
                ,ISNULL([U_ProcInnerEvents],'N') AS [ProcInnerEvents]
            FROM [@COR_CUSTOM_EFRULE]
            ORDER BY [U_RuleName]";
        /// <summary>
        /// Rules keyed by ObjectKey, the table's Code. The dictionary is static and shared by all
        /// callers, and RefreshRules empties and refills it.
        /// </summary>
        private static Dictionary<string, EasyFunctionRule> ruleCache = new Dictionary<string, EasyFunctionRule>();
        /// <summary>
        /// Maps RuleName to ObjectKey with the default case-sensitive comparer, which is why
        /// GetByName falls back to a case-insensitive scan. Two rows with the same name in the same
        /// case make Add throw, and RefreshRules stops with only the rows read so far cached.
        /// </summary>
        private static Dictionary<string, string> ruleNames = new Dictionary<string, string>();

        #region Properties

        public string ObjectKey {
            get;
            set;
        }

        public string RuleName {
            get;
            set;
        }

        public string RuleDesc {
            get;
            set;
        }

        public string Query {
            get;
            set;
        }

        /// <summary>
        /// When false, Execute ignores inner validate events. RefreshRules sets it only when the
        /// column holds exactly 'Y'.
        /// </summary>
        public bool ProcInnerEvents {
            get;
            set;
        }

        /// <summary>
        /// Keyed so that a query result string can pick one condition directly in Execute.
        /// RefreshRules fills it from EasyFunctionCondition.GetByKey. The public constructor leaves
        /// it null, so such a rule needs Conditions assigned before Import or Execute iterate it.
        /// </summary>
        public Dictionary<string, EasyFunctionCondition> Conditions {
            get;
            set;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Called only by RefreshRules, which sets every property from a database row.
        /// </summary>
        private EasyFunctionRule(){}

        /// <summary>
        /// Null or empty arguments become empty strings, so later Trim calls and string building
        /// never see null. ObjectKey stays unset until Import assigns one.
        /// </summary>
        public EasyFunctionRule(string ruleName, string ruleDesc, string query, bool procInnerEvents)
        {
            RuleName = string.IsNullOrEmpty(ruleName) ? string.Empty : ruleName;
            RuleDesc = string.IsNullOrEmpty(ruleDesc) ? string.Empty : ruleDesc;
            Query = string.IsNullOrEmpty(query) ? string.Empty : query;
            ProcInnerEvents = procInnerEvents;
        }

        #endregion

        #region Static Stuff

        /// <summary>
        /// Rebuilds both caches from the database. It then removes every EasyFunction method from
        /// the C# code manager and adds one method per C# condition. Each generated body is the
        /// condition's commands followed by a return of Global.SAPAction.
        /// </summary>
        public static void RefreshRules()
        {
            // Both dictionaries are cleared before reading, so a failure while reading leaves
            // lookups seeing only the rows read up to that point.
            ruleCache.Clear();
            ruleNames.Clear();
            string query = QueryUtils.FormatQuery(getRulesQuery);
            EasyFunctionRule curRule;
            using (DbDataReader DR = QueryUtils.ExecuteReader(query))
                while (DR.Read())
                {
                    curRule = new EasyFunctionRule();
                    curRule.ObjectKey = DR[0].ToString();
                    curRule.RuleName = DR[1].ToString();
                    curRule.RuleDesc = DR[2].ToString();
                    curRule.Query = DR[3].ToString();
                    curRule.ProcInnerEvents = DR[4].ToString() == "Y";
                    curRule.Conditions = EasyFunctionCondition.GetByKey(curRule.ObjectKey);

                    ruleCache.Add(curRule.ObjectKey, curRule);
                    ruleNames.Add(curRule.RuleName, curRule.ObjectKey);
                }

            // All methods are removed before re-adding, so conditions that were deleted from the
            // database do not stay registered under their MethodName.
            CodeManager.GetCSManager().RemoveAllEasyFunctionMethods();
            StringBuilder sb;
            foreach (EasyFunctionRule rule in ruleCache.Values)
                foreach (EasyFunctionCondition condition in rule.Conditions.Values)
                    if (condition.Type == EasyFunctionCondition.ConditionType.CSharp)
                    {
                        sb = new StringBuilder(condition.Commands);
                        // Added after the commands, so a body that runs to its end returns the
                        // current Global.SAPAction value.
                        sb.AppendLine("return SwissAddonFramework.Global.SAPAction;");
                        CodeManager.GetCSManager().AddMethod(condition.MethodName, sb.ToString());
                    }
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public static EasyFunctionRule GetByKey(string objectKey)
        {
            if (!ruleCache.ContainsKey(objectKey))
                return null;
            return ruleCache[objectKey];
        }

        /// <summary>
        /// Tries an exact-case lookup first, then scans all names comparing lower-cased forms, so
        /// 'Discount' also finds a rule stored as 'DISCOUNT'. It returns null if neither matches.
        /// If several names differ only in case, the first one the scan meets wins. A null name
        /// makes ContainsKey throw.
        /// </summary>
        public static EasyFunctionRule GetByName(string name)
        {
            if (!ruleNames.ContainsKey(name))
            {
                foreach (string key in ruleNames.Keys)
                    if (key.ToLower() == name.ToLower())
                        return GetByKey(ruleNames[key]);
                return null;
            }
            return GetByKey(ruleNames[name]);
        }

        /// <summary>
        /// Collects active EASYFUNCTION utilities whose form type, item and column equal the
        /// arguments exactly; null and empty count as different values. RuleExists is checked
        /// first, so utilities that name an unknown rule are skipped and GetByName never adds a
        /// null here.
        /// </summary>
        public static Dictionary<UtilityDTO, EasyFunctionRule> GetRulesByTrigger(string formType, string itemUID,
            string colUID)
        {
            Dictionary<UtilityDTO, EasyFunctionRule> ret = new Dictionary<UtilityDTO, EasyFunctionRule>();
            foreach (UtilityDTO util in UtilityDTO.GetUtilities().Values)
                if (util.IsActive && (util.ExpressionType == ExpressionType.EASYFUNCTION) &&
                    util.FormType == formType && util.ItemUID == itemUID && util.Column == colUID && RuleExists(util.EasyFunctionRule))
                        ret.Add(util, GetByName(util.EasyFunctionRule));
            return ret;
        }


        /// <summary>
        /// Uses the same lower-cased comparison as GetByName's fallback, so a true result means
        /// GetByName will find a rule. A null ruleName throws only when the cache is not empty.
        /// </summary>
        public static bool RuleExists(string ruleName)
        {
            bool exists = false;
            foreach (string key in ruleNames.Keys)
                if (key.ToLower() == ruleName.ToLower())
                {
                    exists = true;
                    break;
                }
            return exists;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the cache. The rules in it
        /// are still the cached instances.
        /// </summary>
        public static List<EasyFunctionRule> GetAll()
        {
            List<EasyFunctionRule> ret = new List<EasyFunctionRule>();
            ret.AddRange(ruleCache.Values);
            return ret;
        }

        /// <summary>
        /// Asks the database for the next free Code in the user table. Import calls this for every
        /// import.
        /// </summary>
        public static string GetNextAvailableObjectKey()
        {
            return QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_EFRULE");
        }

        public static bool LinkedRulesExist(string objectKey)
        {
            EasyFunctionRule rule = EasyFunctionRule.GetByKey(objectKey);
            if (rule == null)
                return false;
            string query = QueryUtils.FormatQuery(string.Format(
                @"SELECT COUNT(*) FROM [@LANVAVEL_FIELD] WHERE ISNULL([U_EasyFunctionRule],'') = '{0}' AND ISNULL([U_DeletedF],'N') != 'Y'"
                            , EscapeSqlValue(rule.RuleName)));
            // COUNT always returns a row, so Convert.ToInt32 sees 0 rather than null when nothing
            // matches.
            int usedAsEFRule = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
            query = QueryUtils.FormatQuery(string.Format(
                @"SELECT COUNT(DISTINCT([Code])) FROM [@COR_CUSTOM_EFCOND] WHERE ISNULL([U_Rule],'') = '{0}' AND ISNULL([U_Rule],'') != ''", EscapeSqlValue(objectKey)));
            int usedAsCondition = Convert.ToInt32(QueryUtils.ExecuteScalar(query));

            return (usedAsEFRule > 0 || usedAsCondition > 0);
        }

        /// <summary>
        /// Reads the distinct rule names of active, non-deleted field rows of type 30 that are
        /// bound to this form, item and column. It returns the cached rule for each name that
        /// RuleExists accepts and silently drops the other names.
        /// </summary>
        public static List<EasyFunctionRule> GetValidationRules(string formType, string itemUID, string colUID)
        {
            List<EasyFunctionRule> ret = new List<EasyFunctionRule>();

            string query = QueryUtils.FormatQuery(string.Format(@"
                SELECT DISTINCT [U_EasyFunctionRule]
                FROM [@LANVAVEL_FIELD]
                WHERE ISNULL([U_Type],-1) = 30 AND ISNULL([U_Active],'') = 'Y' AND ISNULL([U_DeletedF],'') != 'Y'
                AND ISNULL([U_FormType],'') = '{0}' AND ISNULL([U_ItemUID],'') = '{1}' AND ISNULL([U_Column],'') = '{2}'",
                            EscapeSqlValue(formType), EscapeSqlValue(itemUID), EscapeSqlValue(colUID)));
            using (DbDataReader DR = QueryUtils.ExecuteReader(query))
                while (DR.Read())
                {
                    string name = DR[0].ToString();
                    if(RuleExists(name))
                    {
                        EasyFunctionRule rule = GetByName(name);
                        ret.Add(rule);
                    }
                }
            return ret;
        
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal; for example, O'Hara
        /// becomes O''Hara. Null stays null, and string.Format renders that as an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region Member Methods

        /// <summary>
        /// Runs the rule for one event. With a query, only the condition whose key equals the
        /// result runs, and any other result runs nothing. With a blank query, every condition runs
        /// in dictionary order. In both paths Global.SAPAction is only ANDed with !StopB1Action, so
        /// a rule can clear the flag but never set it.
        /// </summary>
        public void Execute(CustomizeEvent pVal)
        {
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_VALIDATE)
                if(pVal.InnerEvent && !ProcInnerEvents)
                    return; // Met wo wegen Performance und sich selbst wiederholenden Aufrufen nicht standardmäßig die Innenevents abfangen

            LogDebugMessage(string.Format("EasyFunction call: \"{0}\"", RuleName));

            StringBuilder query = new StringBuilder(Query);
            // Work with standard place holders
            ParameterParser.ReplaceParametersInQuery(query);
            // The test uses the stored Query, not the builder. A query that is blank before
            // parameter replacement therefore takes the run-all branch, even if replacement would
            // have added text.
            if (!string.IsNullOrEmpty(Query.Trim()))
            {
                //Work with specific place holders ([#RowFunc[scriptname]] and [#FuncButton[scriptname]])
                SpecialPlaceHolderParser.ResolveAll(query);
                
                // Work with field place holders ([name.field;1])
                List<string> phs = PlaceHolderParser.GetPlaceHolders(query.ToString());
                foreach (string ph in phs)
                {
                    // Each placeholder is replaced with the form value for pVal.Row, with quotes
                    // doubled. A placeholder ending in '.number' (any case) whose value is empty
                    // becomes 0, so 'WHERE x > [...number]' turns into 'WHERE x > 0' instead of
                    // ending in a dangling operator.
                    string content = EscapeSqlValue(FormDataHelper.GetFormData(pVal.Form, pVal.Row, ph));
                    if (ph.ToLower().EndsWith(".number]"))
                        if (!string.IsNullOrEmpty(content))
                            query.Replace(ph, content);
                        else
                            query.Replace(ph, "0");
                    else
                        query.Replace(ph, content);
                }
                // Query Ergebnis verarbeiten
                string result = string.Empty;
                try
                {
                    LogDebugMessage(string.Format("Query: {0}", query.ToString()));
                    object res = QueryUtils.ExecuteScalar(query.ToString());
                    // A null result and DBNull both end as an empty string, and an empty result
                    // selects no condition.
                    result = res == null ? string.Empty : res.ToString();
                    LogDebugMessage(string.Format("Query result: \"{0}\"", result));
                }
                catch (Exception ex)
                {
                    // The original exception is logged and then replaced by an
                    // EasyFunctionException. It carries the translated text plus the final query
                    // text, so the caller sees the query that failed.
                    ModuleUtils.Log(ex);
                    throw new EasyFunctionException(string.Format("{0}: {1}", 
                        SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Failed to execute query"), query.ToString()));
                }

                if (!string.IsNullOrEmpty(result) && Conditions.ContainsKey(result))
                {
                    LogDebugMessage(string.Format("Condition call: \"{0}\"", result));
                    Conditions[result].Execute(pVal);
                    LogDebugMessage(string.Format("End Condition call: \"{0}\"", result));
                    // The new value is combined with the previous one, so a false set earlier by
                    // another rule is kept.
                    SwissAddonFramework.Global.SAPAction = SwissAddonFramework.Global.SAPAction && !Conditions[result].StopB1Action;
                }
            }
            else
                foreach (EasyFunctionCondition condition in Conditions.Values)
                {
                    LogDebugMessage(string.Format("Condition call: \"{0}\"", condition.ConditionName));
                    condition.Execute(pVal);
                    LogDebugMessage(string.Format("End Condition call: \"{0}\"", condition.ConditionName));
                    SwissAddonFramework.Global.SAPAction = SwissAddonFramework.Global.SAPAction && !condition.StopB1Action;
                    // Stops after the first condition that leaves the action blocked. If SAPAction
                    // was already false on entry, only the first condition runs.
                    if (!SwissAddonFramework.Global.SAPAction)
                        break;
                }
            LogDebugMessage(string.Format("End EasyFunction call: \"{0}\"", RuleName));
        }

        /// <summary>
        /// Writes this rule as a new record through the DI GeneralService, with each condition as a
        /// COR_CUSTOM_EFCOND child row. The record gets a freshly fetched Code, which also
        /// overwrites ObjectKey. RefreshRules then reloads everything, so this instance is not the
        /// one the cache holds.
        /// </summary>
        public void Import()
        {
            ObjectKey = GetNextAvailableObjectKey();
            
            GeneralService generalService = (GeneralService)B1Connector.GetB1Connector().Company.GetCompanyService()
                                                          .GetGeneralService("COR_CUSTOM_EFRULE");
            GeneralData header = (GeneralData)generalService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);

            GeneralDataCollection childColl = header.Child("COR_CUSTOM_EFCOND");

            header.SetProperty("Code", ObjectKey);
            header.SetProperty("U_RuleName", RuleName);
            header.SetProperty("U_RuleDesc", RuleDesc);
            header.SetProperty("U_Query", Query);
            header.SetProperty("U_ProcInnerEvents", ProcInnerEvents ? "Y" : "N");

            GeneralData child;
            foreach (EasyFunctionCondition condition in Conditions.Values)
            {
                
                child = childColl.Add();
                child.SetProperty("U_ConditionName", condition.ConditionName);
                // LinkedRulesExist later reads U_Rule to find conditions that point at a rule.
                child.SetProperty("U_Rule", condition.Rule);
                child.SetProperty("U_Commands", condition.Commands);
                child.SetProperty("U_StopB1Action", condition.StopB1Action ? "Y" : "N");
                child.SetProperty("U_ActiveForm", condition.ActiveForm ? "Y" : "N");
            }
            generalService.Add(header);

            // Reloading also registers the imported C# conditions as methods, which makes them
            // executable.
            RefreshRules();
        }

        /// <summary>
        /// Deletes the child condition rows first and then the rule row, both matched on Code =
        /// ObjectKey, and then reloads the cache. Callers that must keep referenced rules can ask
        /// LinkedRulesExist first.
        /// </summary>
        public void Delete()
        {
            string query = QueryUtils.FormatQuery(
                string.Format(@"DELETE FROM [@COR_CUSTOM_EFRULE] WHERE [Code] = '{0}'", EscapeSqlValue(ObjectKey)));
            string queryChilds = QueryUtils.FormatQuery(
                string.Format(@"DELETE FROM [@COR_CUSTOM_EFCOND] WHERE [Code] = '{0}'", EscapeSqlValue(ObjectKey)));
            QueryUtils.ExecuteNonQuery(queryChilds);
            QueryUtils.ExecuteNonQuery(query);
            RefreshRules();

        }

        /// <summary>
        /// Writes only when the C# or the VB code manager is in debug mode.
        /// </summary>
        private void LogDebugMessage(string message)
        {
            bool debugMode = CodeManager.GetCSManager().DebugMode || CodeManager.GetVBManager().DebugMode;
            if (debugMode)
                Debug.WriteMessage(message, Debug.DebugLevel.INFO);
        }
        #endregion
    }
}
