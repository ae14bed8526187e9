/*
 * Runs the accounting add-on's module lifecycle for the loader. PreInstall sets up installments,
 * user tables and SQL views; Install checks data values, maps accounts from a country file, fills
 * KPI and group-mask tables, stores the module version and adds datasources; CreateMenu builds
 * menus; Run loads translations, forms, access rights and menu handlers. The state they share is
 * Global.needsReinstall: a failed table, data or view check sets it, and the later phases then log
 * an exit point and skip their work. Most setup runs only when Helper.NewestVersion returns false.
 * On non-HANA databases each phase also calls SeldaRix.Setup, and exceptions from those calls are
 * caught and logged.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using privoRa.Licencing;
using LicenceManager = IxbeRel.Logic.LicenceManager;
using privoRa.Loader.Module;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.ContextHelp;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.IO;

namespace IxbeRel
{
    /// <summary>
    /// Serves as both the module entry object and the licence receiver, and is handed back to the
    /// loader through ModuleObject.
    /// </summary>
    public class AccountingStart : IModule, ILicence
    {
        public string ModuleGuid { get { return "IXBEREL"; } }
        public string ModuleInfoLink { get { return "http://www.vendor-info.example/?page_id=33&header_id=2&country=en"; } }
        public string ModuleName { get { return "zenterel accounting"; } }
        /// <summary>
        /// Install writes this string into the accounting config DTO once every table, view and
        /// data check passes.
        /// </summary>
        public string ModuleVersion { get { return "4.60.20947"; } }

        /// <summary>
        /// Returns Global.needsReinstall. If Helper.NewestVersion is true, all setup is skipped and
        /// the flag comes back unchanged.
        /// </summary>
        public bool PreInstall()
        {
            string cStamm;

            SAPbouiCOM.Application app = (SAPbouiCOM.Application)B1Connector.GetB1Connector().Application;
            // Metadata auto refresh stays off while user tables and views are created, and is
            // switched back on just before returning.
            app.MetadataAutoRefresh = false;
            // Set on every call, before the version check.
            Global.hasAccountingLic = true;

            // Company constants are set even when the version is current.
            IxbeRel.Install.SetCompanyConstants();

            if (!Helper.NewestVersion())
            {
                cStamm = "zenterel accounting & reports: Preinstall Installments ...";
                if (Global.additionalDebugInfo) { Debug.WriteMessage(cStamm); }
                // The order here is installments, then user tables, then clean-up, and only after
                // that the table check.
                DefineInstalments.Installments.PreInstall();

                cStamm = "zenterel accounting & reports: Create User Tables ...";
                if (Global.additionalDebugInfo) { Debug.WriteMessage(cStamm); }
                Data.DTO.CreateTables();

                cStamm = "zenterel accounting & reports: Clean Up...";
                if (Global.additionalDebugInfo) { Debug.WriteMessage(cStamm); }
                IxbeRel.Install.CleanUp();

                // Views are created only when every table check passes; otherwise the reinstall
                // flag is raised and view creation is skipped.
                if (!Data.DTO.CheckTables())
                {
                    //TABLES ARE MISSING OR NOT ALL IN ALL COMPANIES!
                    Global.needsReinstall = true;
                }
                else
                {
                    //SQL VIEWS
                    if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                    {
                        //create views
                        cStamm = "zenterel accounting & reports: Create Views...";
                        // Unlike the messages above, this one is logged whether or not
                        // additionalDebugInfo is set.
                        Debug.WriteMessage(cStamm);
                        Data.SQLVIEWO.CreateSQLViews();
                    }
                }

                try
                {
                    // Posting setup needs both a non-HANA database and a licence for the Posting
                    // module. A failure here is only logged and does not affect needsReinstall.
                    if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA && LicenceManager.IsModuleLicenced(LicenceManager.ModuleGUID.Posting)) SeldaRix.Setup.PreInstall();
                }
                catch (Exception e)
                {
                    Debug.WriteMessage(e.ToString(), Debug.DebugLevel.ERROR);
                }
            }

            app.MetadataAutoRefresh = true;
            return Global.needsReinstall;
        }



        public void Install()
        {
            // A missing mapping file or help folder is only logged, and the paths are still passed
            // to HelpManager.
            string pathToMappingXML = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\View\Xml\ContextHelp.xml";
            if (!File.Exists(pathToMappingXML)) { Debug.WriteMessage(string.Format("Context help mapping file not found: {0}", pathToMappingXML)); }

            string pathToHelpFolder = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\HELP";
            if (!Directory.Exists(pathToHelpFolder)) { Debug.WriteMessage(string.Format("Help directory not found: {0}", pathToHelpFolder)); }

            // Help mappings are registered before the reinstall check, so they are added even when
            // the install exits early.
            HelpManager.AddMappingsFromFile(pathToMappingXML, pathToHelpFolder);

            string cStamm = "";
            string c_path = "";

            // Exit point 1 is taken when PreInstall, or an earlier step, has already flagged a
            // reinstall.
            if (Global.needsReinstall)
            {
                cStamm = "zenterel accounting & reports: Reinstall required IxbeRel.AccountingStart.Install(). Exit Point 1.";
                Debug.WriteMessage(cStamm);
            }
            else
            {
                SAPbouiCOM.Application oApp = (SAPbouiCOM.Application)B1Connector.GetB1Connector().Application;
                oApp.MetadataAutoRefresh = false;

                if (!Helper.NewestVersion())
                {
                    try
                    {
                        //------------------------------------ DVO
                        Global.needsReinstall = !Data.DVO.CheckDataValues();
                        // When the data-value check fails, the accounting and cash-flow tables are
                        // refilled. The flag is then recomputed by the final check further down.
                        if (Global.needsReinstall)
                        {
                            cStamm = "zenterel accounting & reports: Reinstall ...";
                            Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);
                            Data.FillAccountingTables.FillValues();
                            Data.FillACCTCFLOW.FillCashflowTables();
                        }

                        //------------------------------------ MAPPING
                        if (!LayoutHelper.Settings.CheckAccountingClasses(false))
                        {
                            cStamm = "zenterel accounting & reports: zenterel accounting: Mapping From File ...";
                            Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);

                            // An empty country throws, but the catch below only logs the message,
                            // so a failed mapping does not set needsReinstall.
                            if (Global.Country == "") throw new Exception("LawSet Country in CINF not found. Mapping not possible!");

                            // For example, a country value of CH points to
                            // BaseDirectory\IxbeRel\CountryClasses\CH\mapping.xml.
                            c_path = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\CountryClasses\" + Global.Country;
                            if (!File.Exists(c_path + @"\mapping.xml"))
                                throw new Exception("No Mapping for Country " + Global.Country + " found. You need to map your accounts manually in SAP Business under Financials");

                            //------------------------------------ MAPPING FROM FILE
                            IxbeRel.Install.MappingFromFile(c_path + @"\mapping.xml");
                        }

                    }
                    catch (Exception e)
                    {
                        cStamm = "zenterel accounting & reports exception: Reinstall & MappingFromFile " + e.Message;
                        Debug.WriteMessage(cStamm);
                    }

                    Debug.WriteMessage("zenterel accounting & reports: Fill KPI Tables ...", Debug.DebugLevel.VERBOSE);
                    // This call sits outside any try block, so an exception here propagates out of
                    // Install and skips the steps after it.
                    Data.FillKPI.FillKPITables();

                    try
                    {
                        cStamm = "zenterel accounting & reports: zenterel accounting: Fill Group Mask ...";
                        Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);

                        // A failure while filling the group mask is logged and does not stop the
                        // version update.
                        Data.FillACCTGRPMSK.FillGroupMask();

                    }
                    catch (Exception e)
                    {
                        cStamm = "zenterel accounting & reports exception: MapGroupMask " + e.Message;
                        Debug.WriteMessage(cStamm);
                    }


                    try
                    {
                        //------------------------------------ SQLViews
                        Global.needsReinstall = !Data.SQLVIEWO.CheckSQLViews();
                        // All three checks (tables, views, data values) must pass before the
                        // version is saved; any failure forces a reinstall.
                        if (Data.DTO.CheckTables() && Data.SQLVIEWO.CheckSQLViews() && Data.DVO.CheckDataValues())
                        {
                            //Everything is fine
                            Global.needsReinstall = false;
                            Data.DTOAccountingConfig.GetConfigDTO().Version = ModuleVersion;
                            Data.DTOAccountingConfig.GetConfigDTO().Save();

                            cStamm = "zenterel accounting & reports: Version " + ModuleVersion.ToString() + " written to database in install.";
                            Debug.WriteMessage(cStamm);
                        }
                        else
                        {
                            Global.needsReinstall = true;

                            cStamm = "zenterel accounting & reports: Something went wrong in the installation. Reinstall required.";
                            Debug.WriteMessage(cStamm);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from the checks or from saving the config forces a
                        // reinstall.
                        Global.needsReinstall = true;
                        cStamm = "zenterel accounting & reports exception: Update Version " + e.Message;
                        Debug.WriteMessage(cStamm);
                    }
                }

                // Auto refresh is restored before datasources are added, whatever the outcome of
                // the checks.
                oApp.MetadataAutoRefresh = true;
                if (Global.needsReinstall)
                {
                    cStamm = "zenterel accounting & reports: Reinstall required IxbeRel.AccountingStart.Install(). Exit Point 2.";
                    Debug.WriteMessage(cStamm);
                }
                else
                {
                    // Datasources are added only when no reinstall is pending.
                    cStamm = "zenterel accounting & reports : Add datasources ...";
                    Debug.WriteMessage(cStamm);

                    Data.AddDatasources.AddSpecificDatasources();
                    Data.AddDatasources.AddGeneralDatasources();

                    // Old datasources are added only when layouts are not being deleted and old
                    // reports exist.
                    if (!Global.delLayouts)
                    {
                        if (Global.hasOldReports)
                        {
                            Data.AddDatasources.AddOldDatasources();
                        }
                    }

                    try
                    {
                        // Unlike PreInstall, this step checks only the database type and not the
                        // Posting licence.
                        if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA) SeldaRix.Setup.Install();
                    }
                    catch (Exception e)
                    {
                        Debug.WriteMessage(e.ToString(), Debug.DebugLevel.ERROR);
                    }

                }
            }
        }


        /// <summary>
        /// Runs after Run and returns early while a reinstall is pending.
        /// </summary>
        public void CreateMenu(MenuItem menuItemConfiguration)
        {
            //create the menus after RUN

            string cStamm;
            if (Global.needsReinstall)
            {
                cStamm = "zenterel accounting & reports: Reinstall required IxbeRel.AccountingStart.CreateMenu(). Exit Point 1.";
                Debug.WriteMessage(cStamm);
                return;
            }

            // The module's own menus are added before the SeldaRix menus, and a SeldaRix failure
            // is only logged.
            Menus.Add();

            try
            {
                if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA) SeldaRix.Setup.CreateMenu();
            }
            catch (Exception e)
            {
                Debug.WriteMessage(e.ToString(), Debug.DebugLevel.ERROR);
            }
        }



        /// <summary>
        /// Returns early when a reinstall is pending, so translations, forms, access rights and
        /// handlers are not set up.
        /// </summary>
        public void Run()
        {
            string cStamm = "";

            if (Global.needsReinstall)
            {
                string c = "zenterel accounting & reports: Reinstall required IxbeRel.AccountingStart.Run(). Exit Point 1.";
                Debug.WriteMessage(c);
                return;
            }

            cStamm = "zenterel accounting & reports: Add Translation & Forms ...";
            Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);
            string pathToTranslationsXML = SwissAddonFramework.Global.BaseDirectory + @"\IxbeRel\translations.xml";
            // Translations are loaded before FormControl is constructed.
            LanguageManager.AddLanguageResourceFromFile(pathToTranslationsXML);

            //CREATE FORMS
            IxbeRel.View.FormControl ac_Form = new IxbeRel.View.FormControl();

            if (!Helper.NewestVersion())
            {
                cStamm = "zenterel accounting & reports: Remove and export the old datasource - layouts...";
                Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);
                // Whether old layouts are exported or removed depends on the same hasOldReports
                // and delLayouts flags that Install used to decide on old datasources.
                IxbeRel.Run.checkOldLayouts(Global.hasOldReports, Global.delLayouts);
            }

            cStamm = "zenterel accounting & reports: Create Access Rights...";
            Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);
            try
            {
                //################# Access rights independent of country localisation
                rensaFen.Install.MainClass.CreateAcessRights("zenterel accounting", "COR_FIN", "", "", false); // permissions menu top level
                // Its parent key, COR_FIN, is the key created by the call above.
                rensaFen.Install.MainClass.CreateAcessRights("Accounting Mapping", "COR_FIN_MAPPING", "", "COR_FIN", true);      // permissions form

            }
            catch (Exception e)
            {
                Debug.WriteMessage("zenterel accounting & reports: Exception creating Access Rights " + e.Message, Debug.DebugLevel.ERROR);
            }

            //------------------------------------Add Handlers
            MenuItem.AddHandler_ClickEvent("CORFINMAP", new MenuEventHandler(Mapping_Clicked));

            // The company version check is strict: 880001 passes, while 880000 does not.
            if ((LicenceManager.IsModuleLicenced(LicenceManager.ModuleGUID.Accounting)) && (((ICompany)B1Connector.GetB1Connector().Company).Version > 880000))
            {
                cStamm = "zenterel accounting & reports: Run Installments ...";
                Debug.WriteMessage(cStamm, Debug.DebugLevel.VERBOSE);
                DefineInstalments.Installments.Run();
            }
        }

        /// <summary>
        /// Only the SeldaRix part is shut down here, and only on non-HANA databases.
        /// </summary>
        public void Terminate()
        {
            try
            {
                if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA) SeldaRix.Setup.Terminate();
            }
            catch (Exception e)
            {
                Debug.WriteMessage(e.ToString(), Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// No work is done when the language changes.
        /// </summary>
        public void LanguageChanged()
        {
        }


        /// <summary>
        /// No work is done when the company changes.
        /// </summary>
        public void CompanyChanged()
        {
        }

        /// <summary>
        /// The licence passed in is discarded.
        /// </summary>
        public Licence Licence
        {
            set
            {
            }
        }


        /// <summary>
        /// Returns this same instance as the loader's module object.
        /// </summary>
        public privoRa.Loader.Module.IModule ModuleObject
        {
            get { return this; }
        }




        /// <summary>
        /// Setting ExecuteSAPAction to false stops the client's default action for the menu click.
        /// The mapping form is constructed, and no reference to it is kept.
        /// </summary>
        void Mapping_Clicked(MenuClick e)
        {
            e.ExecuteSAPAction = false;
            IxbeRel.View.MappingForm form_MappingForm = new IxbeRel.View.MappingForm();

        }


    }
}
