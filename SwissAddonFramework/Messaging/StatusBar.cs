using SAPbouiCOM;

namespace SwissAddonFramework.Messaging
{
    /// <summary>Messages on the client's status bar.</summary>
    public static class StatusBar
    {
        public static void WriteError(string message)
        {
            Write(message, BoStatusBarMessageType.smt_Error);
        }

        public static void WriteWarning(string message)
        {
            Write(message, BoStatusBarMessageType.smt_Warning);
        }

        public static void WriteSucess(string message)
        {
            Write(message, BoStatusBarMessageType.smt_Success);
        }

        public static void Write(string message, BoStatusBarMessageType type)
        {
            B1Connector.GetB1Connector().Application.StatusBar.SetText(message, BoMessageTime.bmt_Short, type);
        }
    }
}
