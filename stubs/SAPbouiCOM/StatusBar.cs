// Stand-in for the ERP client's UI API (SAPbouiCOM.StatusBar): the message line prints each message.
namespace SAPbouiCOM
{
    public class StatusBar
    {
        private readonly Application application;

        internal StatusBar(Application application)
        {
            this.application = application;
        }

        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Short, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            StandIn.Print("STATUS " + Type.ToString().Substring(4).ToUpperInvariant() + ": " + (Text ?? "").Replace("\r", "").Replace("\n", " | "));
        }
    }

    public class Desktop
    {
        public int Width { get { return 1280; } }
        public int Height { get { return 1024; } }
        public int Left { get { return 0; } }
        public int Top { get { return 0; } }
        public string Title { get; set; }

        private string wallpaper = "";

        /// <summary>The picture the client's desktop shows (a change is printed).</summary>
        public string Wallpaper
        {
            get { return wallpaper; }
            set
            {
                wallpaper = value ?? "";
                StandIn.Print("DESKTOP wallpaper \"" + wallpaper + "\"");
            }
        }
    }
}
