using System;
using System.Collections.Generic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework;

namespace JalteTix.Logic.GridHandler
{
    /// <summary>
    /// Handles all types of Commands
    /// </summary>
    class CommandExecutor
    {
        /// <summary>
        /// Execute the command for the column.
        /// </summary>
        /// <param name="col">Column to execute the command for</param>
        /// <param name="form">SAPForm to modify</param>
        /// <param name="row">Target row the command must be executed</param>
        public static void ExecuteCommand(GridConfig.GridColumn col, Form form, int row)
        {
            // Only "-1" and "-2" are handled here. Other LinkTo values were set as the column's
            // link object type in GHGrid and need nothing here.
            if (col.LinkTo == "-1") // Execute EasyFunction commands
                ExecuteEasyFunctionCommands(col.Command, form, row);
            else if (col.LinkTo == "-2") // Execute C# code
                ExecuteCSharpCode(col.Command, form);
            // rest are executed in grid
        }

        /// <summary>
        /// Executes an EasyFunction commands
        /// </summary>
        /// <param name="sourcecode">EasyFunction source code</param>
        /// <param name="form">SAPForm to modify</param>
        /// <param name="row">Target row the commands are executed for</param>
        private static void ExecuteEasyFunctionCommands(string sourcecode, Form form, int row)
        {
            if (!string.IsNullOrEmpty(sourcecode))
            {
                // divide into commands and execute them one by one
                List<JalteTix.Logic.EasyFunction.ICommand> commands = CreateCommands(sourcecode);
                foreach (JalteTix.Logic.EasyFunction.ICommand command in commands)
                {
                    command.SetSAPForm(form);
                    command.SetCurrentRow(row);
                    command.Execute();

                    // Commands run in source order; once one leaves SwissAddonFramework.Global.SAPAction false, the
                    // remaining ones are skipped.
                    if (!SwissAddonFramework.Global.SAPAction)
                        break;
                }
            }
        }

        /// <summary>
        /// Creates EasyFunction commands
        /// </summary>
        private static List<JalteTix.Logic.EasyFunction.ICommand> CreateCommands(string sourcecode)
        {
            List<JalteTix.Logic.EasyFunction.ICommand> commands = new List<JalteTix.Logic.EasyFunction.ICommand>();

            // Splits on '\r' only, so with CRLF line ends every piece after the first starts with
            // '\n'. Empty pieces, as from two adjacent '\r', are skipped.
            string[] splittedCommands = sourcecode.Split('\r');
            foreach (string comand in splittedCommands)
            {
                if (string.IsNullOrEmpty(comand))
                    continue;
                if (JalteTix.Logic.EasyFunction.CommandParser.IsComment(comand))
                    continue;

                string strCommand = string.Empty;
                string sourcepart = string.Empty;
                // An unparsable line and a keyword without a matching command raise the same
                // translated message, followed by the offending line.
                if (!JalteTix.Logic.EasyFunction.CommandParser.ParseCommand(comand, out strCommand, out sourcepart))
                {
                    throw new JalteTix.Logic.EasyFunction.EasyFunctionException(string.Format(@"{0}: {1}",
                        SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid command"), comand));
                }

                JalteTix.Logic.EasyFunction.ICommand command = JalteTix.Logic.EasyFunction.CommandFactory.CreateCommand(strCommand, sourcepart, null);
                if (command == null)
                {
                    throw new JalteTix.Logic.EasyFunction.EasyFunctionException(string.Format(@"{0}: {1}",
                        SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid command"), comand));
                }
                commands.Add(command);
            }

            return commands;
        }

        /// <summary>
        /// Executes C# source code
        /// </summary>
        private static void ExecuteCSharpCode(string sourcecode, Form    form)
        {
        }

    }
}
