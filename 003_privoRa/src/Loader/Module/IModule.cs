/*
 * Contract every loaded module implements: identity strings for the configuration records, menu
 * setup, change notifications, and an install, run and terminate lifecycle.
 */
using SwissAddonFramework.UI.Components;
using SwissAddonFramework;

namespace privoRa.Loader.Module
{
    public interface IModule
    {
        string ModuleGuid { get; }
        string ModuleVersion { get; }
        string ModuleName { get; }
        string ModuleInfoLink { get; }
        void CreateMenu(MenuItem menuItemConfiguration);
        void CompanyChanged();
        void LanguageChanged();
        bool PreInstall();
        void Install();
        void Run();
        void Terminate();
    }
}
