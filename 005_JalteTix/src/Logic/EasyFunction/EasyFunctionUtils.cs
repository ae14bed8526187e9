using JalteTix.Logic.Code;

namespace JalteTix.Logic.EasyFunction {
    class EasyFunctionUtils {
        /// <summary>
        /// Writes only when the C# or VB manager is in debug mode. Calling this creates both
        /// managers if they do not exist yet.
        /// </summary>
        public static void LogDebugMessage(string message) {

            bool isDebugMode = CodeManager.GetCSManager().DebugMode 
                    || CodeManager.GetVBManager().DebugMode;

            if(isDebugMode) {
                SwissAddonFramework.Messaging.Debug.WriteMessage(message, SwissAddonFramework.Messaging.Debug.DebugLevel.TESTING);
            }
        }
    }
}
