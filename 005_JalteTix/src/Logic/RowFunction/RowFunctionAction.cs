/*
 * Loads the end-of-row actions stored for one object key and runs them against a form event.
 * GetByKey turns each record of the @COR_CUSTOM_RFACT table into an instance. Execute first
 * evaluates the instance's condition query through ExecuteQuery, which fills placeholders from the
 * event's form and row. Only when that query yields 1 or true does Execute run the action chosen
 * by Rule: a named EasyFunction rule, a list of parsed commands, or a compiled C# method called by
 * reflection. Its result combines StopB1Action with the shared
 * SwissAddonFramework.Global.SAPAction flag, which commands may clear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using SAPbouiCOM;
using System.Data.Common;
using JalteTix.Logic.Code;
using JalteTix.Logic.EasyFunction;

namespace JalteTix.Logic.RowFunction
{
    class RowFunctionAction
    {
        public String ObjectKey { get; set; }

        public String Query { get; set; }

        public String Rule { get; set; }

        public String Commands { get; set; }

        public Boolean StopB1Action { get; set; }

        /// <summary>
        /// Derived from Rule on every read, so changing Rule changes the branch Execute takes;
        /// RowFunctionRow.GetConditionType maps the text to a type.
        /// </summary>
        public RowFunctionRow.ConditionType Type { get { return RowFunctionRow.GetConditionType(Rule); } }

        public String Description { get; set; }

        public String QueryDisp { get; set; }

        public String MethodName
        {
            get
            {
                // Name of the compiled C# member for this action: for ObjectKey "A1" and lineId
                // "3" it is "ER_ACT_A1_3", and Execute calls it as "Run_ER_ACT_A1_3".
                return String.Format("ER_ACT_{0}_{1}", ObjectKey, lineId);
            }
        }

        /// <summary>
        /// Set only by GetByKey from the LineId column; instances built with the public constructor
        /// keep it empty.
        /// </summary>
        private string lineId = string.Empty;
        /// <summary>
        /// Event of the current Execute call, kept so that ExecuteQuery can read its form and row.
        /// </summary>
        private CustomizeEvent pVal;

        /// <summary>
        /// Used by GetByKey, which fills every property from a reader row.
        /// </summary>
        private RowFunctionAction()
        { }

        public RowFunctionAction(
            String query,
            String rule,
            String commands,
            Boolean stopB1Action,
            String description,
            String queryDisp)
        {
            // Null or empty inputs become empty strings, so the later Query.Trim and
            // Commands.Split calls do not meet null.
            Query = string.IsNullOrEmpty(query) ? string.Empty : query;
            Rule = string.IsNullOrEmpty(rule) ? string.Empty : rule;
            Commands = string.IsNullOrEmpty(commands) ? string.Empty : commands;
            StopB1Action = stopB1Action;
            Description = string.IsNullOrEmpty(description) ? string.Empty : description;
            QueryDisp = string.IsNullOrEmpty(queryDisp) ? string.Empty : queryDisp;
        }

        public static List<RowFunctionAction> GetByKey(String objectKey)
        {
            List<RowFunctionAction> result = new List<RowFunctionAction>();
            // A null key becomes empty, and single quotes are doubled before the key goes into the
            // WHERE clause; for example O'X becomes O''X.
            String query = QueryUtils.FormatQuery(String.Format(GetEndResultsQueryTemplate, (objectKey ?? string.Empty).Replace("'", "''")));
            using (DbDataReader r = QueryUtils.ExecuteReader(query))
            {
                while (r.Read())
                {
                    RowFunctionAction action = new RowFunctionAction();
                    action.ObjectKey = r["Code"].ToString();
                    action.lineId = r["LineId"].ToString();
                    action.Query = r["Query"].ToString();
                    action.Rule = r["Rule"].ToString();
                    action.Commands = r["Commands"].ToString();
                    // Only the exact text "Y" turns the flag on; "y", "N" or the empty string from
                    // ISNULL give false.
                    action.StopB1Action = r["StopB1Action"].ToString().Equals("Y");
                    action.Description = r["Description"].ToString();
                    action.QueryDisp = r["QueryDisp"].ToString();
                    result.Add(action);
                }
            }
            return result;
        }

        /// <summary>
        /// ISNULL keeps every selected column non-null, so the reader's ToString calls get text
        /// rather than DBNull; a missing LineId reads as "-1".
        /// </summary>
        private static string GetEndResultsQueryTemplate =
            @"
            SELECT
                [Code]
                ,ISNULL([LineId],-1) AS [LineId]
                ,ISNULL([U_Query],'') AS [Query]
                ,ISNULL([U_Rule],'') AS [Rule]
                ,ISNULL([U_Commands],'') AS [Commands]
                ,ISNULL([U_StopB1Action],'') AS [StopB1Action]
                ,ISNULL([U_Description],'') AS [Description]
                ,ISNULL([U_QueryDisp],'') AS [QueryDisp]
            FROM [@COR_CUSTOM_RFACT]
            WHERE [Code] = '{0}'";

        /// <summary>
        /// Returns whether the B1 action may continue. Unlike RowFunctionRow.Execute, it never
        /// assigns SwissAddonFramework.Global.SAPAction itself.
        /// </summary>
        public bool Execute(CustomizeEvent pVal)
        {
            // Must be stored before ExecuteQuery runs, because that method reads the form and row
            // from this field.
            this.pVal = pVal;

            EasyFunctionUtils.LogDebugMessage(string.Format("RowFunction Action call, line: \"{0}\"", lineId));

            bool queryResult = ExecuteQuery();
            // A false condition, including one from an empty query, means the action does not
            // apply and the B1 action may go on.
            if (!queryResult)
            {
                return true;
            }
            switch (Type)
            {
                case RowFunctionRow.ConditionType.Rule:
                    if (!String.IsNullOrEmpty(Rule))
                    {
                        // Rule names an EasyFunction rule; a name that resolves to nothing aborts
                        // with an EasyFunctionException instead of being skipped.
                        EasyFunctionRule r = EasyFunctionRule.GetByName(Rule);
                        if (r == null)
                        {
                            throw new EasyFunctionException(
                                String.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid RowFunction Rule"), Rule));
                        }
                        r.Execute(pVal);
                    }
                    break;
                case RowFunctionRow.ConditionType.Command:
                    if (!String.IsNullOrEmpty(Commands))
                    {
                        // All commands are parsed before any of them runs, so one bad line stops
                        // the whole list with an exception and none execute.
                        List<ICommand> commands = CreateCommands(pVal);
                        foreach (ICommand command in commands)
                        {
                            command.SetSAPForm(pVal.Form);
                            command.Execute();
                            // A command that clears SAPAction ends the list, and the cleared flag
                            // then makes Execute return false. Unlike in RowFunctionRow, commands
                            // here are not given a current row.
                            if (!SwissAddonFramework.Global.SAPAction)
                            {
                                break;
                            }
                        }
                    }
                    break;
                case RowFunctionRow.ConditionType.CSharp:
                    if (!String.IsNullOrEmpty(Commands))
                    {
                        try
                        {
                            // Calls the compiled helper member named "Run_" plus MethodName,
                            // passing the event as its only argument.
                            CodeManager.GetCSManager().HelperObject.GetType().InvokeMember("Run_" + MethodName,
                                                                                                    System.Reflection.BindingFlags.InvokeMethod,
                                                                                                    null,
                                                                                                    CodeManager.GetCSManager().HelperObject,
                                                                                                    new Object[] { pVal });
                        }
                        catch (CodeCompilerException ex)
                        {
                            // A compile error opens the C# code editor with the error, and the
                            // action then counts as finished.
                            JalteTix.View.CodeEditor.ShowCodeEditor(JalteTix.View.CodeEditor.Language.CS, ex);
                        }
                        catch (Exception ex)
                        {
                            // Reflection wraps the script's exception in a
                            // TargetInvocationException, so the inner exception carries the
                            // script's own message and stack.
                            Exception e = (ex.InnerException != null ? ex.InnerException : ex);
                            // Outside debug mode a script runtime error is logged and rethrown.
                            if (!CodeManager.GetCSManager().DebugMode)
                            {
                                ModuleUtils.Log(e);
                                // The message is prefixed with the called member name, for example
                                // "Run_ER_ACT_A1_3: ...".
                                throw new EasyFunctionException(String.Format("{0}: {1}", "Run_" + MethodName, e.Message));
                            }
                            else
                            {
                                // In debug mode the error is shown in the code editor and not
                                // rethrown, so Execute still reaches its final return.
                                JalteTix.View.CodeEditor.ShowCodeEditor(default(JalteTix.View.CodeEditor.Language),
                                                     default(JalteTix.View.CodeEditor.ParseType),
                                                     "Run_" + MethodName,
                                                     CodeManager.GetCSManager().Sourcecode,
                                                     (editor) =>
                                                     {
                                                         var st = new System.Diagnostics.StackTrace(e, true);
                                                         // The last frame of the exception's trace is the one
                                                         // nearest the reflected call; its file line number
                                                         // places both the marker and the message in the
                                                         // script source.
                                                         editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1,
                                                                                                    0,
                                                                                                    true);
                                                         editor.AddMessage(JalteTix.View.CodeEditor.MessageType.ERROR,
                                                                                                    st.GetFrame(st.FrameCount - 1).GetFileLineNumber(),
                                                                                                    e.Message);
                                                         editor.SaveButton = false;
                                                     });
                            }
                        }
                    }
                    break;
            }
            // False if this action stops the B1 action or any command cleared SwissAddonFramework.Global.SAPAction.
            return !this.StopB1Action && SwissAddonFramework.Global.SAPAction;
        }

        private List<ICommand> CreateCommands(CustomizeEvent pVal)
        {
            List<ICommand> commands = new List<ICommand>();
            // The Commands text is split on carriage returns; empty pieces and lines that
            // CommandParser treats as comments are skipped.
            String[] lines = Commands.Split('\r');
            foreach (string line in lines)
            {
                if (!String.IsNullOrEmpty(line) && !CommandParser.IsComment(line))
                {
                    String command = String.Empty;
                    String parameters = String.Empty;
                    // A line that does not parse, or whose command the factory cannot build
                    // (returns null), raises an EasyFunctionException that names that line.
                    if (!CommandParser.ParseCommand(line, out command, out parameters))
                    {
                        throw new EasyFunctionException(
                            String.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid command"), line));
                    }
                    ICommand c = CommandFactory.CreateCommand(command, parameters, pVal);
                    if (c == null)
                    {
                        throw new EasyFunctionException(
                            String.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid command"), line));
                    }
                    commands.Add(c);
                }
            }
            return commands;
        }

        private bool ExecuteQuery()
        {
            Boolean result = false;

            StringBuilder query = new StringBuilder(Query);

            // Parameters, special placeholders and row-function tokens are resolved in this order
            // before form placeholders are read. The emptiness check below tests the raw Query,
            // not this expanded text.
            ParameterParser.ReplaceParametersInQuery(query);
            SpecialPlaceHolderParser.ResolveAll(query);
            RowFunctionTokenParser.ResolveFunctions(query);

            if (!String.IsNullOrEmpty(Query.Trim()))
            {
                List<String> placeHolders = PlaceHolderParser.GetPlaceHolders(query.ToString());
                foreach (String placeHolder in placeHolders)
                {
                    // Each placeholder is read from the event's form at the event's row, and
                    // single quotes in the value are doubled so it can sit inside a SQL string
                    // literal.
                    String val = FormDataHelper.GetFormData(pVal.Form, pVal.Row, placeHolder);
                    if (val != null)
                    {
                        val = val.Replace("'", "''");
                    }

                    // Placeholders ending in ".number]" (in any case) are replaced by a number in
                    // invariant format: "1,234.50" becomes 1234.50 and an empty value becomes 0.
                    // Text that fails to parse aborts with the partly filled query in the message.
                    if (placeHolder.ToLower().EndsWith(".number]"))
                    {
                        if (!string.IsNullOrEmpty(val))
                        {
                            Decimal number;
                            if (!Decimal.TryParse(val.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                            {
                                throw new EasyFunctionException(string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Failed to execute query"), query.ToString()));
                            }
                            query.Replace(placeHolder, number.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            query.Replace(placeHolder, "0");
                        }
                    }
                    else
                    {
                        // Any other placeholder is replaced by its quote-doubled text.
                        query.Replace(placeHolder, val);
                    }
                }

                try
                {
                    EasyFunctionUtils.LogDebugMessage(string.Format("Query: {0}", query.ToString()));
                    // Only the first column of the first row counts.
                    object queryResult = QueryUtils.ExecuteScalar(query.ToString());
                    if (queryResult != null)
                    {
                        // Only "1", or "true" in any case, makes the condition hold; "0", "yes" or
                        // a null result leave it false.
                        result = queryResult.ToString() == "1" || queryResult.ToString().ToLower() == "true";
                        EasyFunctionUtils.LogDebugMessage(string.Format("Query result: \"{0}\"", queryResult.ToString()));
                    }
                }
                catch (Exception e)
                {
                    ModuleUtils.Log(e);
                    // Any failure while executing is logged and rethrown as an
                    // EasyFunctionException that carries the full query text.
                    throw new EasyFunctionException(string.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Failed to execute query"), query.ToString()));
                }
            }
            return result;
        }
    }
}
