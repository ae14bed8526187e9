using System;

namespace SwissAddonFramework.Messaging
{
    /// <summary>
    /// The add-on's debug log, written to standard error. Messages above the set level are left
    /// out; "DISABLE@STARTUP" / "ENABLE@STARTUP" pause and resume the log during a fast start.
    /// </summary>
    public static class Debug
    {
        public enum DebugLevel
        {
            ERROR = 0,
            WARNING = 1,
            INFO = 2,
            DEBUG = 3
        }

        private static DebugLevel level = DebugLevel.INFO;
        private static bool paused;

        public static DebugLevel Level
        {
            get { return level; }
            set { level = value; }
        }

        public static void WriteMessage(string message, DebugLevel debugLevel)
        {
            if (paused || debugLevel > level)
            {
                return;
            }
            Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + debugLevel + ": " + message);
        }

        public static void WriteMessage(Exception ex, DebugLevel debugLevel)
        {
            WriteMessage(ex.ToString(), debugLevel);
        }

        public static void WLine(string message)
        {
            WriteMessage(message, DebugLevel.DEBUG);
        }

        public static void SetCommand(string command)
        {
            if (command == "DISABLE@STARTUP")
            {
                paused = true;
            }
            else if (command == "ENABLE@STARTUP")
            {
                paused = false;
            }
        }
    }
}
