using System;

namespace JalteTix.Logic.EasyFunction {
    class CommandParser {
        private const string comment = "--";
        /// <summary>
        /// Expects Name("args") ending exactly in ") after trimming, e.g. SetValue("4|abc") gives
        /// "SetValue" and "4|abc". A comment line returns true with both outputs empty.
        /// </summary>
        public static bool ParseCommand(string rawCommand, out string commandName, out string args) {
            rawCommand = rawCommand.Trim(); // trim whitespace
            commandName = String.Empty;
            args = String.Empty;
            // if comment, then we are done 
            if (IsComment(rawCommand)) { return true; }
            // The first (" and the last ") are used, so the arguments may contain quotes.
            int idx1 = rawCommand.IndexOf("(\"");
            int idx2 = rawCommand.LastIndexOf("\")");
            if (idx1 < 0 || idx2 < 0 || idx2 < idx1 || idx2 != rawCommand.Length-2) {
                return false;
            }
            commandName = rawCommand.Substring(0, idx1);
            args = rawCommand.Substring(idx1 + 2, (idx2 - idx1 - 2));
            if(String.IsNullOrEmpty(commandName)) { return false; }
            // A name only counts as valid if the factory can build the command without an event.
            return (CommandFactory.CreateCommand(commandName, args, null) != null); // will return null if no command exists with the given command name
        }
        public static bool IsComment(string rawCommand) {
            return rawCommand.TrimStart().StartsWith(comment);
        }
    }
}
