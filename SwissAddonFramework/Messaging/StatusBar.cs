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

        /// <summary>A plain message (no error, warning or success mark).</summary>
        public static void Write(string message)
        {
            Write(message, BoStatusBarMessageType.smt_None);
        }

        public static void Write(string message, BoStatusBarMessageType type)
        {
            B1Connector.GetB1Connector().Application.StatusBar.SetText(message, BoMessageTime.bmt_Short, type);
        }

        /// <summary>How long a message stays on the status bar.</summary>
        public enum MessageTime
        {
            DOUBLE,
            Short,
            Medium,
            Long,
            Always
        }

        public static void WriteWarning(string message, MessageTime time)
        {
            B1Connector.GetB1Connector().Application.StatusBar.SetText(message, ToBoMessageTime(time), BoStatusBarMessageType.smt_Warning);
        }

        public static void WriteSucess(string message, MessageTime time)
        {
            B1Connector.GetB1Connector().Application.StatusBar.SetText(message, ToBoMessageTime(time), BoStatusBarMessageType.smt_Success);
        }

        private static BoMessageTime ToBoMessageTime(MessageTime time)
        {
            return time == MessageTime.Short ? BoMessageTime.bmt_Short : (time == MessageTime.Medium ? BoMessageTime.bmt_Medium : BoMessageTime.bmt_Long);
        }

        public static void WriteError(string message, MessageTime time)
        {
            B1Connector.GetB1Connector().Application.StatusBar.SetText(message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
        }

        /// <summary>A running status message on the status bar.</summary>
        public class StatusRotatorInfo
        {
            public enum StatusTypes
            {
                MEDIUM,
                ProgressBar
            }

            private readonly string message;

            public StatusRotatorInfo(string message)
            {
                this.message = message;
            }

            /// <summary>Shows the message on the status bar while the work runs.</summary>
            public void Start()
            {
                Write(message, BoStatusBarMessageType.smt_None);
            }

            public void Stop()
            {
            }
        }

        /// <summary>
        /// A status message with a progress of max steps: each step and each new message shows
        /// on the status bar as "message (step/max)".
        /// </summary>
        public class StatusProgressInfo
        {
            private string message;
            private readonly int max;
            private int step;
            private bool running;
            private string shown;

            public StatusProgressInfo(string message, StatusRotatorInfo.StatusTypes type, int max)
            {
                this.message = message;
                this.max = max;
            }

            public string Message
            {
                get { return message; }
                set { message = value; Show(); }
            }

            public void Start()
            {
                running = true;
                Show();
            }

            public void SetStep(int step)
            {
                this.step = step;
                Show();
            }

            /// <summary>One step further.</summary>
            public void Increment()
            {
                SetStep(step + 1);
            }

            public void Stop()
            {
                running = false;
            }

            private void Show()
            {
                string text = message + " (" + step + "/" + max + ")";
                if (running && text != shown)
                {
                    shown = text;
                    Write(text, BoStatusBarMessageType.smt_None);
                }
            }
        }
    }
}
