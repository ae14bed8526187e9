/*
 * Acts as the module entry point the loader drives: PreInstall loads translations and runs the
 * table installation, and stores whether a restart is needed. While that restart flag is set,
 * CreateMenu adds nothing and Run only reports that a restart is required. Otherwise CreateMenu
 * loads two menu entries from batch XML and routes both clicks to OpenSearch. OpenSearch opens a
 * form hosting the WPF SearchWidget. Run enables purchase quotations from one version threshold,
 * then decides whether to open the search form at startup or register it as a widget. The flag is
 * set only in PreInstall, so CreateMenu and Run see a restart only when PreInstall ran before
 * them.
 */
using System.Windows;
using System.Windows.Controls;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using SwissAddonFramework;
using SAPbouiCOM;
using System;
using System.IO;
using SwissAddonFramework.UI.ContextHelp;
using GarsaTia.Logic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Components.Windows;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using GarsaTia.Data;
using SwissAddonFramework.Language;
using System.Windows.Forms;
using System.Drawing;
using GarsaTia.View;
using System.Windows.Forms.Integration;
using privoRa.Loader.Module;
using privoRa.Licencing;

namespace GarsaTia
{
    public class GarsaTia_Main : IModule, ILicence
    {
        /// <summary>
        /// Holds the result of Install.InstallAll. It starts false, so if PreInstall never runs,
        /// menus are created and Run proceeds normally.
        /// </summary>
        private bool restart = false;

        public void CompanyChanged()
        {
        }

