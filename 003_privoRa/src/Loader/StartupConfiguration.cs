using System;
using System.Collections.Generic;
using System.Configuration;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader
{
    /// <summary>
    /// How the loader starts: a full load scans the add-on folder; a fast load (appSettings
    /// "FastLoad") takes the module list saved by an earlier scan (appSettings "ExtractSip" saves it).
    /// </summary>
    public class StartupConfiguration
    {
        public class ModuleInfo
        {
            public string moduleName;
            public List<string> dependencyList;
        }

        /// <summary>The saved module list (table COR_COR_STARTUP).</summary>
        [Tablename("COR_COR_STARTUP")]
        [Description("zenterel startup")]
        public class AssemblyDTO : DTOUserTable
        {
            protected string moduleName;
            protected string dependencies;
            protected string fileGuid;

            [ToPersist]
            [FieldType(FieldTypes.db_Alpha)]
            [Size(254)]
            public string ModuleName { get { return moduleName; } set { moduleName = value; } }

            [ToPersist]
            [FieldType(FieldTypes.db_Memo)]
            public string Dependencies { get { return dependencies; } set { dependencies = value; } }

            [ToPersist]
            [FieldType(FieldTypes.db_Alpha)]
            [Size(36)]
            public string FileGuid { get { return fileGuid; } set { fileGuid = value; } }
        }

        private static StartupConfiguration startupConfig;

        public static StartupConfiguration StartupConfig
        {
            get
            {
                if (startupConfig == null)
                {
                    startupConfig = new StartupConfiguration();
                }
                return startupConfig;
            }
        }

        public bool IsFastLoad { get; private set; }
        public bool ExtractSip { get; private set; }

        public void InitConfiguration()
        {
            IsFastLoad = ConfigurationManager.AppSettings["FastLoad"] == "true";
            ExtractSip = ConfigurationManager.AppSettings["ExtractSip"] == "true";
            if (IsFastLoad || ExtractSip)
            {
                new AssemblyDTO().DAO.CreateTable();
            }
        }

        public IEnumerable<ModuleInfo> AssemblyList
        {
            get
            {
                List<ModuleInfo> list = new List<ModuleInfo>();
                foreach (AssemblyDTO dto in new AssemblyDTO().DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y' ORDER BY [Code]"))
                {
                    ModuleInfo mi = new ModuleInfo();
                    mi.moduleName = dto.ModuleName;
                    mi.dependencyList = new List<string>(string.IsNullOrEmpty(dto.Dependencies) ? new string[0] : dto.Dependencies.Split(';'));
                    list.Add(mi);
                }
                return list;
            }
        }

        /// <summary>Replaces the saved module list.</summary>
        public void SaveAssemblyListToDb(List<ModuleInfo> list)
        {
            foreach (AssemblyDTO old in new AssemblyDTO().DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y'"))
            {
                old.Deleted = true;
                old.Save();
            }
            foreach (ModuleInfo mi in list)
            {
                AssemblyDTO dto = new AssemblyDTO();
                dto.ModuleName = mi.moduleName;
                dto.Dependencies = string.Join(";", mi.dependencyList.ToArray());
                dto.Save();
            }
        }

        /// <summary>Marks the saved list with a new id for this set of files.</summary>
        public void SetFileGUID()
        {
            string guid = Guid.NewGuid().ToString();
            foreach (AssemblyDTO dto in new AssemblyDTO().DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y'"))
            {
                dto.FileGuid = guid;
                dto.Save();
            }
        }
    }
}
