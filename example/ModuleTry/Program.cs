using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using privoRa.Loader.Module;
using SAPbouiCOM;
using SwissAddonFramework;
using Application = System.Windows.Forms.Application;

namespace ModuleTry
{
    /// <summary>
    /// The module try, an example beside the product (not part of zenterel.exe, which the client starts):
    /// ModuleTry.exe ClassName[,ClassName...] [connection]. It begins BEHIND the Loader's activation and licence
    /// checks and grants nothing: it makes no licence check, passes none and stores no licence. For each module
    /// class given it runs the Loader's activation step (ModuleConfiguration.IsActive, which registers the module)
    /// and prints its answer, then goes on as if the module had passed both checks: the Loader's phases
    /// PreInstall, Install, its configuration menu, CreateMenu(null) and Run. A licensed module runs only as far
    /// as its own code allows.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ModuleTry.exe ClassName[,ClassName...] [connection]");
                return 2;
            }
            if (args.Length > 1)
            {
                B1Connector.ConnectionString = args[1];
            }
            StandIn.Start();
            TryModules(args[0]);
            Application.Run();
            return 1;
        }

        private static void TryModules(string classNames)
        {
            StandIn.Print("TRY: " + classNames + ": started behind the Loader's activation and licence checks (this try makes no licence check and grants no licence)");
            B1Connector.GetB1Connector();
            // As in the Loader, a phase that fails is reported and the next phase still runs.
            Phase("the Loader's tables", new TryLoader().CreateInternalTables);
            // Several classes (comma-separated) start in that order, each phase for all of them, as the Loader does.
            List<IModule> modules = new List<IModule>();
            foreach (string name in classNames.Split(','))
            {
                Type type = FindModuleType(name);
                if (type == null)
                {
                    StandIn.Print("TRY: no module class " + name + " in " + Global.BaseDirectory);
                    Environment.Exit(1);
                }
                IModule module = (IModule)Activator.CreateInstance(type);
                // The Loader's activation step; it makes none for its administration module (PririNix).
                if (module.ModuleGuid != "PririNix")
                    Phase("activation", delegate { StandIn.Print("TRY: activation " + module.ModuleGuid + " -> IsActive " + new ModuleConfiguration().IsActive(module) + " (the try goes on behind the checks)"); });
                Global.LoadedModules.Add(module.ModuleGuid, new Global.ModuleInfo { ModuleGuid = module.ModuleGuid, ModuleName = module.ModuleName, ModuleVersion = module.ModuleVersion });
                modules.Add(module);
            }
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

        /// <summary>The Loader's own tables and setting defaults, which it creates before it starts the modules, and its
        /// configuration menu, which it adds before the modules' menus.</summary>
        private class TryLoader : privoRa.Loader.Loader
        {
            public new void CreateInternalTables()
            {
                base.CreateInternalTables();
            }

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
