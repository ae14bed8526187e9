/*
 * Starts the add-on inside SAP Business One. It connects through B1Connector, prepares settings
 * tables, and collects module classes either by scanning the DLLs of the start folder or from a
 * list kept in StartupConfiguration, then creates an instance of each class. Each module passes an
 * on/off check and a licence check before it joins the list that goes phase by phase through
 * PreInstall, Install, CreateMenu and Run, so every module finishes one phase before any module
 * starts the next. Start must be called first: it hooks the exception handlers, shows the splash
 * and runs Load, whose ConnectToSAP sets the connectedToSAP flag those handlers read. After
 * startup, an application event handler terminates the modules and exits on company change, server
 * termination or shutdown, and rebuilds menus when the language changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework;
using System.Windows.Forms;
using privoRa.Loader.Module;
using System.IO;
using System.Reflection;
using SwissAddonFramework.Messaging;
using System.Threading;
using SwissAddonFramework.Utils;
using privoRa.Licencing;
using privoRa.Loader.Data;
using SwissAddonFramework.Language;
using privoRa.Loader.Licencing;
using SwissAddonFramework.PluginLoader;
using privoRa.Loader.Install;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace privoRa.Loader
{
    /// <summary>
    /// Drives one startup of the add-on. The module list built in Load lives on in the application
    /// event handler that Load registers at its end.
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// Assigned in Load from StartupConfiguration.StartupConfig after InitConfiguration.
        /// FindAssemblies reads ExtractSip from it, so it must be set before the module scan.
        /// </summary>
        private StartupConfiguration startupConfiguration;

        #region variables

        /// <summary>
        /// Becomes true only once ConnectToSAP has got a B1Connector. Before that the AppDomain
        /// handler shows a Windows Forms message box; after that it writes to the debug log.
        /// ConnectToSAP also returns at once when this is already set.
        /// </summary>
        protected bool connectedToSAP = false;
        /// <summary>
        /// Asked by IsActive during Load whether each module is switched on; it is also told
        /// whether the class was found through the IPlugin interface.
        /// </summary>
        protected ModuleConfiguration moduleConfiguration = new ModuleConfiguration();

        #endregion

        #region constructors

        /// <summary>
        /// Entry point. Both exception handlers are hooked before the splash and Load, so an
        /// exception that escapes to the runtime or the UI thread during loading still reaches
        /// them. Any exception thrown out of Load is logged, shown with a translated message and
        /// ends the process with exit code 1.
        /// </summary>
        public void Start(string currentDirectory)
        {
            //Register Unhandled exceptions
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            try
            {
            Splash.GetSplash().Show();
                Load(currentDirectory);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Load " + ex, Debug.DebugLevel.ERROR);
                MessageBox.Show(LanguageManager.T("COR_COR_Loader", "Exception during loading of zenterel. Please contact your SAP sales partner.\nMessage: ") + ex.Message, "zenterel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Environment.Exit(1);
        }
        }
        /// <summary>
        /// Handles exceptions that Windows Forms reports for its UI thread. It logs the full
        /// exception text when connectedToSAP is set and shows the text in a message box.
        /// </summary>
        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            if (connectedToSAP)
            {
                Debug.WriteMessage("Unhandled thread exception: " + e.Exception.ToString(), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
            {
                MessageBox.Show("Error detected in zenterel application please contact garvonia ag.\nError: " + e.Exception.ToString(), "zenterel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles exceptions nothing else caught in the AppDomain. Once connected it only logs
        /// them, and notes when the runtime is terminating; before connecting it shows a message
        /// box instead.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (connectedToSAP)
            {
                Debug.WriteMessage("Unhandled exception: " + e.ExceptionObject.ToString(), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                if (e.IsTerminating)
                {
                    Debug.WriteMessage("Runtime is terminating !!!", SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                }
            }
            else
            {
                MessageBox.Show("Error detected in zenterel application please contact garvonia ag.\nError: " + e.ExceptionObject.ToString(), "zenterel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        /// <summary>
        /// Runs the whole startup, and the order of steps matters. The connection and
        /// StartupConfiguration come first because every later step uses them. The internal tables
        /// exist before the licence check searches LicenceDTO, licences are read before the
        /// per-module checks, and all modules are collected before any of their phases run. Steps
        /// that can fail for one table or one module are wrapped, so the failure is logged and
        /// loading goes on.
        /// </summary>
        public void Load(string currentDirectory)
        {
            // Must run first. It loads the translations used by every LanguageManager.T call below
            // and exits the process if SAP Business One can't be reached.
            ConnectToSAP();
            B1Connector.GetB1Connector().SetDebugLevel(SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            // InitConfiguration runs before IsFastLoad and ExtractSip are read below. Together
            // those two flags choose between extracting files and scanning DLLs, or reusing the
            // stored module list.
            startupConfiguration = StartupConfiguration.StartupConfig;
            startupConfiguration.InitConfiguration();

            //Reset MetadataAutoRefresh (major performance issue, if SAP refreshes metadata after the cognitive data load and install)
            B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;

            //=====================================================================================
            // Extract sip files
            //=====================================================================================
            if (!startupConfiguration.IsFastLoad || (startupConfiguration.IsFastLoad && startupConfiguration.ExtractSip))
            {
                //Load files if necessary (copying file sif resources)
                SipInstaller loader = new SipInstaller();
                // Runs on a full load, or on a fast load that still asks for extraction. It gets
                // the start folder, which is the same folder FindAssemblies scans later.
                loader.InstallSips(currentDirectory);
            }

            //=====================================================================================
            // Create settings tables
            //=====================================================================================
            if (!startupConfiguration.IsFastLoad)
            {
                // Only on a full load: calls SBO_SP_TransactionNotification with fixed arguments
                // for the SWA_SWA_CONF table. It picks exec or CALL syntax by database type and
                // company version.
                Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Creating settings tables"));
                Debug.WriteMessage("Creating settings tables", Debug.DebugLevel.INFO);

                //Loads the display order grid
                //- required for enabling the display order button and bring the functionality for loading unfavorized layouts with the grid from B1
                try
                {
                    // Declared outside the inner try so the finally can release the COM recordset
                    // however the queries end.
                    SAPbobsCOM.Recordset rs = null;
                    try
                    {
                        rs = (SAPbobsCOM.Recordset)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        // A Company.Version above 800000 uses the quoted-argument form. On MSSQL
                        // both calls go in one batch; on other database types they run as two
                        // separate CALL queries.
                        if (B1Connector.GetB1Connector().Company.Version > (800000)) //If Version 2007 and greater
                        {
                            //DB Independant SBO_SP_TransactionNotification 
                            if (Global.DbType == Global.DATABASE.MSSQL)
                            {
                                rs.DoQuery(
                                    @"exec SBO_SP_TransactionNotification '153', 'A', 1, 'TableName', 'SWA_SWA_CONF'
                                         exec SBO_SP_TransactionNotification '-3	@SWA_SWA_CONF', 'A', 1, 'Code', '00000001'");
                            }
                            else
                            {
                                rs.DoQuery(" CALL SBO_SP_TransactionNotification ('153', 'A', 1, 'TableName', 'SWA_SWA_CONF')");
                                rs.DoQuery(" CALL SBO_SP_TransactionNotification ('-3	@SWA_SWA_CONF', 'A', 1, 'Code', '00000001')");
                            }
                        }
                        else //If Version 2005
                        {
                            // At or below 800000 the first argument is passed unquoted as a
                            // number, and only the MSSQL exec syntax is used.
                            rs.DoQuery(
                                @"exec SBO_SP_TransactionNotification 153, 'A', 1, 'TableName', 'SWA_SWA_CONF'
                                     exec SBO_SP_TransactionNotification -3, 'A', 1, 'Code', '00000001'");
                        }
                    }
                    catch (Exception ex)
                    {
                       // A failed call is logged and shown to the user with a translated message;
                       // the load continues.
                       Debug.WriteMessage("SBO_SP_Transaction failure: " + ex, Debug.DebugLevel.ERROR);
                        SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("COR_COR_Loader", "SBO_SP_TransactionNotification", new object[] { ex.Message }).Replace("\\n", "\n"), "OK");
                    }
                    finally
                    {
                        // Releases the recordset's COM reference now instead of waiting for the
                        // garbage collector. If GetBusinessObject failed, rs is still null here;
                        // any exception from this finally falls to the outer catch, which only
                        // logs it.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(rs);
                        rs = null;
                        // Lets pending finalizers finish, then forces a collection, so COM
                        // wrappers with no remaining references are cleaned up at this point.
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                }
                catch (Exception ex)
                {
                   // Catches anything the inner finally throws, so a problem with the
                   // settings-table step never stops the load.
                   Debug.WriteMessage("SBO_SP_Transaction check failed: " + ex, Debug.DebugLevel.ERROR);
                }
            }
            //======================================================================
            // Create internal core module settings tables

            CreateInternalTables();
            
            //======================================================================

            //Find assemblies to load
            Dictionary<string, List<string>> assemblyList = new Dictionary<string, List<string>>();
            // Same condition as the extraction step above, so a fresh DLL scan runs whenever
            // extraction ran; otherwise the list stored in StartupConfiguration is used.
            if (!startupConfiguration.IsFastLoad || (startupConfiguration.IsFastLoad && startupConfiguration.ExtractSip))
            {
                //clean up installation table
                if (Global.DbType != Global.DATABASE.HANA && !Global.IsB1OnDemand)
                {
                    // The query uses SQL Server syntax ([db].[dbo].[table] names). It is skipped
                    // on HANA and when Global.IsB1OnDemand is set, and an error here is only
                    // logged.
                    try
                    {
                        // For each sipguid, keeps the two highest ids among rows with toinstall =
                        // 1 and the two highest among rows with toinstall = 0, and deletes the
                        // rest. Example: ids 5, 7 and 9 for one sipguid, all with toinstall = 1,
                        // keep 9 and 7 and delete 5. A row whose toinstall is neither 0 nor 1 is
                        // in neither kept set, so it is deleted.
                        string qry = @"DELETE FROM [zenterel].[dbo].[modules]  WHERE id NOT IN
                                          (
                                          -- keep the last two already installed 
                                          SELECT id FROM
                                          (
                                          SELECT ROW_NUMBER() OVER (PARTITION BY sipguid ORDER BY id DESC) AS 'RowNumber',
                                                    id, sipguid, sipversion, toinstall
                                                    FROM [zenterel].[dbo].[modules]  WHERE toinstall = 1
                                                    ) dt
                                          WHERE RowNumber <= 2
  
                                          UNION ALL
                                          -- keep the last one toInstall
                                          SELECT id FROM
                                          (
                                          SELECT ROW_NUMBER() OVER (PARTITION BY sipguid ORDER BY id DESC) AS 'RowNumber',
                                                    id, sipguid, sipversion, toinstall
                                                    FROM [zenterel].[dbo].[modules] WHERE toinstall = 0
                                                    ) dt
                                          WHERE RowNumber <= 2
                                          )";
                        B1Connector.GetB1Connector().ExecuteNonQuery(qry);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage("Error cleaning up the zenterel database: " + ex, Debug.DebugLevel.ERROR);
                    }
                }

                Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Searching for modules"));
                Debug.WriteMessage("Searching for modules", Debug.DebugLevel.INFO);

                // Fills assemblyList in place, mapping each assembly's full name to the full names
                // of its module classes.
                FindAssemblies(currentDirectory, assemblyList);

            }
            else
            {
                // Fast path: copies in the saved list, mapping each module name to its class list.
                // Dictionary.Add throws on a repeated module name; the catch then ends the copy,
                // so entries after the duplicate are not loaded.
                try
                {
                    Debug.WriteMessage("Fast load...", SwissAddonFramework.Messaging.Debug.DebugLevel.INFO);
                    Debug.SetCommand("DISABLE@STARTUP");
                    foreach(StartupConfiguration.ModuleInfo mi in startupConfiguration.AssemblyList)
                    {
                        assemblyList.Add(mi.moduleName, mi.dependencyList);
                    }
                }
                catch(Exception ex)
                {
                    Debug.WriteMessage("Fast load exception. Message: " + ex, Debug.DebugLevel.ERROR);
                }
            }

            Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Init licenses"));
            Debug.WriteMessage("Init licenses", Debug.DebugLevel.INFO);
            // Called here so licences are read before the per-module checks below, which call
            // LicenceManager.GetLicences again.
            LicenceManager.GetLicences();

            Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Load modules"));
            Debug.WriteMessage("Load modules", Debug.DebugLevel.INFO);

            //Load & debug module information
            List<IModule> modulesToExecute = new List<IModule>();

			// Each entry maps an assembly name to class names, and every class becomes one module
			// object. A failure anywhere in an entry skips the remaining classes of that assembly
			// and shows a message naming it.
			foreach (KeyValuePair<string, List<string>> entrys in assemblyList)
            {
				try
				{
					// An entry with no classes is only loaded into the AppDomain, and the loop
					// below does nothing for it. FindAssemblies produces such entries for a few
					// fixed name prefixes.
					if (entrys.Value.Count == 0)
					{
						Assembly.Load(entrys.Key);
					}
                    foreach (string entry in entrys.Value)
                    {
                        bool toLoad = true;
                        // Creates one instance from the assembly name and the class's full name,
                        // using its parameterless constructor.
                        object obj = AppDomain.CurrentDomain.CreateInstanceAndUnwrap(entrys.Key, entry);

                        Type objType = obj.GetType();
                        // Classes written against IPlugin are wrapped in ModuleConverter so every
                        // later step can treat them as IModule. objType keeps the original type,
                        // so the on/off check can still tell plugins apart.
                        if (objType.GetInterface("IPlugin") != null)
                        {
                            obj = new ModuleConverter((SwissAddonFramework.PluginLoader.IPlugin)obj);
                        }
                        
                        // From here every object, wrapped or not, is used as IModule. A class that
                        // implements neither interface throws InvalidCastException, which skips
                        // the rest of its assembly.
                        IModule module = (IModule)obj;

                        #region update code
                        //Do not load the wizard
                        if (module.ModuleGuid == "Config Writer" ||
                            module.ModuleGuid == "Application Listener" ||
                            module.ModuleGuid == "swissAddOns Administration Tool" ||
                            module.ModuleGuid == "Register Agent")
                        {
                            // Such a module is still recorded in Global.LoadedModules below but
                            // never joins the execution list.
                            toLoad = false;
                        }
                        #endregion

                        // Check if module is switched on / off
                        if (module.ModuleGuid != "PririNix")
                        {
                        // Modules whose ModuleGuid is "PririNix" bypass both the on/off check and
                        // the licence check, so only the exclusion list above decides them. For
                        // the others, the guards keep a false result: an excluded module is not
                        // asked about, and the licence check runs only for a module that is
                        // switched on.
                        if (toLoad)
                        toLoad &= moduleConfiguration.IsActive(module, 
                                    objType.GetInterface("IPlugin") != null);

                        Debug.WriteMessage(module.ModuleName + " is switched " + (toLoad ? "on" : "off"), Debug.DebugLevel.INFO);

                        // A licence check that throws (wrong system key, expired licence, missing
                        // licence, mismatched licence object) switches the module off and shows
                        // the reason; the other modules still load.
                        try
                        {
                            if (toLoad) toLoad &= CheckIfModuleIsLicenced(module);
                        }
                        catch (Exception ex)
                        {
                            toLoad = false;
                            Debug.WriteMessage("License check failed: " + ex, Debug.DebugLevel.ERROR);
                            SwissAddonFramework.UI.Dialogs.MessageBox.Show("Check module license: " + ex.Message, "OK");
                        }
                        }

                        //Save module information
                        try
                        {
                            // Every created module is recorded, active or not. A failing Add is
                            // only logged and doesn't change toLoad.
                            Global.LoadedModules.Add(module.ModuleGuid, new Global.ModuleInfo { ModuleGuid = module.ModuleGuid, ModuleName = module.ModuleName, ModuleVersion = module.ModuleVersion });
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                        }

                        if (toLoad)
                        {
                            modulesToExecute.Add(module);
                            Debug.WriteMessage("Active: " + module.ModuleName, Debug.DebugLevel.INFO);
                        }
                        else
                            Debug.WriteMessage("Inactive: " + module.ModuleName, Debug.DebugLevel.INFO);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("Could not load module \"" + entrys.Key + "\". zenterel will skip loading this module.\nMessage: " + ex, Debug.DebugLevel.ERROR);
                    var dict = new Dictionary<string, string>();
                    dict.Add("[%sip]", entrys.Key);
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("COR_COR_Loader", "Could not load module [%sip]. zenterel will skip loading this module.\nMessage: ", dict).Replace("\\n", "\n") + ex.Message, "OK");
                }
            }

            //Set MetadataAutoRefresh to true (otherwise the SAP client menu entry refresh fails as soon as a new menu item is added)
            B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;

            // PreInstall runs for all active modules before any Install. A module that throws here
            // is logged and stays in the list, so it still gets Install, CreateMenu and Run.
            foreach (IModule module in modulesToExecute)
            {
                try
                {
                    Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Pre install: ") + module.ModuleName);
                    Debug.WriteMessage("Pre install: " + module.ModuleName, Debug.DebugLevel.INFO);
                    module.PreInstall();
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                }
            }

            // Install likewise runs for every module before any menu is built.
            foreach (IModule module in modulesToExecute)
            {
                try
                {
                    Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Install: ") + module.ModuleName);
                    Debug.WriteMessage("Install: " + module.ModuleName, Debug.DebugLevel.INFO);
                    module.Install();
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                }
            }

            //Create Configuration menu
            try
            {
                // The administration menu is built before any module's CreateMenu. If
                // CreateConfigurationMenu throws, the outer catch skips CreateMenu for every
                // module.
                CreateConfigurationMenu();
                foreach (IModule module in modulesToExecute)
                {
                    try
                    {
                        Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Create menu: ") + module.ModuleName);
                        Debug.WriteMessage("Create menu: " + module.ModuleName, Debug.DebugLevel.INFO);
                        module.CreateMenu(null);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }

            // Run is the last phase. The first SetMessage sits outside the try, so a failure there
            // is not caught per module.
            foreach (IModule module in modulesToExecute)
            {
                Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Run: ") + module.ModuleName);
                try
                {
                    Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Run: ") + module.ModuleName);
                    Debug.WriteMessage("Run: " + module.ModuleName, Debug.DebugLevel.INFO);
                    module.Run();
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                }
            }
            
            #region add application event
            // The handler captures modulesToExecute, so later events act on exactly the modules
            // that were run. In each terminating case, Terminate is called on every module with
            // its own catch before the exit is requested.
            Global.ApplicationEvent += new Global.ApplicationEventHandler(delegate(SAPbouiCOM.BoAppEventTypes eventType)
            {
                switch (eventType)
                {
                    // Company change terminates the modules and exits without calling RemoveMenu,
                    // unlike the two cases below.
                    case SAPbouiCOM.BoAppEventTypes.aet_CompanyChanged:
                        #region destruct
                        foreach (IModule module in modulesToExecute)
                        {
                            try
                            {
                                Debug.WriteMessage("Terminate (Company change): " + module.ModuleName, Debug.DebugLevel.INFO);
                                module.Terminate();
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                            }
                        }
                        StatusBar.WriteWarning(LanguageManager.T("COR_COR_Loader", "Closing zenterel"));
                        // Environment.Exit(0) is called from a new thread rather than from this
                        // event callback's own thread.
                        Thread threadC = new Thread(delegate()
                            {
                                Environment.Exit(0);
                            });
                        threadC.Start();
                        #endregion
                        break;
                    // Rebuilds the administration menu. Then, per module, LanguageChanged is
                    // called before CreateMenu, so each module's menus are created after it has
                    // handled the new language.
                    case SAPbouiCOM.BoAppEventTypes.aet_LanguageChanged:
                        #region recreate menu
                        CreateConfigurationMenu();
                        foreach (IModule module in modulesToExecute)
                        {
                            try
                            {
                                Debug.WriteMessage("Language change: " + module.ModuleName, Debug.DebugLevel.INFO);
                                module.LanguageChanged();
                                module.CreateMenu(null);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                            }
                        }
                        #endregion
                        break;
                    // Server termination and shutdown (below) do the same four things: terminate
                    // the modules, remove the administration menu, warn in the status bar and exit
                    // with code 0.
                    case SAPbouiCOM.BoAppEventTypes.aet_ServerTerminition:
                        #region destruct
                        foreach (IModule module in modulesToExecute)
                        {
                            try
                            {
                                Debug.WriteMessage("Server Terminate: " + module.ModuleName, Debug.DebugLevel.INFO);
                                module.Terminate();
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                            }
                        }
                        RemoveMenu();
                        StatusBar.WriteWarning(LanguageManager.T("COR_COR_Loader", "Closing zenterel"));
                        Thread threadS = new Thread(delegate()
                            {
                                Environment.Exit(0);
                            });
                        threadS.Start();
                        #endregion
                        break;
                    case SAPbouiCOM.BoAppEventTypes.aet_ShutDown:
                        #region destruct
                        foreach (IModule module in modulesToExecute)
                        {
                            try
                            {
                                Debug.WriteMessage("Terminate: " + module.ModuleName, Debug.DebugLevel.INFO);
                                module.Terminate();
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                            }
                        }
                        RemoveMenu();
                        StatusBar.WriteWarning(LanguageManager.T("COR_COR_Loader", "Closing zenterel"));
                        Thread thread = new Thread(delegate()
                            {
                                Environment.Exit(0);
                            });
                        thread.Start();
                        #endregion
                        break;
                }
            });
            #endregion
            Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "zenterel loaded"));
            Debug.WriteMessage("zenterel loaded", Debug.DebugLevel.INFO);

            Thread.Sleep(100);
            Splash.GetSplash().Close();
            // Sent on both paths; it pairs with DISABLE@STARTUP, which only the fast path sends.
            Debug.SetCommand("ENABLE@STARTUP");
        }

        /// <summary>
        /// The internal core module settings tables of a load, with the licence store (SWA_LICENCES) and the module
        /// packages (SWA_MODULES). It is kept apart from Load so it also runs where the splash can't be shown.
        /// </summary>
        protected void CreateInternalTables()
        {
            // Each DTO's DAO creates its own table. The licence table has to exist before
            // CheckIfModuleIsLicenced searches LicenceDTO during Load.
            ModuleDTO md = new ModuleDTO();
            md.DAO.CreateTable();
            ModuleUserDTO mud = new ModuleUserDTO();
            mud.DAO.CreateTable();
            LicenceDTO ld = new LicenceDTO();
            ld.DAO.CreateTable();
            SettingsDTO sd = new SettingsDTO();
            sd.DAO.CreateTable();
            new SWA_LICENCES().DAO.CreateTable();
            new SWA_MODULES().DAO.CreateTable();

            // Default settings are written only after the settings table above has been created.
            SettingsDTO.SetDefaultValues();

            //Create tables for the form settings
            object fs = Assembly.GetAssembly(typeof(B1Connector)).CreateInstance("SwissAddonFramework.UI.Components.Windows.Data.FormSettings");
            ((SwissAddonFramework.DI.UserTables.DTOUserTable)fs).DAO.CreateTable();
        }

        /// <summary>
        /// The module scan of a full load: finds the IModule and IPlugin classes in the DLLs of
        /// the folder. It is kept apart from Load so it also runs where the splash can't be shown.
        /// </summary>
        private void FindAssemblies(string currentDirectory, Dictionary<string, List<string>> assemblyList)
        {
                // Only the top directory is scanned; subfolders are never searched.
                DirectoryInfo dir = new DirectoryInfo(currentDirectory);
                List<Assembly> assemblies = new List<Assembly>();

                // Each DLL is handled in its own try, so a file that can't be loaded is logged and
                // the scan moves on.
                foreach (FileInfo file in dir.GetFiles("*.dll", SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                    // Strips the extension: a Name of "Sales.dll" with Extension ".dll" gives
                    // "Sales". The checks below compare this bare name case-sensitively.
                    string filename = file.Name.Substring(0, file.Name.Length - file.Extension.Length);
                        Console.WriteLine("CHECKING:" + filename);
                    // Skips assemblies by exact name, by a fixed set of prefixes, and any name
                    // containing "Interop". Every other DLL is loaded so it can be searched for
                    // module classes.
                    if (filename != "RegAgent" && //runing exe
                        filename != "AppListen" && //runing exe
                        filename != "SwissAddonFramework" &&
                        filename != "ConfigWritter" && //runing exe
                        filename != "Loader" &&
                        filename != "DotNetForms" &&
                        filename != "CoreLanguage" && 
                        filename != "PluginLoader" &&
                        filename != "StartControl" &&
                        filename != "License" && //unused old content
                        filename != "LoadMessager" && //unused old content
                        filename != "Downloader" &&
                        filename != "Installer" &&
                        filename != "InstallerDBConnector" &&
                        filename != "ICSharpCode.SharpZipLib" && //referenced dll of mdmDeploy
                        filename != "EnvDTE" && //referenced dll of TALLANIX_Layouter
                        filename != "WPFToolkit" && //referenced dll of the opensource ribbon control
                        filename.StartsWith("GarteTo") == false &&
                        filename.StartsWith("Syncfusion") == false &&
                        filename.StartsWith("Microsoft") == false &&
                        filename.StartsWith("saxon") == false &&
                        filename.StartsWith("IKVM") == false &&
                        filename.StartsWith("DlhSoft") == false &&
                        filename.StartsWith("QWhale") == false &&
                        filename.StartsWith("Telerik") == false &&
                        filename.StartsWith("Independentsoft") == false &&
                        filename.Contains("Interop") == false &&
                        filename.StartsWith("SAPbobs") == false &&
                        filename.StartsWith("SAPboui") == false)
                    {
                        {
                            Debug.WriteMessage("load: " + file.Name, Debug.DebugLevel.INFO);
                            // Loads the assembly through the AssemblyName read from the file's
                            // metadata.
                            assemblies.Add(Assembly.Load(AssemblyName.GetAssemblyName(file.FullName)));
                        }
                    }
                    }
                    catch(Exception ex)
                    { Debug.WriteMessage("Could not load file. Message: " + ex, Debug.DebugLevel.ERROR); }
                    
                }

                // Second pass: each loaded assembly is searched for concrete classes that
                // implement IModule or IPlugin.
                foreach (Assembly a in assemblies)
                {
                    try
                    {
                        List<string> dependencyList = new List<string>();
                        // GetTypes throws ReflectionTypeLoadException when a file the assembly
                        // references is missing. The catch below then logs every loader exception,
                        // and the assembly gets no entry.
                        foreach (Type type in a.GetTypes())
                        {
                            if (!type.IsAbstract && type.IsClass)
                            {
                                // GetInterface is given the interface's full name from
                                // typeof(...).ToString(), so the match is made by name rather than
                                // by type identity.
                                if (type.GetInterface(typeof(IModule).ToString()) != null || 
                                    type.GetInterface(typeof(IPlugin).ToString()) != null)
                                {
                                    // Classes in assemblies named Loader or PluginLoader are never
                                    // listed.
                                    if (a.GetName().Name != "Loader" && a.GetName().Name != "PluginLoader")
                                    {
                                        dependencyList.Add(type.FullName);
                                    }
                                }
                            }
                        }
                        string assemblyFullName = a.GetName().FullName;

                        // An assembly with module classes always gets an entry. One without any is
                        // kept only if its full name starts with one of a few fixed prefixes, and
                        // then gets an empty list that Load turns into a bare Assembly.Load. Add
                        // throws on a full name that is already present, and the general catch
                        // logs it.
                        if (dependencyList.Count > 0)
                        {
                            assemblyList.Add(assemblyFullName, dependencyList);
                        }
                        else if(assemblyFullName.StartsWith("Garvonia.ExternalServices") ||
                         assemblyFullName.StartsWith("SWA_CT_CloudConnector") ||
                         assemblyFullName.StartsWith("Krystalware.UploadHelper") ||
                         assemblyFullName.StartsWith("TALLANIX_Layouter") ||
                         assemblyFullName.StartsWith("BarcodeHelper"))
                        {
                            assemblyList.Add(assemblyFullName, dependencyList);
                        }


                    }
                    catch (System.Reflection.ReflectionTypeLoadException ex)
                    {
                        // Logs the outer error, then each LoaderExceptions entry, which names the
                        // file that failed to load.
                        Debug.WriteMessage(a.GetName().FullName + ": child assembly file is missing. Message: " + ex, Debug.DebugLevel.ERROR);
                        foreach (Exception ex1 in ex.LoaderExceptions)
                        {
                            Debug.WriteMessage("==> File: " + ex1, Debug.DebugLevel.ERROR);
                        }
                    }
                    catch(Exception ex)
                    {
                        Debug.WriteMessage("Could not scan assembly. Message: " + ex, Debug.DebugLevel.ERROR);
                    }

                    // When ExtractSip is set, the list built so far is saved with
                    // SaveAssemblyListToDb and SetFileGUID is called. This happens after every
                    // assembly, so the final write, after the last one, holds the complete list.
                    // If no DLL passes the filter, nothing is saved.
                    if(startupConfiguration.ExtractSip)
                    {
                        List<StartupConfiguration.ModuleInfo> miList = new List<StartupConfiguration.ModuleInfo>();
                        foreach(KeyValuePair<string, List<string>> item in assemblyList)
                        {
                            StartupConfiguration.ModuleInfo mi = new StartupConfiguration.ModuleInfo();
                            mi.moduleName = item.Key;
                            mi.dependencyList = item.Value;
                            miList.Add(mi);
                        }
                        startupConfiguration.SaveAssemblyListToDb(miList);
                        startupConfiguration.SetFileGUID();
                    }
                }
        }

        /// <summary>
        /// Removes every submenu under COR_COR_Main, then COR_COR_Main itself from its parent
        /// 43523. Any failure is logged, and the removals after it are skipped.
        /// </summary>
        private void RemoveMenu()
        {
            try
            {
                MenuItem menu = MenuItem.GetFromUID("COR_COR_Main");
                foreach (MenuItem mi in menu.SubMenus.MenuItems.Values)
                {
                    menu.SubMenus.Remove(mi.UniqueID);
                }
                MenuItem.GetFromUID("43523").SubMenus.Remove("COR_COR_Main");
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred in Loader.RemoveMenu " + ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Once connected, a second call returns at once without reloading the translations.
        /// </summary>
        public void ConnectToSAP()
        {
            if (connectedToSAP)
            {
                return;
            }

            string translations = "";

            // Translations are read from the embedded resource and registered before the first
            // LanguageManager.T call below, so the splash and error texts can use them.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(this.GetType().Assembly.GetManifestResourceStream("privoRa.Loader.Translations.xml")))
            {
                translations = sr.ReadToEnd();
            }
            LanguageManager.AddLanguageResourceFromString(translations);

            Splash.GetSplash().SetMessage(LanguageManager.T("COR_COR_Loader", "Connecting to SAP Business One"));
            Debug.WriteMessage("> Framework version: " + Global.FrameworkVersion, Debug.DebugLevel.INFO);
            Debug.WriteMessage("> SAP Business One version: " + B1Connector.SAPVersionInfo, Debug.DebugLevel.INFO);
            try
            {
                // connectedToSAP is set only if GetB1Connector returns without throwing.
                B1Connector.GetB1Connector();
                connectedToSAP = true;
            }
            catch (Exception ex)
            {
               Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);

                // A connection error ends the process with exit code 1, so Load never continues
                // without a connection.
                MessageBox.Show(ex.Message + "\n\n" + LanguageManager.T("COR_COR_Loader", "Could not connect").Replace("\\n", "\n"), LanguageManager.T("COR_COR_Loader", "System message"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Adds the administration popup under menu 43523, with three entries, in one
        /// LoadBatchActions XML batch, and always returns null. Load calls it once before the
        /// modules' CreateMenu and again on every language change.
        /// </summary>
        protected MenuItem CreateConfigurationMenu()
        {
            // The UniqueID COR_COR_Main is the one RemoveMenu looks up. Position orders the three
            // entries 0 to 2 within it.
            string str = @"<?xml version=""1.0"" encoding=""utf-16""?>
                                <Application>
                                  <Menus>
                                    <action type=""add"">
	                                  <Menu UniqueID=""COR_COR_Main"" FatherUID=""43523"" Position=""0"" String=""zenterel administration"" Type=""2"" Enabled=""1"" Checked=""0"" />
                                      <Menu UniqueID=""PririNix"" FatherUID=""COR_COR_Main"" Position=""0"" String=""Administration"" Type=""1"" Enabled=""1"" Checked=""0"" />
	                                  <Menu UniqueID=""COR_Wiz"" FatherUID=""COR_COR_Main"" Position=""1"" String=""zenterel installation wizard"" Type=""1"" Enabled=""1"" Checked=""0"" />
	                                  <Menu UniqueID=""COR_COR_CloudLink"" FatherUID=""COR_COR_Main"" Position=""2"" String=""Cloud Administration"" Type=""1"" Enabled=""1"" Checked=""0"" />
	                                </action>
                                  </Menus>
                                </Application>";

            B1Connector.GetB1Connector().Application.LoadBatchActions(ref str);
            return null;
        }

        /// <summary>
        /// Returns true when the module may run and false when it is switched off for this user. It
        /// throws when the licence itself is wrong, and the caller turns a throw into an inactive
        /// module plus a message box. Modules that don't implement ILicence need no check.
        /// </summary>
        private bool CheckIfModuleIsLicenced(IModule module)
        {
            if (module.GetType().GetInterface("ILicence") == null)
            {
                return true;
            }

            IModule moduleToVerify = (IModule)module;
            ILicence moduleLicenceObject = (ILicence)module;
            LicenceDTO dao = new LicenceDTO() { ModuleGuid = moduleToVerify.ModuleGuid, UserId = B1Connector.GetB1Connector().UserId.ToString() };
            // Looks for this module's licence row for the current user, matching on both
            // ModuleGuid and UserId.
            List<SwissAddonFramework.DI.IDTO> l = dao.DAO.Search("ModuleGuid", "UserId");

            bool B_userConfigured = false;
            if (l.Count != 0)
            {
                // A row with an empty IsLUsed is set to "N" and saved, so that user starts
                // switched off. Any value other than "Y" also keeps the module off.
                if (String.IsNullOrEmpty(((LicenceDTO)l[0]).IsLUsed))
                {
                    ((LicenceDTO)l[0]).IsLUsed = "N";
                    ((LicenceDTO)l[0]).Save();

                    Debug.WriteMessage("User licence entry was not set. Set to NO. Module not active.", Debug.DebugLevel.INFO);
                    return false;
                }

                else if (((LicenceDTO)l[0]).IsLUsed != "Y")
                {
                    Debug.WriteMessage("User licence entry was set to no. Module not active.", Debug.DebugLevel.INFO);
                    return false;
                }
                else
                {
                    B_userConfigured = true;
                }
            }
            else
            {
                // With no user row, a module that implements ISupportsNoLicence is told through
                // NoLicenceAvailable and runs. Otherwise the checks go on with B_userConfigured
                // still false.
                if (module.GetType().GetInterface("ISupportsNoLicence") != null)
                {
                    ((ISupportsNoLicence)module).NoLicenceAvailable();
                    return true;
                }

                Debug.WriteMessage("Licence entry for this user not found. Module not active.", Debug.DebugLevel.INFO);
            }

            // The licence object's ModuleObject must be this very instance, compared by reference.
            if ((object)moduleLicenceObject.ModuleObject != (object)moduleToVerify)
            {
                throw new Exception(LanguageManager.T("COR_COR_Loader", "License object is not the same as the module object"));
            }
            var dict = new Dictionary<string, string>();
            dict.Add("[%module]", moduleToVerify.ModuleName);
            dict.Add("[%version]", moduleToVerify.ModuleVersion);
            // When LicenceManager has no licence for the module, ISupportsNoLicence modules run
            // without one and all others throw.
            if (LicenceManager.GetLicences().ContainsKey(moduleToVerify.ModuleGuid) == false)
            {
                if (module.GetType().GetInterface("ISupportsNoLicence") != null)
                {
                    ((ISupportsNoLicence)module).NoLicenceAvailable();
                    return true;
                }
                throw new Exception(LanguageManager.T("COR_COR_Loader", "No licence for the module [%module] ([%version]) found.", dict));
            }

            // Only a module with no user row reaches this point with B_userConfigured false. If it
            // holds a licence, it is switched off without an error.
            if (B_userConfigured == false)
            {
                return false;
            }

            Licence moduleLicence = LicenceManager.GetLicences()[moduleToVerify.ModuleGuid];

            // The licence is handed to the module before the system-key and date checks, so it is
            // set even when one of those checks throws.
            moduleLicenceObject.Licence = moduleLicence;

            // The licence's SapKey must equal the connector's SAPKey.
            if (moduleLicence.SapKey != B1Connector.GetB1Connector().SAPKey)
            {
                throw new Exception(LanguageManager.T("COR_COR_Loader", "The license of the module [%module] ([%version]) does not match the system id.", dict));
            }

            // A licence counts as expired only once today's date is past ValidUntil, so on the
            // ValidUntil day itself the module still loads.
            if (DateTime.Now.Date > moduleLicence.ValidUntil)
            {
                throw new Exception(LanguageManager.T("COR_COR_Loader", "License of the module [%module] ([%version]) is out of date.", dict));
            }

            // Warns when fewer than 30 days remain. Example: a ValidUntil ten days from today
            // makes today + 30 later than ValidUntil, and [%days] becomes 10. On the last valid
            // day the warning shows 0.
            if (DateTime.Now.Date.AddDays(30) > moduleLicence.ValidUntil)
            {
                dict.Add("[%days]", moduleLicence.ValidUntil.Subtract(DateTime.Now.Date).Days.ToString());
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("COR_COR_Loader", "License of the module [%module] ([%version]) will be out of date in [%days] days", dict), "OK");
            }

            return true;
        }

        /// <summary>
        /// Holds a single method that sets the SAP Business One application's FocusRestored flag.
        /// </summary>
        private class FocusWrapperClass
        {
            public void SetFocus()
            {
                B1Connector.GetB1Connector().Application.FocusRestored = true;
            }
        }
    }
}
