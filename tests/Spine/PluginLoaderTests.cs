using System;
using System.IO;
using privoRa.Loader.Data;
using SwissAddonFramework.PluginLoader;
using Xunit;

namespace SpineTests
{
    /// <summary>Plugin loading: new PLoader().Run() on the folder of the plugin classes.</summary>
    [Collection("company")]
    public class PluginLoaderTests
    {
        [Fact]
        public void RunStartsAlwaysRunPluginsInOrderAndRefusesUnlicensedOnes()
        {
            // The loader builds BaseDirectory + "\\PluginLoader.dll"; Mono finds it only with MONO_IOMAP.
            Assert.Equal("all", Environment.GetEnvironmentVariable("MONO_IOMAP"));
            new ModuleDTO().DAO.CreateTable();
            new ModuleDTO { ModuleGuid = "SpineLicensedPlugin", IsActive = "Active" }.Save();
            SpinePlugin.Calls.Clear();
            string current = Environment.CurrentDirectory;
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(SpinePlugin).Assembly.Location);
            Console.SetOut(shown);
            PLoader loader;
            try
            {
                loader = new PLoader();
                loader.Run();
            }
            finally
            {
                Environment.CurrentDirectory = current;
                Console.SetOut(console);
            }

            Assert.Equal(new string[] { "SpineAlwaysRunPlugin.PreInstall", "SpineAlwaysRunPlugin.Install", "SpineAlwaysRunPlugin.Run" }, SpinePlugin.Calls.ToArray());
            Assert.Single(loader.GetStartedPlugins());
            // A new plugin is stored inactive; the active one that needs a licence is refused.
            Assert.Equal("Inactive", ((ModuleDTO)new ModuleDTO { ModuleGuid = "SpinePlugin" }.DAO.Search("ModuleGuid")[0]).IsActive);
            Assert.Contains("STATUS WARNING: You do not have a valid licence for SpineLicensedPlugin", shown.ToString());
        }
    }
}
