/*
 * Reports whether CommandParser can parse a raw command, and discards the parsed name and
 * parameters.
 */
namespace JalteTix.Logic.EasyFunction
{
    class SyntaxChecker
    {
        public static bool ValidateCommand(string rawCommand)
        {
            string cmd = string.Empty;
            string parameters = string.Empty;

            bool ret = CommandParser.ParseCommand(rawCommand, out cmd, out parameters);
            return ret;
        }
    }
}
