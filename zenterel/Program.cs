using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using privoRa.Loader.Module;
using SAPbouiCOM;
using SwissAddonFramework;
using Application = System.Windows.Forms.Application;

namespace zenterel
{
    /// <summary>
    /// The program the client starts: zenterel.exe "&lt;connection string&gt;". It hands the connection to
    /// the framework, starts the downloader (-> Installer -> Loader) and keeps the add-on alive on a
    /// message loop. "zenterel.exe --try ClassName[,ClassName...] [connection]" starts the modules as the Loader does
    /// once a module has passed its checks.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            bool tryModule = args.Length >= 2 && args[0] == "--try";
            int connectionArg = tryModule ? 2 : 0;
            if (args.Length > connectionArg)
            {
                B1Connector.ConnectionString = args[connectionArg];
            }
            StandIn.Start();

            if (tryModule)
            {
                TryModule(args[1]);
            }
            else
            {
                new SwissAddonFramework.Downloader.Downloader();
            }
            Application.Run();
            // The message loop ends only through Application.Exit, which the downloader calls when
            // the start failed; a normal end leaves through Environment.Exit.
            return 1;
        }

        /// <summary>
        /// Creates the module class and runs, after the Loader's tables, PreInstall, Install, the Loader's configuration menu,
        /// CreateMenu(null) and Run, the phases the Loader runs for a module that is switched on and
        /// licensed. No licence check is made or passed here: the module runs only as far as its own
        /// code allows.
        /// </summary>
        private static void TryModule(string className)
        {
            StandIn.Print("TRY: " + className + ": started as the Loader starts a module after its activation and licence checks (this try makes no licence check and grants no licence)");
            B1Connector.GetB1Connector();
            // Several classes (comma-separated) start in that order, each phase for all of them, as the Loader does.
            System.Collections.Generic.List<IModule> modules = new System.Collections.Generic.List<IModule>();
            foreach (string name in className.Split(','))
            {
                Type type = FindModuleType(name);
                if (type == null)
                {
                    StandIn.Print("TRY: no module class " + name + " in " + Global.BaseDirectory);
                    Environment.Exit(1);
                }
                IModule module = (IModule)Activator.CreateInstance(type);
                Global.LoadedModules.Add(module.ModuleGuid, new Global.ModuleInfo { ModuleGuid = module.ModuleGuid, ModuleName = module.ModuleName, ModuleVersion = module.ModuleVersion });
                modules.Add(module);
            }
            // As in the Loader, a phase that fails is reported and the next phase still runs.
            Phase("the Loader's tables", CreateLoaderTables);
            foreach (IModule module in modules)
                Phase("PreInstall", delegate { StandIn.Print("TRY: PreInstall " + module.ModuleName + " -> " + module.PreInstall()); });
            foreach (IModule module in modules)
                Phase("Install", module.Install);
            Phase("configuration menu", new TryLoader().AddConfigurationMenu);
            foreach (IModule module in modules)
                Phase("CreateMenu", delegate { module.CreateMenu(null); });
            foreach (IModule module in modules)
                Phase("Run", module.Run);
            StandIn.Print("TRY: waiting for input (help lists the commands)");
        }

        /// <summary>The Loader's own tables and setting defaults, which it creates before it starts the modules.</summary>
        private static void CreateLoaderTables()
        {
            new privoRa.Loader.Data.ModuleDTO().DAO.CreateTable();
            new privoRa.Loader.Data.ModuleUserDTO().DAO.CreateTable();
            new privoRa.Loader.Data.LicenceDTO().DAO.CreateTable();
            new privoRa.Loader.Data.SettingsDTO().DAO.CreateTable();
            privoRa.Loader.Data.SettingsDTO.SetDefaultValues();
            object fs = Assembly.GetAssembly(typeof(B1Connector)).CreateInstance("SwissAddonFramework.UI.Components.Windows.Data.FormSettings");
            ((SwissAddonFramework.DI.UserTables.DTOUserTable)fs).DAO.CreateTable();
        }

        private static void Phase(string name, Action phase)
        {
            try
            {
                phase();
                StandIn.Print("TRY: " + name + " done");
            }
            catch (Exception ex)
            {
                StandIn.Print("TRY: " + name + " failed: " + ex.Message);
                Console.Error.WriteLine(ex);
            }
        }

        /// <summary>The Loader's configuration menu, which it adds before the modules' menus.</summary>
        private class TryLoader : privoRa.Loader.Loader
        {
            public void AddConfigurationMenu()
            {
                CreateConfigurationMenu();
            }
        }

        private static Type FindModuleType(string className)
        {
            foreach (string file in Directory.GetFiles(Global.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    Type t = assembly.GetType(className, false);
                    if (t != null && typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        return t;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }
}
