/*
 * Holds one stored condition and runs it in one of three ways, picked from the text of its Rule
 * field. "-1" runs the Commands text line by line through CommandFactory. "-2" calls a compiled
 * helper method named Run_EF_<key>_<name> by reflection. Any other text, empty included, is taken
 * as the name of an EasyFunctionRule and run when it is non-empty. GetByKey loads every condition
 * stored for one object key from the @COR_CUSTOM_EFCOND table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Windows.Forms;
using JalteTix.Logic.Code;
using JalteTix.Logic.EasyFunction.Commands;
using SwissAddonFramework.Language;
using SAPbouiCOM;
using Form = SwissAddonFramework.UI.Components.Form;
using JalteTix.View;
using System.Reflection;

namespace JalteTix.Logic.EasyFunction
{
    internal class EasyFunctionCondition
    {
        /// <summary>
        /// Used only by GetByKey, which fills every property straight from the reader.
        /// </summary>
        private EasyFunctionCondition() { }

        /// <summary>
        /// Null or empty strings become string.Empty, so Type and Execute never get null from these
        /// three. ObjectKey is not set here and stays null, which makes MethodName "EF__" plus the
        /// condition name.
        /// </summary>
        public EasyFunctionCondition(string conditionName, string rule, string commands, bool stopB1Action, bool activeForm)
        {
            this.ConditionName = string.IsNullOrEmpty(conditionName) ? string.Empty : conditionName;
            this.Rule = string.IsNullOrEmpty(rule) ? string.Empty : rule;
            this.Commands = string.IsNullOrEmpty(commands) ? string.Empty : commands;
            this.StopB1Action = stopB1Action;
            this.ActiveForm = activeForm;
        }

        /// <summary>
        /// These numbers are compared as text against Rule, so a Rule of "-1" or "-2" selects
        /// Command or CSharp.
        /// </summary>
        public enum ConditionType
        {
            Rule = 0,
            Command = -1,
            CSharp = -2,
        }

        public string ObjectKey { get; set; }

        public string ConditionName { get; set; }

        public string Rule { get; set; }

        public string Commands { get; set; }

        public bool StopB1Action { get; set; }

        public bool ActiveForm { get; set; }

        /// <summary>
        /// Worked out again on every read, so changing Rule changes Type straight away.
        /// </summary>
        public ConditionType Type
        {
            get
            {
                return GetConditionType(this.Rule);
            }
        }

        public string MethodName
        {
            get
            {
                // For ObjectKey "139" and ConditionName "Check" this gives "EF_139_Check". The
                // CSharp branch calls "Run_EF_139_Check".
                return string.Format("EF_{0}_{1}", this.ObjectKey, this.ConditionName);
            }
        }

        /// <summary>
        /// Returns the conditions keyed by ConditionName. The dictionary is empty when no row
        /// matches, and a null objectKey is queried as an empty string.
        /// </summary>
        public static Dictionary<string, EasyFunctionCondition> GetByKey(string objectKey)
        {
            Dictionary<string, EasyFunctionCondition> result = new Dictionary<string, EasyFunctionCondition>();

            // Doubling single quotes keeps a key such as O'Brien inside the string literal. ISNULL
            // turns missing columns into empty text or 'N', so the ToString calls below never see
            // DBNull.
            string formattedQuery = QueryUtils.FormatQuery(string.Format("SELECT [Code], ISNULL([U_ConditionName],'') AS [ConditionName], ISNULL([U_Rule],'') AS [Rule], ISNULL([U_Commands],'') AS [Commands], " +
                                                                         "ISNULL([U_StopB1Action],'N') AS [StopB1Action], ISNULL([U_ActiveForm],'N') AS [ActiveForm] FROM [@COR_CUSTOM_EFCOND] WHERE [Code] = '{0}'", (objectKey ?? string.Empty).Replace("'", "''")));

            using (DbDataReader dr = QueryUtils.ExecuteReader(formattedQuery))
            {
                while (dr.Read())
                {
                    var efRule = new EasyFunctionCondition();
                    efRule.ObjectKey = dr["Code"].ToString();
                    efRule.ConditionName = dr["ConditionName"].ToString();
                    efRule.Rule = dr["Rule"].ToString();
                    efRule.Commands = dr["Commands"].ToString();
                    // Only an exact "Y" counts as true. 'N', lower-case "y" or any other value
                    // gives false.
                    efRule.StopB1Action = dr["StopB1Action"].ToString() == "Y";
                    efRule.ActiveForm = dr["ActiveForm"].ToString() == "Y";

                    // Dictionary.Add throws ArgumentException if two rows share a ConditionName,
                    // so the whole load fails.
                    result.Add(efRule.ConditionName, efRule);
                }
            }

            return result;
        }

        /// <summary>
        /// Worked example: "-1" gives Command, "-2" gives CSharp, and "", "0" or a rule name such
        /// as "MyRule" give Rule.
        /// </summary>
        public static ConditionType GetConditionType(string rule)
        {
            if (rule == ((int)ConditionType.Command).ToString())
            {
                return ConditionType.Command;
            }
            else if (rule == ((int)ConditionType.CSharp).ToString())
            {
                return ConditionType.CSharp;
            }

            // Default
            return ConditionType.Rule;
        }

        /// <summary>
        /// Builds the full list before anything runs. One bad line anywhere throws
        /// EasyFunctionException, so no command from this condition executes.
        /// </summary>
        public List<ICommand> CreateCommands(CustomizeEvent pVal)
        {
            List<ICommand> result = new List<ICommand>();
            // Splits on carriage return only. With CR LF text, each line after the first keeps its
            // leading line feed when it goes to CommandParser.
            string[] commandLines = this.Commands.Split('\r');

            foreach (string commandLine in commandLines)
            {
                // Skip empty or comment line
                if (string.IsNullOrEmpty(commandLine) || CommandParser.IsComment(commandLine))
                {
                    continue;
                }

                string commandName = string.Empty;
                string parameter = string.Empty;

                // A line the parser rejects, and a parsed name the factory does not know, both
                // raise the same "Invalid command" message with the raw line appended.
                if (!CommandParser.ParseCommand(commandLine, out commandName, out parameter))
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid command"), commandLine));
                }

                ICommand command = CommandFactory.CreateCommand(commandName, parameter, pVal);

                if (command == null)
                {
                    throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid command"), commandLine));
                }

                result.Add(command);
            }

            return result;
        }

        /// <summary>
        /// Runs the condition by the Type taken from Rule. An unknown rule name and a failing
        /// CSharp call outside debug mode end in EasyFunctionException. A compile error or a
        /// debug-mode failure opens the code editor instead.
        /// </summary>
        public void Execute(CustomizeEvent pVal)
        {
            switch (this.Type)
            {
                case ConditionType.Rule: // Companion Rule
                    {
                        // A Rule type with empty Rule text is a no-op, because empty text also
                        // maps to ConditionType.Rule.
                        if (!string.IsNullOrEmpty(this.Rule))
                        {
                            EasyFunctionRule rule = EasyFunctionRule.GetByName(this.Rule);

                            if (rule == null)
                            {
                                throw new EasyFunctionException(string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid EasyFunction Rule"), this.Rule));
                            }

                            rule.Execute(pVal);
                        }
                        break;
                    }

                case ConditionType.Command: // Easy Function (command)          
                    {
                        if (!string.IsNullOrEmpty(this.Commands))
                        {
                            List<ICommand> commands = this.CreateCommands(pVal);

                            foreach (ICommand command in commands)
                            {
                                // The form is looked up again before each command. With ActiveForm
                                // set, a command that changes the active form hands that new form
                                // to the next command.
                                Form form = this.ActiveForm ? FormTracker.GetInstance().CurrentActiveForm : pVal.Form;

                                command.SetSAPForm(form);
                                command.Execute();

                                // Once a command clears SAPAction, the remaining commands are
                                // skipped, but those already run stay done.
                                if (!SwissAddonFramework.Global.SAPAction)
                                {
                                    break;
                                }
                            }
                        }
                        break;
                    }

                case ConditionType.CSharp:
                    {
                        try
                        {
                            // Invokes the public method "Run_" + MethodName on the helper object
                            // with pVal as its only argument. Any return value is ignored.
                            CodeManager.GetCSManager().HelperObject.GetType().InvokeMember("Run_" + this.MethodName, BindingFlags.InvokeMethod, null, CodeManager.GetCSManager().HelperObject, new object[] { pVal });
                        }
                        catch (CodeCompilerException ex)
                        {
                            CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, ex);
                        }
                        catch (Exception ex)
                        {
                            // Show error on code editor
                            Exception ex2 = (ex.InnerException != null) ? ex.InnerException : ex;
                            // Outside debug mode the exception is passed on to the caller.
                            if (!CodeManager.GetCSManager().DebugMode)
                            {
                                // InvokeMember wraps exceptions thrown inside the invoked method
                                // in TargetInvocationException. ex2 takes the inner exception so
                                // the message shows the real cause.
                                throw new EasyFunctionException(string.Format("{0}: {1}", "Run_" + this.MethodName, ex2.Message));
                            }
                            else
                            {
                                CodeEditor.ShowCodeEditor(CodeEditor.Language.CS, CodeEditor.ParseType.METHOD, "Run_" + this.MethodName, CodeManager.GetCSManager().Sourcecode, editor =>
                                {
                                    StackTrace st = new StackTrace(ex2, true);
                                    // The frame used is the last one in the trace, that is, the
                                    // one the exception passed through first. Its line number is
                                    // lowered by one for MarkLine but used as is for AddMessage.
                                    editor.MarkLine(st.GetFrame(st.FrameCount - 1).GetFileLineNumber() - 1, 0, true);
                                    editor.AddMessage(CodeEditor.MessageType.ERROR, st.GetFrame(st.FrameCount - 1).GetFileLineNumber(), ex2.Message);
                                    editor.SaveButton = false;
                                });
                            }
                        }
                        break;
                    }
            }
        }
    }
}
