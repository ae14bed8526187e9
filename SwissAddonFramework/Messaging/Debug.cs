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
            FUNCTIONALITY_NOT_WORKING = -2,
            Exception = -1,
            ERROR = 0,
            WARNING = 1,
            INFO = 2,
            DEBUG = 3,
            VERBOSE = 4,
            TESTING = 5,
            DEV_DEBUG_MESSAGES = 6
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

        /// <summary>A message of the DEBUG level.</summary>
        public static void WriteMessage(string message)
        {
            WriteMessage(message, DebugLevel.DEBUG);
        }

        /// <summary>A caught exception, at the ERROR level.</summary>
        public static void WriteMessage(Exception ex)
        {
            WriteMessage(ex, DebugLevel.ERROR);
        }

        public static void WriteMessage(Exception ex, DebugLevel debugLevel)
        {
            WriteMessage(ex.ToString(), debugLevel);
        }

        public static void WLine(string message)
        {
            WriteMessage(message, DebugLevel.DEBUG);
        }

        public static void WLine(object message)
        {
            WLine(Convert.ToString(message));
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
