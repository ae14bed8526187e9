/*
 * Maps a command name to a new command object and hands it the raw argument text and the current
 * event. The name is matched without regard to case against a fixed set of keys. For an unknown
 * name the result is null, and the caller decides what to do with it.
 * EasyFunctionCondition.CreateCommands calls this once for each parsed command line and throws
 * when it gets null. The factory keeps no state, so each call builds a new instance.
 */
using System;
using JalteTix.Logic.EasyFunction.Commands;

namespace JalteTix.Logic.EasyFunction
{
    internal class CommandFactory
    {
        /// <summary>
        /// Returns a new command for a known name and null for any other name, including an empty
        /// one. A null commandName throws NullReferenceException at ToLower. The args text and pVal
        /// go unchanged to the chosen constructor.
        /// </summary>
        public static ICommand CreateCommand(string commandName, string args, CustomizeEvent pVal)
        {
            ICommand command = null;

            // Lower-casing makes the match case-insensitive, so "ShowMessage", "showmessage" and
            // "SHOWMESSAGE" all reach the "showmessage" case and build a ShowMessage. Each case
            // key is the lower-case form of the class it creates.
            switch (commandName.ToLower())
            {
                case "click":
                    command = new Click(args, pVal);
                    break;

                case "colorfield":
                    command = new ColorField(args, pVal);
                    break;

                case "colortext":
                    command = new ColorText(args, pVal);
                    break;

                case "disablefield":
                    command = new DisableField(args, pVal);
                    break;

                case "doubleclick":
                    command = new DoubleClick(args, pVal);
                    break;

                case "callfunction":
                    command = new CallFunction(args, pVal);
                    break;

                case "callrowfunction":
                    command = new CallRowFunction(args, pVal);
                    break;

                case "enablefield":
                    command = new EnableField(args, pVal);
                    break;

                case "executeuserquery":
                    command = new ExecuteUserQuery(args, pVal);
                    break;

                case "freeze":
                    command = new Freeze(args, pVal);
                    break;

                case "getdata":
                    command = new GetData(args, pVal);
                    break;

                case "hidefield":
                    command = new HideField(args, pVal);
                    break;

                case "highlightrow":
                    command = new HighlightRow(args, pVal);
                    break;

                case "menuclick":
                    command = new MenuClick(args, pVal);
                    break;

                case "showmessage":
                    command = new ShowMessage(args, pVal);
                    break;

                case "messagequestion":
                    command = new MessageQuestion(args, pVal);
                    break;

                case "opendocument":
                    command = new OpenDocument(args, pVal);
                    break;

                // "setpanelevel" is just "SetPaneLevel" in lower case, so it matches the helper
                // name CustomizeCodeGenerator emits.
                case "setpanelevel":
                    command = new SetPaneLevel(args, pVal);
                    break;

                case "setdata":
                    command = new SetData(args, pVal);
                    break;

                case "setvalue":
                    command = new SetValue(args, pVal);
                    break;

                case "showfield":
                    command = new ShowField(args, pVal);
                    break;

                case "showgrid":
                    command = new ShowGrid(args, pVal);
                    break;

                case "showudthandler":
                    command = new ShowUDTHandler(args, pVal);
                    break;

                case "sqlquery":
                    command = new SQLQuery(args, pVal);
                    break;

                case "statusbarerror":
                    command = new StatusBarError(args, pVal);
                    break;

                case "statusbarsuccess":
                    command = new StatusBarSuccess(args, pVal);
                    break;

                case "statusbarwarning":
                    command = new StatusBarWarning(args, pVal);
                    break;

                case "stopsapaction":
                    command = new StopSAPAction(args, pVal);
                    break;

                case "unfreeze":
                    command = new Unfreeze(args, pVal);
                    break;

                case "executeprintdef":
                    command = new ExecutePrintDef(args, pVal);
                    break;

                case "viewdata":
                    command = new ViewData(args, pVal);
                    break;

                case "calculate":
                    command = new Calculate(args, pVal);
                    break;

                case "copypaste":
                    command = new CopyPaste(args, pVal);
                    break;

            }

            // Null here means no case matched. The caller has to check for it, because nothing is
            // thrown inside this method.
            return command;
        }
    }
}
