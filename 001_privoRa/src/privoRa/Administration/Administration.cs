/*
 * Plugs an administration module into the SwissAddonFramework host through IModule. Pre-install
 * loads translations and creates or updates the SWA_ADM user permission, which covers the
 * administration form and the wizard form. Install registers the context help mappings. Run wires
 * up the menu click handlers, shows the setup wizard on a first installation and starts a
 * background task. That task warns when the add-on's recorded DLL version differs from the CINF
 * version, and it sends system info at most once per 30-day window. Each step catches its own
 * exceptions and logs them instead of passing them to the host.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using privoRa.Loader.Module;
using SwissAddonFramework;
using Messaging = SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.ContextHelp;

namespace privoRa.Administration
{
    public class Administration : IModule
    {
        #region Constructor

        public Administration()
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Holds the module id. The same string names the resource folder under
        /// Global.BaseDirectory and the menu item whose click opens the administration form.
        /// </summary>
        public static string GUID = "PririNix";

        #endregion

        #region IModule

        public string ModuleGuid
        {
            get { return GUID; }
        }

        public string ModuleVersion
        {
            get { return "0.1"; }
        }

        public string ModuleName
        {
            get { return "zenterel administration"; }
        }

        public string ModuleInfoLink
        {
            get { return "http://www.vendor.example/"; }
        }

        public void CreateMenu(SwissAddonFramework.UI.Components.MenuItem menuItemConfiguration)
        {
        }

        public void CompanyChanged()
        {
        }

        public void LanguageChanged()
        {
        }

        /// <summary>
        /// Loads the translations first, then makes sure the SWA_ADM permission tree exists and
        /// includes a COR_WIZ form line. This method returns false on every path, including
        /// success.
        /// </summary>
        public bool PreInstall()
        {
            // add language resource file
            LanguageManager.AddLanguageResourceFromFile(Global.BaseDirectory + "\\PririNix\\Translations.xml");

            // create permission
            try
            {
                SAPbobsCOM.UserPermissionTree tree = (SAPbobsCOM.UserPermissionTree) B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserPermissionTree);

                // When the tree already exists, this writes COR_COR_Admin into whichever form line
                // is current rather than appending a line, then saves the new name.
                if (tree.GetByKey("SWA_ADM"))
                {
                        tree.UserPermissionForms.FormType = "COR_COR_Admin";

                    tree.Name = "zenterel Administration";
                    tree.Update();

                }
                else
                    {
                        tree.Name = "zenterel Administration";
                        tree.PermissionID = "SWA_ADM";
                        tree.UserPermissionForms.FormType = "COR_COR_Admin";
                        tree.Options = SAPbobsCOM.BoUPTOptions.bou_FullReadNone;
                        tree.Add();

                    }

                // Scans every form line for COR_WIZ. For a tree created just above, only the line
                // filled in before Add is present, so COR_WIZ gets appended.
                bool bFound = false;

                for (int i = 0; i < tree.UserPermissionForms.Count; i++)
                {
                    tree.UserPermissionForms.SetCurrentLine(i);
                    if (tree.UserPermissionForms.FormType == "COR_WIZ")
                        bFound = true;
                        
                    
                }
                if (!bFound)
                {
                // Add appends a line and makes it current, so the following FormType assignment
                // fills that new line before Update saves it.
                tree.UserPermissionForms.Add();
                        tree.UserPermissionForms.FormType = "COR_WIZ";

                        tree.Update();
                    
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is only logged, so the permission may be left partly written and
                // installation continues.
                Messaging.Debug.WriteMessage("Could not create user access rights. " + ex.Message, Messaging.Debug.DebugLevel.ERROR);
            }

            return false;
        }

        /// <summary>
        /// Checks both paths up front. A missing mapping file or help folder becomes a logged
        /// error, and HelpManager is never called in that case.
        /// </summary>
        public void Install()
        {
            // install context help mapping file
            try
            {
                string sMappingFile = Global.BaseDirectory + "\\PririNix\\ContextHelp.xml";
                if (!File.Exists(sMappingFile))
                {
                    throw new FileNotFoundException(string.Format("Context help mapping file not found: {0}", sMappingFile));
                }

                string sHelpDir = Global.BaseDirectory + "\\PririNix\\HELP";
                if (!Directory.Exists(sHelpDir))
                {
                    throw new DirectoryNotFoundException(string.Format("Help directory not found: {0}", sHelpDir));
                }

                HelpManager.AddMappingsFromFile(sMappingFile, sHelpDir);
            }
            catch (System.Exception ex)
            {
                Messaging.Debug.WriteMessage("Could not initialise context help. " + ex.Message, Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Registers the click handlers before showing the wizard. The system-info work runs
        /// through the delegate's BeginInvoke on a pool thread, so Run returns without waiting on
        /// database or network calls.
        /// </summary>
        public void Run()
        {
            SwissAddonFramework.UI.Components.MenuItem.AddHandler_ClickEvent("PririNix", OpenAdministrationForm);
            SwissAddonFramework.UI.Components.MenuItem.AddHandler_ClickEvent("COR_COR_CloudLink", OpenCloudWebsite);
            WizardForm oWizard = new WizardForm();
            oWizard.InitMenu();
            if (oWizard.IsFirstInstallation)
            {
                oWizard.DisplayWizard();
            }

            SendSystemInfoAsync systemInfoAsync = new SendSystemInfoAsync(SendSystemInfo);
            systemInfoAsync.BeginInvoke(null, null);
        }

        public void OpenAdministrationForm(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            new AdministrationForm();
        }

        public void OpenCloudWebsite(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/store/");
        }

        private delegate void SendSystemInfoAsync();

        /// <summary>
        /// Does two independent jobs, each in its own try block so a failure in one does not stop
        /// the other. The version check is skipped on-demand and on Oracle, where the SQL Server
        /// query below does not apply.
        /// </summary>
        private void SendSystemInfo()
        {
            // Check that the dlls are at the correct version
            try
            {
                //Control the Service Version
                if (Global.IsB1OnDemand || Global.DbType == Global.DATABASE.Oracle)
                    return;

                // Returns at most two rows, each tagged by source. One is the newest modules row
                // for zenterelSAPDlls marked toinstall, and the other is the first Version row
                // from CINF.
                string _sql = @"SELECT sipversion, source FROM
                                        (
                                        SELECT TOP 1 sipversion, 'zenterelDlls' AS source 
                                        FROM [zenterel].[dbo].[modules] 
                                        WHERE sipguid = 'zenterelSAPDlls' AND toinstall = 1 
                                        ORDER BY id desc
                                        ) T1
                                        UNION ALL
                                        SELECT TOP 1 [Version] AS sipversion, 'SAPDlls' AS source FROM CINF  ";

                // "1" means no row was found. If the modules query returns nothing, sCorVersion
                // stays "1" and no warning is raised.
                string sCorVersion = "1";
                string sSAPVersion = "1";
                using (SqlDataReader result = B1Connector.GetB1Connector().ExecuteQuery(_sql))
                {
                    while (result.Read())
                    {
                        string source = result["source"].ToString();
                        if (source == "SAPDlls")
                            sSAPVersion = result["sipversion"].ToString();
                        else if (source == "zenterelDlls")
                            sCorVersion = result["sipversion"].ToString();
                    }
                }
                // For example, if modules yields 9.2 and CINF yields 9.3, both the debug log and
                // the status bar report the mismatch.
                if (sCorVersion != "1" && sCorVersion != sSAPVersion)
                {
                    Messaging.Debug.WriteMessage("The zenterel dlls are not matching your SAP version.", Messaging.Debug.DebugLevel.ERROR);
                    Messaging.StatusBar.WriteError("The zenterel dlls are not matching your SAP version. Please upgrade the zenterel dlls or contact garvonia support.");
                }

            }
            catch (System.Exception ex)
            {
                Messaging.Debug.WriteMessage("An error occurred in SendSystemInfo: " + ex.Message, Messaging.Debug.DebugLevel.ERROR);
            }

            // Send Install Monthly System info
            try
            {
                // The ISNULL defaults treat a missing flag as enabled and a missing date as
                // 2000-01-01. That makes a configuration that has never sent look overdue.
                string _sql = @"SELECT [U_SendSystemInfo], ISNULL([U_SendSysInfoAuto], 'Y') AS [SendSysInfoAuto], CAST(ISNULL([U_SendSysInfoDate], '2000-01-01') AS date) AS [SendSysInfoDate] 
                                    FROM [@SWA_SWA_CONF]";

                bool sendSysInfoAuto = false;
                // If the config table has no row, the flag stays false and nothing is sent.
                DateTime sendSysInfoDate = DateTime.Now;

                using (SqlDataReader result = B1Connector.GetB1Connector().ExecuteQuery(_sql))
                {
                    if (result.Read())
                    {
                    sendSysInfoAuto = (result["SendSysInfoAuto"].ToString() == "Y");
                    sendSysInfoDate = Convert.ToDateTime(result["SendSysInfoDate"]);
                    }
                }

                TimeSpan timediff = DateTime.Now - sendSysInfoDate;
                // TimeSpan.Days counts whole days only, so a gap must reach 31 days. A default
                // date of 2000-01-01 always qualifies. The date is stamped before sending, so a
                // send that fails still waits another 30 days before the next attempt.
                if (sendSysInfoAuto && (timediff.Days > 30))
                {
                    //Update the config table so that it doesn't send on each SAP sessions.
                    B1Connector.GetB1Connector().ExecuteQuery("UPDATE [@SWA_SWA_CONF] SET U_SendSystemInfo='N', U_SendSysInfoDate = GETDATE()");
                    //Send the info
                    WebService.SendInfo(new SystemInfo());
                }
            }
            catch (System.Exception)
            {
                //can silence this exception, this api is optional
            }
        }

        public void Terminate()
        {
        }

        #endregion
    }
}
