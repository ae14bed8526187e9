/*
 * Decides whether a module is switched on for the current user. IsActive first calls
 * UpdateModuleList and UpdateUserList so the rows it reads exist, then combines the module's
 * global status with the user's own status. New module rows start Inactive, while new user rows
 * start Default, which defers to the module row.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.DI;
using privoRa.Loader.Data;
using SwissAddonFramework;

namespace privoRa.Loader.Module
{
    public class ModuleConfiguration
    {

        public bool IsActive(IModule module)
        {
            return IsActive(module, false);
        }

        /// <summary>
        /// The user row decides unless it is Default, in which case the module row decides, and
        /// both are compared case-insensitively. Module Active with user Default gives true, module
        /// Inactive with user Default gives false, and user Active gives true whatever the module
        /// status.
        /// </summary>
        public bool IsActive(IModule module, bool convertOldTables)
        {
            // Is the database table populated? If not add new module
            UpdateModuleList(module);
            UpdateUserList(module);
			
            //Is the module on?
            ModuleDTO moduleDto = new ModuleDTO();
            moduleDto.ModuleGuid = module.ModuleGuid;
            // Search matches on the named field set above.
            List<IDTO> lst = moduleDto.DAO.Search("ModuleGuid");
            if(lst.Count == 0)
            {
                throw new Exception("Could not add module "+module.ModuleName+" to the global configuration table");
            }
            bool modOn = ((ModuleDTO)lst[0]).IsActive.ToUpperInvariant() == "ACTIVE";
			
            // is the user on and/or inheritance is set?
            var moduleuserDto = new ModuleUserDTO { 
                ModuleGuid = module.ModuleGuid, UserId=B1Connector.GetB1Connector().UserId.ToString()
            };
            // Matches on the module and the connector's current user id.
            lst = moduleuserDto.DAO.Search("ModuleGuid","UserId");
            if (lst.Count == 0)
            {
                throw new Exception("Could not add module " + module.ModuleName + " to the user configuration table");
            }
            bool useron = ((ModuleUserDTO)lst[0]).IsActive.ToUpperInvariant() == "ACTIVE";
            bool useronDefault = ((ModuleUserDTO)lst[0]).IsActive.ToUpperInvariant() == "DEFAULT";
            
            if(modOn && useronDefault)return true;
            else return useron;
        }


        /// <summary>
        /// Inserts the module row once, or else refreshes its link, name and version, saving only
        /// when one of them differs; the status column is left alone here.
        /// </summary>
        public void UpdateModuleList(IModule module)
        {
		    // have to add the module details if the tables are empty
			ModuleDTO moduleDto = new ModuleDTO();
            
            moduleDto.ModuleGuid = module.ModuleGuid;
            List<IDTO> lst = moduleDto.DAO.Search("ModuleGuid");
            
            // if not add data
            if(lst.Count == 0)
            {
                // Users left at Default stay off until this is set to Active.
                moduleDto.IsActive = "Inactive";
                moduleDto.ModuleGuid = module.ModuleGuid;
                moduleDto.ProductLink = module.ModuleInfoLink;
                moduleDto.ProductName = module.ModuleName;
                moduleDto.ProductVersion = module.ModuleVersion;
                moduleDto.Save();
            }else
            {
                moduleDto = (ModuleDTO)lst[0];
                if (moduleDto.ProductLink != module.ModuleInfoLink || 
                    moduleDto.ProductName != module.ModuleName ||
                    moduleDto.ProductVersion != module.ModuleVersion)
                {
                    moduleDto.ProductLink = module.ModuleInfoLink;
                    moduleDto.ProductName = module.ModuleName;
                    moduleDto.ProductVersion = module.ModuleVersion;
                    moduleDto.Save();
                }
            }
        }


        public void UpdateUserList(IModule module)
        {
            ModuleUserDTO moduleUserDto = new ModuleUserDTO();
            // Doubling single quotes keeps the value from breaking the SQL string literal.
            string moduleGuid = module.ModuleGuid == null ? null : module.ModuleGuid.Replace("'", "''");
            // Rows flagged deleted are left out, so a user whose only row is deleted gets a new
            // Default row.
            List<IDTO> lst = moduleUserDto.DAO.GetByWhereClause("WHERE \"U_ModuleGuid\" = '" + moduleGuid + "' AND \"U_DeletedF\" <> 'Y'");

            using (System.Data.Common.DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader("SELECT USERID FROM OUSR"))
            {
                while (reader.Read())
                {
                    // Ids are read as 16-bit integers and compared as strings, so 5 matches UserId
                    // "5".
                    string userId = reader.GetInt16(0).ToString();
                    if (lst.Find(delegate(IDTO dto) { return ((ModuleUserDTO)dto).UserId == userId; }) == null)
                    {
                        var newModUser = new ModuleUserDTO
                        {
                            IsActive = "Default",
                            ModuleGuid = module.ModuleGuid,
                            UserId = userId
                        };
                        
                        newModUser.Save();
                    }
                }
            }
            
        }
    }
}
