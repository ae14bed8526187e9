using System;
using System.Linq;
using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// Settings table read as a single row. GetConfigDTO uses the first row the query returns.
    /// </summary>
    [Tablename("COR_ACCT_CONF")]
    [Description("accounting configuration")]
    class DTOAccountingConfig : DTOUserTable
    {
       
        internal DTOAccountingConfig() { }

        internal DTOAccountingConfig(string code) { this.Code = code;}

        /// <summary>
        /// static dto to load settings
        /// </summary>
        private static DTOAccountingConfig dto = null;

        /// <summary>
        /// Get settings from table
        /// </summary>
        /// <returns></returns>
        internal static DTOAccountingConfig GetConfigDTO()
        {
                // Load from DB
                if (dto == null)
                {

                    // Loaded once and cached in a static field. Later calls return the same
                    // instance until Refresh clears it.
                    dto = new DTOAccountingConfig();

                    var query = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [Code] FROM [@COR_ACCT_CONF]");
                    using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                    {
                        if (dbReader.Read())
                        {
                            string code = dbReader["Code"].ToString();
                            dto.Code = code;             
                            dto.Load();
                        }
                        else
                        {
                            // Create and save
                            dto.Save();
                            // When no row exists, an empty settings row is saved first and then
                            // read back, so the returned object matches a stored row.
                            dto.Load();
                        }
                    }


                }
                return dto;
        }

        /// <summary>
        /// Refresh the values of the config dto
        /// </summary>
        /// <returns></returns>
        internal static DTOAccountingConfig Refresh()
        {
            // Clearing the cache forces the next call to query the table again.
            dto = null;
            return GetConfigDTO();
        }

        /// <summary>
        /// Version of scheme (needed for install)
        /// can only check value in settings table, not may dto version, since it might be older than the version in settings
        /// </summary>
        /// <returns></returns>
        internal static string GetVersionNumber()
        {
            // Returns an empty string when the table has no row or the query throws. The exception
            // is only logged at info level.
            string versionInfo = "";
            try
            {
                // get value from settings DB
                var query = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [U_Version] FROM [@COR_ACCT_CONF]");

                using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                {
                    if (dbReader.Read())
                        versionInfo = dbReader["U_Version"].ToString();
                    else
                        versionInfo = "";
                }
            }
            catch (Exception)
            {
                var strMessage = "zenterel accounting & reports exception: Get version from accouting config - Not the new version? ...";
                Debug.WriteMessage(strMessage, Debug.DebugLevel.INFO);
            }

            return versionInfo;
        }

        /// <summary>
        /// Stored as a custom field of up to 50 characters.
        /// </summary>
        [ToPersist]
        [Description("Version")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        public string Version { get; set; }

    }
}
