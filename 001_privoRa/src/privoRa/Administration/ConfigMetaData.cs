using System.Collections.Generic;
using SwissAddonFramework.UI.Components;

namespace privoRa.Administration
{
    /// <summary>
    /// The wizard's choice of modules, handed from step to step. It knows the suite's modules by the
    /// name the wizard grids show ("module" column), by their module GUID and by the product name
    /// stored in COR_COR_MODULES.
    /// </summary>
    internal class ConfigMetaData
    {
        internal class Module
        {
            public bool Active { get; set; }
            public string ModuleGUID { get; set; }
            public string DbModuleName { get; set; }
            public string UIModuleName { get; set; }
        }

        private readonly List<Module> modules = new List<Module>();

        public ConfigMetaData()
        {
            modules.Add(new Module { UIModuleName = "enterprise search", ModuleGUID = "GarsaTia", DbModuleName = "zenterel enterprise search" });
            modules.Add(new Module { UIModuleName = "designer", ModuleGUID = "Swiss Layout Designer", DbModuleName = "zenterel designer" });
            modules.Add(new Module { UIModuleName = "accounting", ModuleGUID = "IXBEREL", DbModuleName = "zenterel accounting" });
            modules.Add(new Module { UIModuleName = "customize", ModuleGUID = "COR_CUSTOMIZE", DbModuleName = "zenterel customize" });
        }

        /// <summary>
        /// Takes the ticks of a wizard grid (columns "is active" and "module"): a module is active when
        /// at least one of its rows is ticked.
        /// </summary>
        public void SetModuleConfiguration(Grid grid)
        {
            foreach (Module m in modules)
            {
                m.Active = false;
            }
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                if (grid.GetValue("is active", i) != "Y")
                {
                    continue;
                }
                string name = grid.GetValue("module", i);
                Module module = modules.Find(m => m.UIModuleName == name);
                if (module != null)
                {
                    module.Active = true;
                }
            }
        }

        public List<Module> GetModuleList()
        {
            return modules;
        }
    }
}