        public void CreateMenu(SwissAddonFramework.UI.Components.MenuItem menuItemConfiguration)
        {
            // After new tables were created, the add-on has to be restarted before its UI is used,
            // so no menu entries are registered in this session.
            if (restart)
            {
                Debug.WriteMessage("enterprise search: Menu not created because restart is set to TRUE", Debug.DebugLevel.INFO);
                return;
            }

            // Declares two entries with the same caption under different parent menus. Only the
            // second has an image, through the @@ImagePath placeholder that is filled in below.
            string menuXMLContent = @"<?xml version=""1.0"" encoding=""utf-16""?>
                                <Application>
                                  <Menus>
                                    <action type=""add"">
                                      <Menu UniqueID=""COR_Enterprise_Search"" FatherUID=""43523"" Position="""" String=""zenterel enterprise search"" Type=""1"" Image="""" Enabled=""1"" Checked=""0"" />
	                                  <Menu UniqueID=""COR_Enterprise_Search2"" FatherUID=""43564"" Position="""" String=""zenterel enterprise search"" Type=""1"" Image=""@@ImagePath"" Enabled=""1"" Checked=""0"" />
	                                </action>
                                  </Menus>
                                </Application>";
            // Points the second entry's image at search.bmp in the GarsaTia folder under the
            // framework base directory.
            menuXMLContent = menuXMLContent.Replace("@@ImagePath", SwissAddonFramework.Global.BaseDirectory + "\\\\GarsaTia\\\\search.bmp");
            // LoadBatchActions takes its argument by ref and may reassign it, so a separate local
            // is passed.
            string menuXMLContentRoute = menuXMLContent;
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref menuXMLContentRoute);
            // Both click handlers go to OpenSearch. The second key is the first with "2" appended,
            // just as the two menu UniqueIDs differ only by a trailing "2".
            SwissAddonFramework.UI.Components.MenuItem.AddHandler_ClickEvent(Global.AddOn, new SwissAddonFramework.UI.EventHandling.MenuEvents.MenuEventHandler(OpenSearch));
            SwissAddonFramework.UI.Components.MenuItem.AddHandler_ClickEvent(Global.AddOn + "2", new SwissAddonFramework.UI.EventHandling.MenuEvents.MenuEventHandler(OpenSearch));
        }

        private void OpenSearch(MenuClick e)
        {
            // Each call builds a new form with its own id from UniqueStringGenerator.Next, so
            // every click opens a separate window.
            var DF_AppSearch = new MyDotNetForm(true);
            DF_AppSearch.LoadToSap(false, true);
        }


        /// <summary>
        /// Registers context help only when both ContextHelp.xml and the HELP folder exist. If
        /// either is missing, an error is logged and no mapping is added.
        /// </summary>
        public void Install()
        {
            string path = SwissAddonFramework.Global.BaseDirectory + "\\\\GarsaTia\\\\ContextHelp.xml";
            
            if (!File.Exists(path))
            {
                Debug.WriteMessage("Enterprise Search Install Exception: HELP ContextHelp.xml does not exist", Debug.DebugLevel.ERROR);
                return;
            }

            string pathContextHelp = SwissAddonFramework.Global.BaseDirectory + "\\\\GarsaTia\\\\HELP";
            if (!Directory.Exists(pathContextHelp))
            {
                Debug.WriteMessage("Enterprise Search Install Exception: HELP folder does not exist", Debug.DebugLevel.ERROR);
                return;
            }

            HelpManager.AddMappingsFromFile(path, pathContextHelp);
        }

     

        public void LanguageChanged()
        {
        }

        public string ModuleGuid
        {
            get { return "GarsaTia"; }
        }

        public string ModuleInfoLink
        {
            get { return "http://www.vendor.example/search-info.html?&L=2"; }
        }

        public string ModuleName
        {
            get { return "zenterel enterprise search"; }
        }

        public string ModuleVersion
        {
            get { return "4.60.20981"; }
        }

        public bool PreInstall()
        {
            // Translations are loaded before InstallAll so that the LanguageManager.T status texts
            // used during installation can resolve. The method returns false in every case.
            LanguageManager.AddLanguageResourceFromFile(Path.Combine(SwissAddonFramework.Global.BaseDirectory, "GarsaTia\\Translations.xml"));
            restart = GarsaTia.Install.InstallAll();
            return false;
        }

        public void Run()
        {
            if (restart)
            {
                Debug.WriteMessage("enterprise search Run():  restart is set to TRUE", Debug.DebugLevel.INFO);
                SwissAddonFramework.Messaging.StatusBar.WriteError("Enterprise Search needs a restart. Please stop and start zenterel AddOn");
                return;
            }
            // Despite its name, true here means the search form is opened at the end of Run.
            bool showedAlready = false;

            int minimalSupportedVersion = B1Connector.GetB1Connector().Company.MinimalSupportedVersion;
            // The purchase quotation flag is only ever switched on here, never reset to false.
            if (minimalSupportedVersion >= 881305)
                Global.enablePurchaseQuotations = true;


            // Below this threshold the query and the widget registration are skipped, and the form
            // opens directly.
            if (minimalSupportedVersion >= 880230)
            {
                try
                {
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                    // Counts 1 only when the current user and the company both have PrsWkCntEb set
                    // to 'Y'; a NULL value counts as 'N'. A count of 0, or no row at all, opens
                    // the form. Otherwise only the widget is registered.
                    cmd.CommandText = "SELECT COUNT(*) FROM OUSR WHERE USERID = @prm AND ISNULL(PrsWkCntEb,'N') = 'Y' AND (SELECT ISNULL(PrsWkCntEb,'N') FROM CINF) = 'Y'";
                    cmd.Parameters.AddWithValue("@prm", B1Connector.GetB1Connector().UserId);
                    using (var ret = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                    {
                        if (!ret.Read() || ret.GetInt32(0) == 0)
                            showedAlready = true;
                    }

                    // Runs whatever the count is, but only if the query did not throw.
                    WidgetControler.RegisterWidget();
                }
                catch (Exception ex)
                {
                    // Any failure in the query or in the widget registration falls back to opening
                    // the form.
                    showedAlready = true;
                    Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                }
            }
            else
            {
                showedAlready = true;
            }

            if (showedAlready)
            {
                var DF_AppSearch = new MyDotNetForm(true);
                DF_AppSearch.LoadToSap(false, true);
            }
         }

        public void Terminate()
        {
        }
        public privoRa.Licencing.Licence Licence { set { } }

        public privoRa.Loader.Module.IModule ModuleObject
        {
            get { return this; }
        }
    }


    #region non-public classes
    /// <summary>
    /// A SAPDotNetForm with the fixed type "COR_EntrSearch" and a unique id for each instance.
    /// savePos is passed straight to the base class.
    /// </summary>
    class MyDotNetForm : SAPDotNetForm
    {
        public MyDotNetForm(bool savePos) : base(savePos, "COR_EntrSearch", UniqueStringGenerator.Next())
        {

        }

        protected override System.Drawing.Rectangle GetInitialDimensions()
        {
            int Width = 400;
            int Height = 350;

            // Centres a 400×350 window using integer division. On a 1920×1080 desktop: left = 960
            // − 200 = 760 and top = 540 − 175 = 365.
            return new System.Drawing.Rectangle(B1Connector.GetB1Connector().Application.Desktop.Width / 2 - Width / 2, B1Connector.GetB1Connector().Application.Desktop.Height / 2 - Height / 2, Width, Height);
        }


        protected override void InitComponents()
        {
            // Hosts WPF inside the WinForms form. The ElementHost fills the form, and the
            // SearchWidget is the DockPanel's last child, which WPF stretches over the remaining
            // space by default.
            ElementHost elementHost = new ElementHost();
            elementHost.Dock = DockStyle.Fill;
            DockPanel panel = new DockPanel();
            elementHost.Child = panel;

            SearchWidget srchWid = new SearchWidget();

            panel.Children.Add(srchWid);



            this.Text = "enterprise search";
            this.Controls.Add(elementHost);
        }
    }
    #endregion

}
