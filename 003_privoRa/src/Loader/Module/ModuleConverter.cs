/*
 * Adapts an older plugin object to IModule by forwarding each lifecycle and change call to it. The
 * plugin name serves as both the module GUID and the module name, and no menu entries are added.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.PluginLoader;

namespace privoRa.Loader.Module
{
    public class ModuleConverter: IModule
    {
        /// <summary>
        /// Wrapped plugin, set once in the constructor.
        /// </summary>
        protected IPlugin oldModule;
        public ModuleConverter(IPlugin oldModule)
        {
            this.oldModule = oldModule;
        }

        public string ModuleGuid
        {
            get { return oldModule.PluginName(); }
        }

        public string ModuleVersion
        {
            get { return oldModule.Version(); }
        }

        public string ModuleName
        {
            get { return oldModule.PluginName(); }
        }

        public string ModuleInfoLink
        {
            get { return ""; }
        }

        public void CreateMenu(SwissAddonFramework.UI.Components.MenuItem mItemModules)
        {
            
        }

        public void CompanyChanged()
        {
            // Company changes are passed on as the plugin's ApplicaitonChanged call.
            oldModule.ApplicaitonChanged();
        }

        public void LanguageChanged()
        {
            oldModule.LanguageChanged();
        }

        public bool PreInstall()
        {
            // A zero result from the plugin becomes false, and any other value becomes true.
            return oldModule.PreInstall() == 0 ? false : true;
        }

        public void Install()
        {
            oldModule.Install();
        }

        public void Run()
        {
            oldModule.Run();
        }

        public void Terminate()
        {
            oldModule.Terminate();
        }
    }
}
