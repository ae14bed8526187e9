using System;
using SwissAddonFramework.Messaging;

namespace LayoutHelper.ReportEvent.Definitions
{
    /// <summary>
    /// Hands the designer's report events to the subscribed modules.
    /// </summary>
    public class ReportEventHandler
    {
        public delegate void ReportEvent_Handler(global::LayoutHelper.ReportEvent.ReportEvent r);

        public static event ReportEvent_Handler ReportEvent;

        /// <summary>
        /// A subscriber's error is shown on the status bar; the later subscribers are skipped.
        /// </summary>
        public static void StartReportEvent(global::LayoutHelper.ReportEvent.ReportEvent r)
        {
            try
            {
                if (ReportEvent != null)
                    ReportEvent(r);
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in ReportEvent Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
            }
        }
    }
}
