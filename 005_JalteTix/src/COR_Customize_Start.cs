/*
 * Implements the IModule and ILicence contracts and drives the add-on's lifecycle. PreInstall
 * checks the designer dependency, loads translations, runs the installer and checks the framework
 * version, and it records in the restart flag whether a restart is pending. While restart is set
 * or EnableCustomize is cleared, Install, CreateMenu and Run skip their work. Run loads user
 * rules, synchronizes UDO links, starts grid handling and raises the start-up event. When
 * EnableUDTHandler is set, each lifecycle method except CompanyChanged also calls the matching
 * BrilaNix.Setup.Instance method; PreInstall does so only when no installer restart is pending.
 * Exceptions are logged through ModuleUtils.Log and rethrown, except compiler errors from the code
 * helpers, which open the code editor.
 */
using privoRa.Licencing;
using privoRa.Loader.Module;
using JalteTix.Logic;
using JalteTix.Logic.CustomDLL;
using JalteTix.Logic.Code;
using JalteTix.Logic.MasterDataManagement;
using JalteTix.View;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using JalteTix.Data;
using System.Globalization;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.GridHandler;
using JalteTix.Logic.RowFunction;
using BrilaNix;

namespace JalteTix
{
    public class COR_Customize_Start : IModule, ILicence
    {
        /// <summary>
        /// PreInstall clears this when the required designer component is missing. While it is
        /// false, CreateMenu, Install, Run and Terminate return at once, so Install never reaches
        /// the installer field that PreInstall would otherwise have created.
        /// </summary>
        bool EnableCustomize = true;
        /// <summary>
        /// Gates every call into BrilaNix.Setup and the designer check in PreInstall; nothing in
        /// this class assigns it after initialization.
        /// </summary>
        bool EnableUDTHandler = true;
        /// <summary>
        /// PreInstall sets this in three cases: the installer reports new tables and fields,
        /// BrilaNix setup's PreInstall returns true, or the required framework version is not
        /// running. While it is true, CreateMenu, Install and Run skip all their work.
        /// </summary>
        bool restart;
        /// <summary>
        /// Created in PreInstall once the designer check passes; Install calls it, so PreInstall
        /// must run first.
        /// </summary>
        Logic.Installer installer;

        #region IModule Members

        public void CompanyChanged()
        {
        }

