using System;
using System.Windows.Forms;
using SAPbouiCOM;
using SwissAddonFramework;
using Application = System.Windows.Forms.Application;

namespace zenterel
{
    /// <summary>
    /// The program the client starts: zenterel.exe "&lt;connection string&gt;". It hands the connection to
    /// the framework, starts the downloader (-> Installer -> Loader) and keeps the add-on alive on a
    /// message loop.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                B1Connector.ConnectionString = args[0];
            }
            StandIn.Start();

            new SwissAddonFramework.Downloader.Downloader();
            Application.Run();
            // The message loop ends only through Application.Exit, which the downloader calls when
            // the start failed; a normal end leaves through Environment.Exit.
            return 1;
        }
    }
}
