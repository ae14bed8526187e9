// Stand-in for the ERP client's main window: a plain window with its document area, in which the add-on's
// forms shown inside the client are placed (the user32 stand-in, stubs/winapi, finds the area by its handle).
using System;
using System.Windows.Forms;

namespace SAPbouiCOM
{
    public static class MainWindow
    {
        /// <summary>The client's document area (its MDI client window).</summary>
        public static Panel DocumentArea { get; private set; }

        /// <summary>Opens the main window on the calling (UI) thread and names its document area to the user32 stand-in.</summary>
        public static void Open()
        {
            System.Windows.Forms.Form window = new System.Windows.Forms.Form();
            window.Text = "zenterel client";
            window.SetBounds(0, 0, 1024, 740);
            // where its bounds say, so its document area lies at the screen's origin
            window.StartPosition = FormStartPosition.Manual;
            DocumentArea = new Panel();
            DocumentArea.Dock = DockStyle.Fill;
            window.Controls.Add(DocumentArea);
            window.Show();
            Environment.SetEnvironmentVariable("ZENTEREL_CLIENT_MDI", DocumentArea.Handle.ToString());
        }
    }
}