        /// <summary>
        /// Creates the menu.
        /// </summary>
        /// <param name="menuItemConfiguration">Main menu configuration.</param>
        public void CreateMenu(SwissAddonFramework.UI.Components.MenuItem menuItemConfiguration)
        {
            if (!EnableCustomize)
                return;
            try
            {
                // With a restart pending, no menu is built and only a debug message is written.
                if (restart)
                {
                    Debug.WriteMessage("zenterel customize: COR_Customize_Start.CreateMenu() - restart required");
                    return;
                }
                MenuView view = new MenuView();
                if (EnableUDTHandler)
                    BrilaNix.Setup.Instance.CreateMenu();
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                // Both clauses log the exception and rethrow it with a bare throw, so the caller
                // still sees the failure with its original stack trace.
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
        }

        public void Install()
        {
            if (!EnableCustomize)
                return;
            try
            {
                if (restart)
                {
                    Debug.WriteMessage("zenterel customize: COR_Customize_Start.Install() - restart required");
                    return;
                }
                // Relies on PreInstall having created installer. Install only gets here with
                // EnableCustomize still set, and every PreInstall path that leaves it set and does
                // not throw creates the installer first.
                installer.Install();
                JalteTix.Logic.Constants.SetList();
                if (EnableUDTHandler)
                    BrilaNix.Setup.Instance.Install();
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other lifecycle methods, this one checks neither EnableCustomize nor restart,
        /// so the BrilaNix language update runs even when the rest of the add-on is inactive.
        /// </summary>
        public void LanguageChanged()
        {
            try
            {
                if (EnableUDTHandler)
                    BrilaNix.Setup.Instance.LanguageChanged();
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the unique identifier for the addon.
        /// </summary>
        public string ModuleGuid
        {
            get { return "COR_CUSTOMIZE"; }
        }

        /// <summary>
        /// Gets the information link for the addon.
        /// </summary>
        public string ModuleInfoLink
        {
            get { return @"http://www.addon-vendor.example/customize"; }
        }

        /// <summary>
        /// Gets the add-on's name.
        /// </summary>
        public string ModuleName
        {
            get { return @"zenterel customize"; }
        }

        /// <summary>
        /// Gets the add-on's version.
        /// </summary>
        public string ModuleVersion
        {
            get { return "4.60.21323"; }
        }

        public bool PreInstall()
        {
            try
            {
                // If the designer is required but not installed, EnableCustomize switches the
                // whole add-on off. In that case restart stays false and the error goes to both
                // the debug log and the status bar.
                if (EnableUDTHandler && !ZenterelDesigner.IsInstalled)
                {
                    EnableCustomize = false;
                    string msg = "zenterel customize: zenterel designer has not been installed.";
                    Debug.WriteMessage(msg);
                    StatusBar.WriteError(msg);
                    return false;
                }

                //add translations
                LanguageManager.AddLanguageResourceFromFile(SwissAddonFramework.Global.BaseDirectory + @"\EvviLix\XML\translations.xml");

                installer = new Logic.Installer();
                // A true result is treated as a schema change that needs a restart, as the message
                // below reports, so PreInstall stops before the BrilaNix step and the framework
                // check.
                restart = installer.PreInstall();

                // When no installer restart is pending, BrilaNix setup's PreInstall result is
                // OR-ed into restart. A true result there sets restart without any message and
                // without returning, so the framework check below still runs.
                if (restart)
                {
                    string msg = "zenterel customize: Please restart the add-on. New tables and fields have been installed.";
                    Debug.WriteMessage(msg);
                    StatusBar.WriteError(msg);
                    return false;
                }
                else if (EnableUDTHandler)
                    restart |= BrilaNix.Setup.Instance.PreInstall();

                // A framework mismatch also forces restart, after the installer and BrilaNix steps
                // have already run.
                if (!ModuleUtils.IsRequiredFrameworkVersionRunning())
                {
                    restart = true;
                    // The required version is formatted with the invariant culture, so the debug
                    // line reads 4.5 even where the current culture would write 4,5.
                    Debug.WriteMessage(string.Format("zenterel customize: Required framework version: {0} | Current framework version: {1}", 4.5.ToString(CultureInfo.InvariantCulture), SwissAddonFramework.Global.FrameworkVersion));
                    string msg = "zenterel customize: please restart the add-on. zenterel framework has been upgraded.";
                    Debug.WriteMessage(msg);
                    StatusBar.WriteError(msg);
                    return false;
                }
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }

            return false;
        }

        public void Run()
        {
            // Run does nothing while a restart is pending or after PreInstall switched the add-on
            // off.
            if (restart || !EnableCustomize)
                return;
            try
            {
                // The DLL and cocu imports run first; rules without loaded dependencies are
                // disabled only after both imports.
                CustomDLL.ImportShadowed();
                CocuLoader.ImportCocuFiles();
                StatusBar.WriteWarning("Starting zenterel customize...");
                DependencyChecker.DisableRulesWithoutLoadedDependencies();

                // The event handler and form tracker instances are obtained before any rule is
                // loaded. The event handler is fetched again at the end of Run to raise the
                // start-up event.
                CustomizeEventHandler.GetCustomizeEventHandler();
                FormTracker.GetInstance();

                //load all user rules
                OptimizerForm.RefreshUserRules(Logic.UtilityDTO.GetUtilities());
                PlacementForm2.RefreshUserRules(Logic.PlacementDTO.GetPlacements());
                FunctionButtonForm.RefreshUserRules(Logic.FunctionButtonDTO.GetFunctionButtons());
                NewItemForm2.RefreshUserRules(NewItemDTO.GetAllDTOs());
                NewMenuForm.RefreshUserRules(Logic.NewMenuDTO.GetDTOs());
                // The C# and VB global script instances are both passed to ExtendedCodeForm, C#
                // first.
                ExtendedCodeForm.RefreshUserRules(Data.GlobalScriptDTO.GetCSInstance());
                ExtendedCodeForm.RefreshUserRules(Data.GlobalScriptDTO.GetVBInstance());
                EasyFunctionRule.RefreshRules();
                RowFunctionRule.RefreshRules();

                // automatically remove UDO linages which are not used
                OptimizerUDOLink.SynchronizeLinks();
                // Stale links are removed only after SynchronizeLinks has run for the same link
                // type, and the function button links repeat the same two steps.
                OptimizerUDOLink.RemoveStaleLinks();
                JalteTix.Logic.FunctionButton.FunctionButtonUDOLink.SynchronizeLinks();
                JalteTix.Logic.FunctionButton.FunctionButtonUDOLink.RemoveStaleLinks();

                //register flags
                BPCountryFlags.RegisterFlags();

                // GridHandler is initialized here and terminated in Terminate.
                GridHandler.Instance.Initialize();

                // Only a super user starts the scheduler timer; for other users Run continues
                // without it.
                if (ModuleUtils.IsCurrentUserSuperUser())
                    Scheduler.Instance.StartTimer();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }

            //code editor
            try
            {
                var csHelper = CodeManager.GetCSManager().HelperObject;
            }
            catch (CodeCompilerException ex)
            {
                JalteTix.View.CodeEditor.ShowCodeEditor(JalteTix.View.CodeEditor.Language.CS, ex);
            }
            try
            {
                var vbHelper = CodeManager.GetVBManager().HelperObject;
            }
            catch (CodeCompilerException ex)
            {
                JalteTix.View.CodeEditor.ShowCodeEditor(JalteTix.View.CodeEditor.Language.VBNET, ex);
            }

            // The start-up event is raised only after rules, links, grids and both code helpers
            // are set up, and the BrilaNix run step follows it.
            try
            {
                // raise start up event
                CustomizeEventHandler.GetCustomizeEventHandler().RaiseStartUpEvent();
                if (EnableUDTHandler)
                    BrilaNix.Setup.Instance.Run();
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
        }

        public void Terminate()
        {
            // Terminate checks EnableCustomize but not restart, so menu removal and grid
            // termination also run after a start that was skipped for a pending restart.
            if (!EnableCustomize)
                return;
            try
            {
                MenuView.RemoveMenu();
                GridHandler.Instance.Terminate();
                if (EnableUDTHandler)
                    BrilaNix.Setup.Instance.Terminate();
            }
            catch(System.Runtime.InteropServices.COMException ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
                throw;
            }
        }

        #endregion IModule Members

        #region ILicence Members

        /// <summary>
        /// Sets the licence of the module.
        /// </summary>
        /// <value>The licence.</value>
        public Licence Licence
        {
            set { }
        }

        /// <summary>
        /// Gets the module information.
        /// </summary>
        /// <value>The module object.</value>
        public IModule ModuleObject
        {
            get { return this; }
        }

        #endregion
    }
}
