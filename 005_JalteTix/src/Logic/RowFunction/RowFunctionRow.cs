/*
 * Holds the per-condition rows that a RowFunction rule applies to form rows, and runs one of them
 * for a given row. GetByKey reads the @COR_CUSTOM_RFROW records for an object key and groups them
 * by condition name. Execute first records ParamName and ParamValue for the row in the shared
 * RowFunctionData. It then runs the branch selected from Rule: an EasyFunction rule, parsed
 * commands that receive the form and current row, a compiled C# method called by reflection, or
 * nothing. It finishes by writing SwissAddonFramework.Global.SAPAction, which later rows and
 * callers read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SAPbouiCOM;
using System.Data.Common;
using JalteTix.Logic.Code;
using JalteTix.Logic.EasyFunction;

namespace JalteTix.Logic.RowFunction
{
    class RowFunctionRow
    {
        /// <summary>
        /// Stored as text in the Rule column; the negative values mark built-in kinds, and Rule (0)
        /// covers any other text, which is taken as a rule name.
        /// </summary>
        public enum ConditionType
        {
            Rule = 0,
            Command = -1,
            CSharp = -2,
            DoNothing = -3,
        }

        public String ObjectKey { get; set; }

        public String ConditionName { get; set; }

        public String Rule { get; set; }

        public String Commands { get; set; }

        public String ParamName { get; set; }

        public String ParamValue { get; set; }

        public Boolean StopScanning { get; set; }

        public Boolean StopB1Action { get; set; }

        /// <summary>
        /// Recomputed from Rule on each read.
        /// </summary>
        public ConditionType Type { get { return GetConditionType(Rule); } }

        public String MethodName
        {
            get
            {
                // For ObjectKey "A1" and ConditionName "C2" this yields "ER_ROW_A1_C2", which
                // Execute invokes as "Run_ER_ROW_A1_C2".
                return String.Format("ER_ROW_{0}_{1}", ObjectKey, ConditionName);
            }
        }

        private RowFunctionRow()
        { }

        public RowFunctionRow(
            String conditionName,
            String rule,
            String commands,
            String paramName,
            String paramValue,
            Boolean stopScanning,
            Boolean stopB1Action)
        {
            // Null or empty arguments become empty strings; this constructor leaves ObjectKey
            // unset.
            ConditionName = string.IsNullOrEmpty(conditionName) ? string.Empty : conditionName;
            Rule = string.IsNullOrEmpty(rule) ? string.Empty : rule;
            Commands = string.IsNullOrEmpty(commands) ? string.Empty : commands;
            ParamName = string.IsNullOrEmpty(paramName) ? string.Empty : paramName;
            ParamValue = string.IsNullOrEmpty(paramValue) ? string.Empty : paramValue;
            StopScanning = stopScanning;
            StopB1Action = stopB1Action;
        }

        public static Dictionary<String, List<RowFunctionRow>> GetByKey(String objectKey)
        {
            Dictionary<String, List<RowFunctionRow>> result = new Dictionary<string, List<RowFunctionRow>>();
            // A null key becomes empty, and single quotes are doubled before the key goes into the
            // WHERE clause.
            String query = QueryUtils.FormatQuery(String.Format(GetConditionsQueryTemplate, (objectKey ?? string.Empty).Replace("'", "''")));

            using (DbDataReader r = QueryUtils.ExecuteReader(query))
            {
                while (r.Read())
                {
                    RowFunctionRow row = new RowFunctionRow();
                    row.ObjectKey = r["Code"].ToString();
                    row.ConditionName = r["ConditionName"].ToString();
                    row.Rule = r["Rule"].ToString();
                    row.Commands = r["Commands"].ToString();
                    row.ParamName = r["ParamName"].ToString();
                    row.ParamValue = r["ParamValue"].ToString();
                    // Each flag is set only by the exact text "Y".
                    row.StopScanning = r["StopScanning"].ToString().Equals("Y");
                    row.StopB1Action = r["StopB1Action"].ToString().Equals("Y");
                    // Rows are grouped by condition name in the order the reader returns them;
                    // several rows may share one name, and the empty name is a valid key.
                    if (!result.ContainsKey(row.ConditionName))
                    {
                        result.Add(row.ConditionName, new List<RowFunctionRow>());
                    }
                    result[row.ConditionName].Add(row);
                }
            }
            return result;
        }

        public static ConditionType GetConditionType(String rule)
        {
            ConditionType type = ConditionType.Rule;
            // Compares against the exact text of the enum's integer value: "-1" gives Command,
            // "-2" CSharp and "-3" DoNothing, while anything else, including "" or a rule name,
            // gives Rule.
            if (rule == ((int)ConditionType.Command).ToString())
            {
                type = ConditionType.Command;
            }
            else if (rule == ((int)ConditionType.CSharp).ToString())
            {
                type = ConditionType.CSharp;
            }
            else if (rule == ((int)ConditionType.DoNothing).ToString())
            {
                type = ConditionType.DoNothing;
            }
            return type;
        }

        private static String GetConditionsQueryTemplate =
            @"
            SELECT 
                [Code]
                ,ISNULL([U_ConditionName],'') AS [ConditionName]
                ,ISNULL([U_Rule],'') AS [Rule]
                ,ISNULL([U_Commands],'') AS [Commands]
                ,ISNULL([U_ParamName],'') AS [ParamName]
                ,ISNULL([U_ParamValue],'') AS [ParamValue]
                ,ISNULL([U_StopScanning],'') AS [StopScanning]
                ,ISNULL([U_StopB1Action],'') AS [StopB1Action]
            FROM [@COR_CUSTOM_RFROW]
            WHERE [Code] = '{0}'";

        public List<ICommand> CreateCommands(CustomizeEvent pVal)
        {
            List<ICommand> commands = new List<ICommand>();
            // The text is split on carriage returns, and empty pieces and comment lines are
            // skipped. Every line is parsed before any command runs, so one invalid line aborts
            // them all.
            String[] lines = Commands.Split('\r');
            foreach (string line in lines)
            {
                if (!String.IsNullOrEmpty(line) && !CommandParser.IsComment(line))
                {
                    String command = String.Empty;
                    String parameters = String.Empty;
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

        public void Execute(CustomizeEvent pVal, int row)
        {
            RowFunctionData data = RowFunctionData.Instance;
            Boolean commandBlocked = false;
            // The parameter value is recorded before the branch runs, so it is collected for
            // DoNothing rows too and even when the branch later throws.
            data.AddValue(pVal, row, ParamName, ParamValue);
            switch (Type)
            {
                case ConditionType.Rule:
                    if (!String.IsNullOrEmpty(Rule))
                    {
                        // Rule names an EasyFunction rule, looked up on each call; an unknown name
                        // aborts with an EasyFunctionException.
                        EasyFunctionRule r = EasyFunctionRule.GetByName(Rule);
                        if (r == null)
                        {
                            throw new EasyFunctionException(
                                String.Format("{0}: {1}", SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid EasyFunction Rule"), Rule));
                        }
                        r.Execute(pVal);
                    }
                    break;
                case ConditionType.Command:
                    if (!String.IsNullOrEmpty(Commands))
                    {
                        List<ICommand> commands = CreateCommands(pVal);
                        foreach (ICommand command in commands)
                        {
                            // Each command gets the form and this row. The loop stops at the first
                            // command that clears SwissAddonFramework.Global.SAPAction.
                            command.SetSAPForm(pVal.Form);
                            command.SetCurrentRow(row);
                            command.Execute();
                            if (!SwissAddonFramework.Global.SAPAction)
                            {
                                commandBlocked = true;
                                break;
                            }
                        }
                    }
                    break;
                case ConditionType.CSharp:
                    if (!String.IsNullOrEmpty(Commands))
                    {
                        try
                        {
                            CodeManager.GetCSManager().HelperObject.GetType().InvokeMember("Run_" + MethodName,
                                                                                                    System.Reflection.BindingFlags.InvokeMethod,
                                                                                                    null,
                                                                                                    CodeManager.GetCSManager().HelperObject,
                                                                                                    new Object[] { pVal });
                        }
                        catch (CodeCompilerException ex)
                        {
                            // A compile error opens the C# editor, and execution then continues to
                            // the SAPAction assignment.
                            JalteTix.View.CodeEditor.ShowCodeEditor(JalteTix.View.CodeEditor.Language.CS, ex);
                        }
                        catch (Exception ex)
                        {
                            // Reflection wraps the script's exception, so the inner exception
                            // holds the script's own message and stack.
                            Exception e = (ex.InnerException != null ? ex.InnerException : ex);
                            // Outside debug mode a runtime error from the script is raised as an
                            // EasyFunctionException carrying the script's message.
                            if (CodeManager.GetCSManager().DebugMode)
                            {
                                // Debug mode shows the editor, marking the line taken from the
                                // last stack frame (the one nearest the reflected call), and the
                                // error is not rethrown.
                                JalteTix.View.CodeEditor.ShowCodeEditor(default(JalteTix.View.CodeEditor.Language),
                                                     default(JalteTix.View.CodeEditor.ParseType),
                                                     "Run_" + MethodName,
                                                     CodeManager.GetCSManager().Sourcecode,
                                                     (editor) =>
                                                     {
                                                         var st = new System.Diagnostics.StackTrace(e, true);
                                                         editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1,
                                                                                                    0,
                                                                                                    true);
                                                         editor.AddMessage(JalteTix.View.CodeEditor.MessageType.ERROR,
                                                                                                    st.GetFrame(st.FrameCount - 1).GetFileLineNumber(),
                                                                                                    e.Message);
                                                         editor.SaveButton = false;
                                                     });
                            }
                            else
                            {
                                // Unlike in RowFunctionAction, this message carries no method
                                // name, and the error is not logged here.
                                throw new EasyFunctionException(e.Message);
                            }
                        }
                    }
                    break;
                case ConditionType.DoNothing:
                    break;
            }
            // Runs after every branch. A command that cleared SAPAction keeps it cleared; otherwise
            // the last row executed decides SAPAction unless an exception skips this line.
            SwissAddonFramework.Global.SAPAction = !StopB1Action && !commandBlocked;
        }
    }
}
