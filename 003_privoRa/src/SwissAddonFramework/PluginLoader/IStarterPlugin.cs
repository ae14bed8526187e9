using System;
using SwissAddonFramework.PluginLoader;
using privoRa.Licencing;


namespace SwissAddonFramework.PluginLoader
{
    // Every addon that wants to run in the zenterel framework needs to implement this
    // interface in addition to the standard addon interface.
    public interface IStarterPlugin  
    {
        // Version of the plugin
        String Version();
        // Unique plugin name
        String PluginName();
        // Do this before you exit
        void Terminate();
        // Install module, returns when no error
        int PreInstall();
        // Start module install procedure
        void Install();
        // Starts the Addon
        void Run();
        // Application Changed
        void ApplicaitonChanged();
        // Language changed
        void LanguageChanged();
    }
}
