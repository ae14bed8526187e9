/*
 * Runs a version-gated install of the add-on's user tables and default field settings. When the
 * stored version differs from the current one, InstallAll creates every missing table in
 * installList and then checks that all of them exist. If any table is still missing, it reports
 * that a restart is needed and leaves the stored version unchanged. Otherwise it saves the new
 * version. Content setup runs only when no restart is pending.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using static SwissAddonFramework.Messaging.StatusBar;
using SwissAddonFramework;
using SAPbouiCOM;
using System.Collections.Generic;
using GarsaTia.Data;
using SwissAddonFramework.Language;
using SwissAddonFramework.DI;

namespace GarsaTia
{
    class Install
    {
        /// <summary>
        /// Filled only by InstallTables. CheckTableConsistency iterates over it, so it must be
        /// called after InstallTables.
        /// </summary>
        static List<IDTO> installList;

        /// <summary>
        /// Installs tables only when the stored version differs. Content is installed only when no
        /// restart is needed. The returned flag becomes GarsaTia_Main.restart.
        /// </summary>
        public static bool InstallAll()
        {
            // Metadata auto-refresh is switched off while tables are created and switched back on
            // afterwards, whether or not any table was created.
            B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;
            bool restart = false;
          
            // If the stored version already matches, the table steps are skipped and restart stays
            // false.
            if (!NewestVersion())
            {
                InstallTables();

                // A table that is still missing after creation needs a restart. The version is
                // then not saved, so the next start runs the table steps again.
                if (!CheckTableConsistency())
                    restart = true;  // neue UDT erstellt => SAP will ein Restart.
                else
                {
                    // The same literal is used in NewestVersion and in
                    // GarsaTia_Main.ModuleVersion. All three must change together, or the install
                    // repeats on every start.
                    EnterpriseSearchConfigDTO.GetConfigDTO().Version = "4.60.20981";
                    EnterpriseSearchConfigDTO.GetConfigDTO().Save();                
                }
            }

            B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;

            if (!restart)
                InstallContent();

            return restart;
        }

        private static bool CheckTableConsistency()
        {
            // Stops at the first missing table. A single miss makes the whole check false.
            bool ret = true;
            foreach (IDTO dto in installList)
            {
                if (!dto.DAO.TableExists())
                {
                    Debug.WriteMessage("Table " + dto.GetType().Name + " for zenterel enterprise search is not consistent. Please restart the Add-On", Debug.DebugLevel.INFO);
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        private static void InstallTables()
        {
            // Die Liste muss fest sein, ansonsten werden alte Tabellen unter Umständen nicht
            // gelöscht oder upgedatet
            installList = new List<IDTO>();
            installList.Add(new EnterpriseSearchConfigDTO());
                        
            installList.Add(new UserSettingsDTO());
            installList.Add(new UserCategorySettingsDTO());
            installList.Add(new UserFieldSettingsDTO());

            // The step is set before each table, so progress runs from 0 to Count − 1.
            int step = 0;
            StatusProgressInfo status = new StatusProgressInfo(LanguageManager.T("GarsaTia", "zenterel enterprise search: Installing") + " ", StatusRotatorInfo.StatusTypes.MEDIUM, installList.Count);
            status.Start();
            foreach (IDTO dto in installList)
            {
                status.SetStep(step++);
                // Tables that already exist are left untouched; only missing ones are created.
                if (!dto.DAO.TableExists())
                {
                    status.Message = LanguageManager.T("GarsaTia", "zenterel enterprise search: Installing") + " " + dto.GetType().Name;
                    
                    Debug.WriteMessage("Installing table " + dto.GetType().Name + " for zenterel enterprise search", Debug.DebugLevel.VERBOSE);
                    
                    dto.DAO.CreateTable();
                }
            }
            status.Stop();
            SwissAddonFramework.Messaging.StatusBar.WriteSucess(LanguageManager.T("GarsaTia", "zenterel enterprise search sucessfully installed"));
        }

        public static void InstallContent()
        {
            // installiere/aligniere die Felder
            if (!UserFieldSettingsDTO.IsAligned())
            {
                UserFieldSettingsDTO.CheckConsistenceAndFill();
            }

            // Beim ersten Mal Standardeinstellungen ("Alle") installieren
            if (UserFieldSettingsDTO.CountActiveFields() == 0)
            {
                UserFieldSettingsDTO.SetDefaultFields("ALL");
            }
        }

        private static bool NewestVersion()
        {
            try
            {
                // Any exception, such as a version that cannot be read, counts as not current,
                // which triggers the table install.
                return EnterpriseSearchConfigDTO.GetVersionNumber() == "4.60.20981" ? true : false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
