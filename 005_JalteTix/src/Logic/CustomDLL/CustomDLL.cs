using System;
using System.IO;
using System.Reflection;
using SwissAddonFramework.Messaging;
using SwissAddonFramework;

namespace JalteTix.Logic.CustomDLL {
    /// <summary>
    /// Loads every .dll found at the top level of DLLPATH and records the types that implement the
    /// Loader's IModule.
    /// </summary>
    class CustomDLL {
        public static string DLLPATH = SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\DLL\\";

        /// <summary>
        /// The resolve handler stays attached so plug-in dependencies can still be found later, and
        /// each call adds another one. The load handler is removed in finally, so only assemblies
        /// loaded during this import get scanned.
        /// </summary>
        internal static void ImportShadowed() {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(AssemblyLoad);

            try {
                StatusBar.WriteWarning("Checking for custom dlls...");

                if (!Directory.Exists(DLLPATH)) {
                    Debug.WriteMessage("Folder " + DLLPATH + "does not exists", Debug.DebugLevel.INFO);
                    return;
                }

                DirectoryInfo source = new DirectoryInfo(DLLPATH);
                // The catch sits outside the loop, so one failing file skips all the files after
                // it.
                foreach (FileInfo file in source.GetFiles("*.dll", SearchOption.TopDirectoryOnly)) {
                    StatusBar.WriteSucess("Loading custom dll " + file.Name.Substring(0, file.Name.Length - file.Extension.Length));
                    string moduleName = file.Name.Substring(0, file.Name.Length - file.Extension.Length);
                    AssemblyName theAssemblyName = AssemblyName.GetAssemblyName(file.FullName);
                    Assembly theAssembly = Assembly.Load(theAssemblyName);
                }
            } catch (Exception ex) {
                ModuleUtils.Log(ex);
            } finally {
                AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(AssemblyLoad);
            }
        }
        private static Type iModuleType = null;
        /// <summary>
        /// Stays null while the assembly with this exact full name is not in the domain, and the
        /// search repeats on each access until it is found.
        /// </summary>
        private static Type IModuleType {
            get {
                if (iModuleType == null) {
                    Assembly[] allDomainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (Assembly item in allDomainAssemblies) {

                        if (item.FullName == "Loader, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") {
                            iModuleType = item.ManifestModule.GetType("privoRa.Loader.Module.IModule", false, false);
                            break;
                        }
                    }
                }
                return iModuleType;
            }
        }
        /// <summary>
        /// Uses the simple name before the first comma, e.g. "Foo, Version=..." becomes Foo.dll in
        /// DLLPATH. Returns null when that file is absent.
        /// </summary>
        static Assembly AssemblyResolve(object sender, ResolveEventArgs args) {

            Assembly theAssembly = null;

            try {
                string dllName = args.Name.Split(',')[0] + ".dll";
                string dllFile = Path.Combine(DLLPATH, dllName);
                if (File.Exists(dllFile)) {
                    theAssembly = Assembly.LoadFrom(dllFile);
                }
            } catch (Exception ex) {
                ModuleUtils.Log(ex);
            }

            return theAssembly;
        }

        /// <summary>
        /// Each IModule type is created through its parameterless constructor so its properties can
        /// be read. The first module registered under a GUID wins. An exception skips the remaining
        /// types of that assembly.
        /// </summary>
        static void AssemblyLoad(Object sender, AssemblyLoadEventArgs args) {
            try {
                Assembly assembly = args.LoadedAssembly;

                foreach (Type t in assembly.GetTypes()) {
                    if (IModuleType.IsAssignableFrom(t)) {
                        Object module = Activator.CreateInstance(t);
                        string moduleGuid = (string)t.GetProperty("ModuleGuid").GetValue(module, null);
                        string moduleName = (string)t.GetProperty("ModuleName").GetValue(module, null);
                        string moduleVersion = (string)t.GetProperty("ModuleVersion").GetValue(module, null);
                        SwissAddonFramework.Global.ModuleInfo info = new SwissAddonFramework.Global.ModuleInfo();
                        info.ModuleGuid = moduleGuid;
                        info.ModuleName = moduleName;
                        info.ModuleVersion = moduleVersion;
                        if (!SwissAddonFramework.Global.LoadedModules.ContainsKey(moduleGuid)) {
                            SwissAddonFramework.Global.LoadedModules.Add(moduleGuid, info);
                        }
                    }
                }

            } catch (Exception ex) {
                ModuleUtils.Log(ex);
            }
        }
    }
}
