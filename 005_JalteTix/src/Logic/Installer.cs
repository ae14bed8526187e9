/*
 * Sets up the add-on's tables, schemas and user-defined objects, then its default content. The
 * constructor fills three lists. PreInstall walks them in order (DTO tables, schemas, UDOs),
 * backfills a column and grants user permissions. It records the version string only if every DTO
 * table now exists, and returns true otherwise. PreInstall does nothing when the stored version
 * already equals that string. Install is a separate step: it registers context help and seeds
 * rules only when the content tables are all empty.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.ContextHelp;
using JalteTix.Data;
using JalteTix.Data.Schema;
using JalteTix.Data.UDO;
using JalteTix.Rules;

namespace JalteTix.Logic
{
    class Installer
    {
        #region "Members"

        /// <summary>
        /// Created in PreInstall before the Install* methods run. They call Increment on it, so
        /// they only work from within PreInstall.
        /// </summary>
        StatusBar.StatusProgressInfo progressInfo;

        /// <summary>
        /// A list of all DTOs that should be installed during the addon installation
        /// </summary>
        List<IDTO> dtoList = new List<IDTO>();

        /// <summary>
        /// A list of all Schemas that should be installed during the addon installation
        /// </summary>
        List<ISchema> schemaList = new List<ISchema>();

        /// <summary>
        /// List of all UDO installed by the EvviLix component
        /// </summary>
        List<IUDO> udoList = new List<IUDO>();

        #endregion

        #region "Constructors"

        /// <summary>
        /// Default constructor
        /// </summary>
        public Installer()
        {
            // The order here sets the order in which tables are created and later checked by
            // CheckTableConsistency.
            dtoList.Add(new CustomizeConfigDTO());
            dtoList.Add(new Data.FunctionButtonDTO());
            dtoList.Add(new Data.GlobalScriptDTO());
            dtoList.Add(new NewItemsDTO());
            dtoList.Add(new Data.NewMenuDTO());
            dtoList.Add(new Data.PlacementDTO());            
            dtoList.Add(new Data.UtilityDTO());
            dtoList.Add(new UserSettingsDTO());

            // Schemas and UDOs come from factories. Together with dtoList, their counts set the
            // progress bar's maximum.
            schemaList.AddRange(SchemaFactory.CreateAll());

            udoList.AddRange(UDOFactory.CreateAll());
        }

        #endregion

        #region "Public members"

        public bool PreInstall()
        {
            // Becomes true only when a DTO table is still missing after installation. False also
            // covers the early return for an up-to-date version.
            bool renameOldCustomFields = false;

            // Already at this version: skip everything, including permissions and the success
            // message.
            if (NewestVersion()) return renameOldCustomFields;

            try
            {
                // The step total is the sum of the three list sizes, for example 8 DTOs + 5
                // schemas + 3 UDOs = 16. This matches one Increment per item in the three Install*
                // loops.
                progressInfo = new StatusBar.StatusProgressInfo(LanguageManager.T("EVVILIX", "zenterel customize: Installing"), StatusBar.StatusRotatorInfo.StatusTypes.ProgressBar, (dtoList.Count + schemaList.Count + udoList.Count));
                progressInfo.Start();

                // Metadata auto-refresh is switched off while tables are created and switched back
                // on in finally, even if a step throws.
                B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;

                InstallDTOs();
                InstallSchemas();
                InstallUDOs();
                // Runs after InstallDTOs and InstallSchemas because it updates
                // [@LANVAVEL_FIELD].[U_InnerEvent], which has to exist by then.
                SetDefaultDTOValues();
                
                // Stopping here ends the bar before permissions are set. The finally block calls
                // Stop again on the same object.
                progressInfo.Stop();

                // Indicate new default users
                UserPermission.SetUserPermission();
                UserPermission.SetAdditionalUserPermission();

                // The version is saved only when every DTO table exists. If one is missing,
                // NewestVersion stays false and the next start installs again.
                if (CheckTableConsistency())
                {
                    CustomizeConfigDTO.GetConfigDTO().Version = "4.60.21323";
                    CustomizeConfigDTO.GetConfigDTO().Save();
                }
               else
                {
                    renameOldCustomFields = true;
                }

                StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "zenterel customize sucessfully installed"));
            }
            catch
            {
                // Rethrows unchanged, so callers see the original exception after finally has
                // restored auto-refresh.
                throw;
            }
            finally
            {
                B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;

                if (progressInfo != null)
                {
                    progressInfo.Stop();
                }
            }

            return renameOldCustomFields;
        }

        public void Install()
        {
            AddContextHelp();
            InstallContent();
        }

        /// <summary>
        /// Checks if the current version is already installed on the server. The addon shouldn't be installed again in this case.
        /// The version number installed on the server is defined in [CUSTOM_CFG].[Version], which contains a string like '4.60.19915'
        /// </summary>
        static bool NewestVersion()
        {
            // Exact string comparison with the same literal PreInstall saves. Any other stored
            // value, including an older one, counts as not installed.
            return (CustomizeConfigDTO.GetVersionNumber() == "4.60.21323");
        }

        /// <summary>
        /// This method installs all DTOs
        /// </summary>
        void InstallDTOs()
        {
            foreach (IDTO dto in dtoList)
            {
                // Increments for every DTO, existing or not, so the bar reaches its maximum even
                // when nothing is created.
                progressInfo.Increment();

                if (!dto.DAO.TableExists())
                {
                    progressInfo.Message = string.Format("{0} {1}", LanguageManager.T("EVVILIX", "zenterel customize: Installing"), dto.GetType().Name);
                    Debug.WriteMessage(string.Format("Installing {0}", dto.GetType().Name), Debug.DebugLevel.INFO);
                    dto.DAO.CreateTable();
                }
            }
        }

        /// <summary>
        /// This method installs all Schemas
        /// </summary>
        void InstallSchemas()
        {
            foreach (ISchema schema in schemaList)
            {
                progressInfo.Increment();

                progressInfo.Message = string.Format("{0} {1}", LanguageManager.T("EVVILIX", "zenterel customize: Installing"), schema.GetType().Name);
                Debug.WriteMessage(string.Format("Installing {0}", schema.GetType().Name), Debug.DebugLevel.INFO);
                // Unlike DTOs and UDOs, schemas are created without an existence check on every
                // install run.
                schema.Create();
            }
        }

        void InstallUDOs()
        {
            foreach (IUDO udo in udoList)
            {
                progressInfo.Increment();

                if (!udo.Exists())
                {
                    progressInfo.Message = string.Format("{0} {1}", LanguageManager.T("EVVILIX", "zenterel customize: Installing"), udo.GetType().Name);
                    Debug.WriteMessage(string.Format("Installing {0}", udo.GetType().Name), Debug.DebugLevel.INFO);
                    udo.Create();
                }
            }
        }

        /// <summary>
        /// This method set default values of new features to active instances.
        /// </summary>
        void SetDefaultDTOValues()
        {
            string query;

            // Sets 'Y' only in rows whose U_InnerEvent is NULL or empty. Rows holding any other
            // value are left as they are.
            query = @"UPDATE [@LANVAVEL_FIELD] SET [U_InnerEvent] = 'Y' WHERE ISNULL([U_InnerEvent],'') = ''";
            QueryUtils.ExecuteNonQuery(QueryUtils.FormatQuery(query));
        }

        bool CheckTableConsistency()
        {
            bool result = true;

            foreach (IDTO dto in dtoList)
            {
                if (!dto.DAO.TableExists())
                {
                    Debug.WriteMessage("Table " + dto.GetType().Name + " for zenterel customize is not consistent. Please restart the Add-On", Debug.DebugLevel.ERROR);
                    result = false;
                    // Stops at the first missing table, since one failure is enough to return
                    // false.
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Add the Context Help
        /// </summary>
        static void AddContextHelp()
        {
            string mappingFile = SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\XML\\ContextHelp.xml";
            // Missing files are only logged. AddMappingsFromFile is still called with the same
            // paths.
            if(!File.Exists(mappingFile))
            {
                Debug.WriteMessage(string.Format("Context help mapping file not found: {0}", mappingFile), Debug.DebugLevel.ERROR);
            }

            string helpDir = SwissAddonFramework.Global.BaseDirectory + "\\EvviLix\\HELP";
            if(!Directory.Exists(helpDir))
            {
                Debug.WriteMessage(string.Format("Help directory not found: {0}", helpDir), Debug.DebugLevel.ERROR);
            }

            HelpManager.AddMappingsFromFile(mappingFile, helpDir);
        }

        /// <summary>
        /// This method installs later pictures and reports
        /// </summary>
        static void InstallContent()
        {
            const string BaseQuery = @"
                SELECT SUM(Counter) FROM
                (
                    SELECT COUNT(*) [Counter] FROM [@LANVAVEL_FIELD]
                    UNION ALL SELECT COUNT(*) FROM [@COR_CUSTOM_FUNCB]
                    UNION ALL SELECT COUNT(*) FROM [@COR_CUSTOM_NEWITEMS]
                    UNION ALL SELECT COUNT(*) FROM [@COR_CUSTOM_NEWMENU]
                    UNION ALL SELECT COUNT(*) FROM [@COR_CUSTOM_PLACE]
                ) T";

            // The $ characters are replaced by double quotes, so this variant quotes identifiers
            // that way instead of with the square brackets of BaseQuery.
            string DbSpecQuery = @"
                SELECT SUM($Counter$) FROM
                (
                    SELECT COUNT(*) $Counter$ FROM $@LANVAVEL_FIELD$
                    UNION ALL SELECT COUNT(*) FROM $@COR_CUSTOM_FUNCB$
                    UNION ALL SELECT COUNT(*) FROM $@COR_CUSTOM_NEWITEMS$
                    UNION ALL SELECT COUNT(*) FROM $@COR_CUSTOM_NEWMENU$
                    UNION ALL SELECT COUNT(*) FROM $@COR_CUSTOM_PLACE$
                ) T".Replace('$', '"');

            string query = QueryUtils.GetDbEngineSpecificQuery(BaseQuery, DbSpecQuery);

            // Sums the row counts of five content tables. For example, 0+0+0+0+0 = 0 seeds the
            // rules, while a single row in any table skips seeding entirely.
            int existingItems = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
            if (existingItems == 0)
            {
                string localisation = B1Connector.GetB1Connector().Application.Company.Localization;

                // Install all rules of the current localisation
                RuleManager ruleWorker = RuleManager.GetInstance();
                // Only rules matching the company's localization are saved, each through its own
                // DTO.
                List<Rule> installRules = ruleWorker.GetRules(Rule.MatchLocalisation(localisation));
                foreach (Rule rule in installRules)
                {
                    rule.DTO.Save();
                }
            }
        }

        #endregion
    }
}
