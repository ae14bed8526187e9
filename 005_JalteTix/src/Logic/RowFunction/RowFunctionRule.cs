/*
 * Loads row-function rules from the COR_CUSTOM_RFRULE user table into two static caches and runs a
 * rule against a form's matrix. RefreshRules must run before any lookup returns a rule, and it
 * also registers each C# condition and action with the code manager. Import and Delete call it
 * after writing, so the caches follow the table. Execute walks the matrix rows, building and
 * running the rule's query once per row through ProcessRow and dispatching the matching
 * conditions. It then runs the end-result actions and leaves the outcome in Global.SAPAction.
 */
namespace JalteTix.Logic.RowFunction
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Text;
    using SAPbobsCOM;
    using SwissAddonFramework;
    using JalteTix.Logic.Code;
    using JalteTix.Logic.EasyFunction;
    using SwissAddonFramework.UI.Components;

    class RowFunctionRule
    {
        /// <summary>
        /// Both caches are static and shared by every caller. ruleNames maps a rule name to its key
        /// in ruleCache, so the two are always cleared and filled together.
        /// </summary>
        private static Dictionary<string, RowFunctionRule> ruleCache = new Dictionary<string, RowFunctionRule>();
        private static Dictionary<string, string> ruleNames = new Dictionary<string, string>();

        /// <summary>
        /// Because of the ISNULL defaults, every column comes back non-null: texts as empty
        /// strings, flags as N or empty (both read as false), and scan direction as 0.
        /// </summary>
        private const string GetRulesQuery = @"
            SELECT
                [Code]
                ,ISNULL([U_RuleName],'') AS [RuleName]
                ,ISNULL([U_RuleDesc],'') AS [RuleDesc] 
                ,ISNULL([U_Query],'') AS [Query] 
                ,ISNULL([U_ProcInnerEvents],'N') AS [ProcInnerEvents]
                ,ISNULL([U_ExcludeLastRow],'') AS [ExcludeLastRow]
                ,ISNULL([U_IgnoreSubTotals],'') AS [IgnoreSubTotals]
                ,ISNULL([U_MatrixId],'') AS [MatrixId]
                ,ISNULL([U_ScanDirection],0) AS [ScanDirection]
            FROM  [@COR_CUSTOM_RFRULE]
            ORDER BY [U_RuleName]";

        public enum ScanDirection
        {
            TopDown = 0,
            BottomUp = 1
        }

        #region Public properties

        public string ObjectKey { get; set; }
        public string RuleName { get; set; }
        public string RuleDesc { get; set; }
        public string Query { get; set; }
        public bool ProcInnerEvents { get; set; }
        public bool ExcludeLastRow { get; set; }
        public bool IgnoreSubTotals { get; set; }
        public string MatrixId { get; set; }
        public ScanDirection ScanDir { get; set; }
        public Dictionary<string, List<RowFunctionRow>> Conditions { get; set; }
        public List<RowFunctionAction> EndResults { get; set; }

        #endregion

        #region Constructors

        private RowFunctionRule()
        {
        }

        public RowFunctionRule(
            string ruleName,
            string ruleDesc,
            string query,
            bool procInnerEvents,
            bool excludeLastRow,
            bool ignoreSubTotals,
            string matrixId,
            ScanDirection scanDirection)
        {
            // Null texts become empty, so Execute can call Query.Trim safely. Conditions and
            // EndResults stay null here and must be assigned before Import or Execute.
            RuleName = string.IsNullOrEmpty(ruleName) ? string.Empty : ruleName;
            RuleDesc = string.IsNullOrEmpty(ruleDesc) ? string.Empty : ruleDesc;
            Query = string.IsNullOrEmpty(query) ? string.Empty : query;
            ProcInnerEvents = procInnerEvents;
            ExcludeLastRow = excludeLastRow;
            IgnoreSubTotals = ignoreSubTotals;
            MatrixId = matrixId;
            ScanDir = scanDirection;
        }

        #endregion

        #region Internal methods

        public static void RefreshRules()
        {
            // Dictionary.Add throws ArgumentException if two rows share a rule name, which ends
            // the refresh with the caches partly filled.
            ruleCache.Clear();
            ruleNames.Clear();
            string qs = QueryUtils.FormatQuery(GetRulesQuery);
            using (DbDataReader reader = QueryUtils.ExecuteReader(qs))
            {
                while (reader.Read())
                {
                    RowFunctionRule rule = new RowFunctionRule();
                    rule.ObjectKey = reader["Code"].ToString();
                    rule.RuleName = reader["RuleName"].ToString();
                    rule.RuleDesc = reader["RuleDesc"].ToString();
                    rule.Query = reader["Query"].ToString();
                    rule.ProcInnerEvents = reader["ProcInnerEvents"].ToString() == "Y";
                    rule.ExcludeLastRow = reader["ExcludeLastRow"].ToString() == "Y";
                    rule.IgnoreSubTotals = reader["IgnoreSubTotals"].ToString() == "Y";
                    rule.MatrixId = reader["MatrixId"].ToString();
                    // Any value other than 0 casts without error and takes the BottomUp branch in
                    // Execute.
                    rule.ScanDir = (ScanDirection)Convert.ToInt32(reader["ScanDirection"]);
                    rule.Conditions = RowFunctionRow.GetByKey(rule.ObjectKey);
                    rule.EndResults = RowFunctionAction.GetByKey(rule.ObjectKey);
                    ruleCache.Add(rule.ObjectKey, rule);
                    ruleNames.Add(rule.RuleName, rule.ObjectKey);
                }
            }

            // Add C# to code manager
            CodeManager.GetCSManager().RemoveAllRowFunctionMethods();
            // All row-function methods are removed first, so code from deleted or edited rules
            // does not stay registered. Each C# body then gets a final return of Global.SAPAction,
            // so the method yields the flag as it stands after the user's commands.
            foreach (RowFunctionRule rule in ruleCache.Values)
            {
                foreach (List<RowFunctionRow> rules in rule.Conditions.Values)
                {
                    foreach (RowFunctionRow row in rules)
                    {
                        if (row.Type == RowFunctionRow.ConditionType.CSharp)
                        {
                            StringBuilder sb = new StringBuilder(row.Commands);
                            sb.AppendLine("return SwissAddonFramework.Global.SAPAction;");
                            CodeManager.GetCSManager().AddMethod(row.MethodName, sb.ToString());
                        }
                    }
                }
                foreach (RowFunctionAction action in rule.EndResults)
                {
                    if (action.Type == RowFunctionRow.ConditionType.CSharp)
                    {
                        StringBuilder sb = new StringBuilder(action.Commands);
                        sb.AppendLine("return SwissAddonFramework.Global.SAPAction;");
                        CodeManager.GetCSManager().AddMethod(action.MethodName, sb.ToString());
                    }
                }
            }
        }

        public static RowFunctionRule GetByKey(string objectKey)
        {
            if (!ruleCache.ContainsKey(objectKey)) { return null; }
            return ruleCache[objectKey];
        }

        public static RowFunctionRule GetByName(string name)
        {
            // An exact name is looked up directly. Otherwise the first name that matches ignoring
            // case wins.
            if (!ruleNames.ContainsKey(name))
            {
                foreach (string key in ruleNames.Keys)
                {
                    if (key.ToLower() == name.ToLower()) { return GetByKey(ruleNames[key]); }
                }
                return null;
            }
            return GetByKey(ruleNames[name]);
        }

        public static bool RuleExists(string ruleName)
        {
            bool returnValue = false;

            // Matching ignores case, so Order and ORDER count as the same rule name here.
            foreach (string name in ruleNames.Keys)
            {
                if (name.ToLower() == ruleName.ToLower())
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        public static List<RowFunctionRule> GetAll()
        {
            List<RowFunctionRule> returnValue = new List<RowFunctionRule>();
            // Callers get a new list they may change freely, but the rule objects in it are the
            // cached ones.
            returnValue.AddRange(ruleCache.Values);
            return returnValue;
        }

        public static string GetNextAvailableObjectKey()
        {
            return QueryUtils.GetNextAvailableUDTCode("COR_CUSTOM_RFRULE");
        }

        public static bool LinkedRulesExist(string objectKey)
        {
            RowFunctionRule rule = GetByKey(objectKey);
            if (rule == null) { return false; }

            // Count the custom fields that are linked with the rule name
            string qs = QueryUtils.FormatQuery(string.Format(
                "SELECT COUNT(*) FROM [@LANVAVEL_FIELD] WHERE ISNULL([U_Type],0) = 31 AND ISNULL([U_EasyFunctionRule],'') = '{0}' AND ISNULL([U_DeletedF],'N') != 'Y'",
                rule.RuleName.Replace("'", "''")));

            // Unknown keys return false before this point. The query counts undeleted field rows
            // of type 31 that name this rule; single quotes in the name are doubled so it stays
            // one SQL literal.
            int count = Convert.ToInt32(QueryUtils.ExecuteScalar(qs));
            return count > 0; 
        }

        /// <summary>
        /// RowFunctions are used for Easy Function Syntax purposes. Unlike normal rules, 
        /// this method executes the rule on the given event and 
        /// </summary>
        /// <param name="pVal"></param>
        public void Execute(CustomizeEvent pVal)
        {
            // This result is overwritten after the row scan with Global.SAPAction, which is set
            // true just below.
            bool returnValue = true;
            // The shared row data is reset on every call, even an ignored one, so values gathered
            // in an earlier call do not feed this call's tokens.
            RowFunctionData.Instance.Reset();
            // Only validate events are filtered; other inner events always proceed.
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_VALIDATE && pVal.InnerEvent && !ProcInnerEvents) { return; } // Ignore if inner event
            EasyFunctionUtils.LogDebugMessage(string.Format("RowFunction call: \"{0}\"", RuleName));
SwissAddonFramework.Global.SAPAction = true;
// A blank query skips the row scan entirely, but the end-result actions still run.
if (!string.IsNullOrEmpty(Query.Trim()))
{
            SwissAddonFramework.UI.Components.Matrix matrix = SwissAddonFramework.UI.Components.Matrix.GetFromUID(pVal.Form, MatrixId);

            # region Ignore subtotals implementation

string firstCol = string.Empty;
// Subtotal rows are found through the column with UID 257. If the matrix has no such column,
// firstCol stays empty and no row is skipped, even with IgnoreSubTotals set.
if (IgnoreSubTotals)
{
    for (int i = 0; i < matrix.Columns.Count; i++)
    {
        if (matrix.Columns[i].UniqueID == "257")
        {
            firstCol = matrix.Columns[i].UniqueID;
            break;
        }
    }
}

# endregion

if (ScanDir == ScanDirection.TopDown)
{
    // Rows count from 1, while GetValue takes r - 1. With ExcludeLastRow and 5 rows, only rows 1
    // to 4 are processed.
    for (int r = 1; r <= matrix.Rows.Count; r++)
    {
        if (ExcludeLastRow && r == matrix.Rows.Count) { break; }; // Do not handle the last row

        # region Ignore subtotals implementation

        if (IgnoreSubTotals && !string.IsNullOrEmpty(firstCol))
        {
            string val = matrix.GetValue(firstCol, r - 1);
            if (!string.IsNullOrEmpty(val)) { continue; }
        }

        # endregion

        // ProcessRow returns false when a matched condition has StopScanning set, which ends the
        // scan of the remaining rows.
        if (!ProcessRow(pVal, r)) { break; }
    }
}
else
{
    // The scan starts at the last row, so ExcludeLastRow skips only the first pass: with 5 rows it
    // handles 4, 3, 2, 1.
    for (int r = matrix.Rows.Count; r >= 1; r--)
    {
        if (ExcludeLastRow && r == matrix.Rows.Count) { continue; }; // Do not handle the last row

        # region Ignore subtotals implementation

        if (IgnoreSubTotals && !string.IsNullOrEmpty(firstCol))
        {
            string val = matrix.GetValue(firstCol, r - 1);
            if (!string.IsNullOrEmpty(val)) { continue; }
        }

        # endregion

        if (!ProcessRow(pVal, r)) { break; }
    }
}
}

// End-result actions run in order. The first that returns false makes the result false and stops
// the rest.
returnValue = SwissAddonFramework.Global.SAPAction;
foreach (RowFunctionAction action in EndResults)
{
    if (!action.Execute(pVal))
    {
        returnValue = false;
        break;
    }
}

SwissAddonFramework.Global.SAPAction = returnValue;
            EasyFunctionUtils.LogDebugMessage(string.Format("End RowFunction call: \"{0}\"", RuleName));
    }

        public void Import()
{
    // A fresh key is always taken, replacing any ObjectKey the object already had.
    this.ObjectKey = GetNextAvailableObjectKey();

    // Save changes
    GeneralService objService = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService("COR_CUSTOM_RFRULE");
    // The header and its two child collections, COR_CUSTOM_RFROW for conditions and
    // COR_CUSTOM_RFACT for actions, are saved together by the single Add call below.
    GeneralData objData = (GeneralData)objService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);
    GeneralDataCollection objRows = objData.Child("COR_CUSTOM_RFROW");
    GeneralDataCollection objActions = objData.Child("COR_CUSTOM_RFACT");

    // Set the header info
    objData.SetProperty("Code", this.ObjectKey);
    objData.SetProperty("U_RuleName", this.RuleName);
    objData.SetProperty("U_RuleDesc", this.RuleDesc);
    objData.SetProperty("U_Query", this.Query);
    objData.SetProperty("U_ProcInnerEvents", this.ProcInnerEvents ? "Y" : "N");
    objData.SetProperty("U_ExcludeLastRow", this.ExcludeLastRow ? "Y" : "N");
    objData.SetProperty("U_IgnoreSubTotals", this.IgnoreSubTotals ? "Y" : "N");
    objData.SetProperty("U_MatrixId", this.MatrixId);
    // Flags are written as Y or N and the direction as its int value, the same forms RefreshRules
    // reads back.
    objData.SetProperty("U_ScanDirection", (int)this.ScanDir);

    foreach (List<RowFunctionRow> rules in Conditions.Values)
    {
        foreach (RowFunctionRow rule in rules)
        {
            GeneralData child = objRows.Add();
            child.SetProperty("U_ConditionName", rule.ConditionName);
            child.SetProperty("U_Rule", rule.Rule);
            child.SetProperty("U_Commands", rule.Commands);
            child.SetProperty("U_ParamName", rule.ParamName);
            child.SetProperty("U_ParamValue", rule.ParamValue);
            child.SetProperty("U_StopScanning", rule.StopScanning ? "Y" : "N");
            child.SetProperty("U_StopB1Action", rule.StopB1Action ? "Y" : "N");
        }
    }

    foreach (RowFunctionAction action in EndResults)
    {
        GeneralData child = objActions.Add();
        child.SetProperty("U_Query", action.Query);
        child.SetProperty("U_Rule", action.Rule);
        child.SetProperty("U_Commands", action.Commands);
        child.SetProperty("U_StopB1Action", action.StopB1Action ? "Y" : "N");
        child.SetProperty("U_Description", action.Description);
        child.SetProperty("U_QueryDisp", action.QueryDisp);
    }

    // The refresh afterwards rebuilds the caches from the table, so the caches hold new objects,
    // not this one.
    objService.Add(objData);

    // Now refresh the rules
    RefreshRules();
}

        public void Delete()
{
    // Prepare the key
    GeneralService objService = SwissAddonFramework.B1Connector.GetB1Connector().Company.GetCompanyService().GetGeneralService("COR_CUSTOM_RFRULE");
    GeneralDataParams param = (GeneralDataParams)objService.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralDataParams);
    param.SetProperty("Code", this.ObjectKey);
    // Deletion is by Code alone, so ObjectKey must hold the table key. The refresh then drops the
    // rule and its C# methods.
    objService.Delete(param);

    // Now refresh the rules
    RefreshRules();
}

        #endregion

        /// <summary>
        /// Builds this row's query from the Query template and runs it, then runs the conditions
        /// stored under its result. Returns false only when one of them asks to stop scanning.
        /// </summary>
        private bool ProcessRow(CustomizeEvent pVal, int row)
{
    bool returnValue = true;

    // Prepare the query
    StringBuilder qs = new StringBuilder(this.Query);

    // Replace parameters
    ParameterParser.ReplaceParametersInQuery(qs);

    // Resolve placeholders
    SpecialPlaceHolderParser.ResolveAll(qs);
    // Each call starts from a new copy of the template. Parameter markers, special placeholders
    // and row-function tokens are resolved before GetPlaceHolders, so what remains are the
    // data-source and form placeholders.
    RowFunctionTokenParser.ResolveFunctions(qs);

        List<string> placeHolders = PlaceHolderParser.GetPlaceHolders(qs.ToString());
        foreach (string ph in placeHolders)
        {
            // Values come from the form for this row. Single quotes are doubled so a value stays
            // inside its SQL string literal.
            string fieldVal = FormDataHelper.GetFormData(pVal.Form, row, ph);
            if (fieldVal != null)
            {
                fieldVal = fieldVal.Replace("'", "''");
            }
            // An empty .Number value (the match ignores case) becomes 0, keeping the SQL numeric.
            // Elsewhere, a null value passed to StringBuilder.Replace removes the placeholder.
            if (ph.ToLower().EndsWith(".number]"))
            {
                if (!string.IsNullOrEmpty(fieldVal))
                {
                    qs.Replace(ph, fieldVal);
                }
                else
                {
                    qs.Replace(ph, "0");
                }
            }
            else
            {
                qs.Replace(ph, fieldVal);
            }
        }

            // Execute the query
            string result = string.Empty;
            object res;
            try
            {
                EasyFunctionUtils.LogDebugMessage(string.Format("Query: {0}", qs.ToString()));
                res = QueryUtils.ExecuteScalar(qs.ToString());
                result = (res != null) ? res.ToString() : string.Empty;
                EasyFunctionUtils.LogDebugMessage(string.Format("Query result: \"{0}\"", result));
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                // The caught exception is logged, then replaced by an EasyFunctionException with
                // the translated message and the full query text.
                throw new EasyFunctionException(string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Failed to execute query"), qs.ToString()));
            }

            // Check for condition
            if (!string.IsNullOrEmpty(result) && Conditions.ContainsKey(result))
            {
                // The query's text result is the condition key. A null or empty result matches
                // nothing; a result of 2 runs every condition stored under 2, in list order.
                foreach (RowFunctionRow rule in Conditions[result])
                {
                    EasyFunctionUtils.LogDebugMessage(string.Format("Condition call: \"{0}\"", result));
                    rule.Execute(pVal, row);
                    EasyFunctionUtils.LogDebugMessage(string.Format("End Condition call: \"{0}\"", result));
                    // StopScanning ends the remaining conditions in this group and, through the
                    // false return, the row scan in Execute.
                    if (rule.StopScanning)
                    {
                        returnValue = false;
                        break;
                    }
                }
            }

            return returnValue;
        }
    }
}
