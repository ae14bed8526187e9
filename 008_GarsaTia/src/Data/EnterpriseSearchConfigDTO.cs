/*
 * Keeps one configuration record in the user table COR_SEARCH_CONF and hands out a single cached
 * instance of it. GetConfigDTO reads the first Code in the table. If a row is found it loads that
 * record; if not, it saves a new record and loads it back. The instance stays cached until Refresh
 * clears it. GetVersionNumber reads the Version column straight from the table and skips the
 * cache, so it always reflects the table at call time. The three persisted properties are mapped
 * to table fields by their attributes.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using System.Data.SqlClient;

namespace GarsaTia.Data
{
    [Tablename("COR_SEARCH_CONF")]
    [Description("enterprise search configuration")]
    class EnterpriseSearchConfigDTO : DTOUserTable
    {

        #region Constructors

        internal EnterpriseSearchConfigDTO() : base() { }
        internal EnterpriseSearchConfigDTO(string code)
            : base()
        {
            this.Code = code;
        }

        #endregion

        #region Static

        /// <summary>
        /// Shared cached instance; null means it has not loaded yet, or Refresh has cleared it.
        /// </summary>
        static EnterpriseSearchConfigDTO dto = null;
        /// <summary>
        /// Internal, so other code in the assembly can lock on the same object as the loader.
        /// </summary>
        static internal Object LockObject = new Object();

        /// <summary>
        /// Loads lazily under LockObject, so concurrent callers share one instance and the table is
        /// read until it has loaded once, then not again until Refresh.
        /// </summary>
        internal static EnterpriseSearchConfigDTO GetConfigDTO()
        {
            lock (LockObject)
            {
                if (dto == null)
                {
                    EnterpriseSearchConfigDTO loaded = new EnterpriseSearchConfigDTO();
                    // Only the first returned row is used, so the table is treated as holding one
                    // configuration record.
                    SqlCommand command = new SqlCommand("SELECT TOP 1 Code FROM [@COR_SEARCH_CONF]");
                    using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(command))
                    {
                        if (reader.Read())
                        {
                            string code = reader["Code"].ToString();
                            loaded.Code = code;
                            loaded.Load();
                        }
                        else
                        {
                            // No record exists yet: Save creates one from this instance's current
                            // values, and Load then reads it back.
                            loaded.Save();
                            loaded.Load();
                        }
                    }
                    // Assigned only after loading succeeds. If anything above throws, the
                    // exception leaves the lock, dto stays null and the next call tries again.
                    dto = loaded;
                }
                return dto;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next load query the table again.
        /// </summary>
        internal static EnterpriseSearchConfigDTO Refresh()
        {
            dto = null;
            return GetConfigDTO();
        }

        internal static String GetVersionNumber()
        {
            // Returned unchanged when there is no row, or when any exception is swallowed below.
            String versionNumber = "";

            try
            {
                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery("SELECT TOP 1 U_Version FROM [@COR_SEARCH_CONF]"))
                {
                    if (reader.Read())
                    {
                        versionNumber = reader["U_Version"].ToString();
                    }
                    else
                    {
                        versionNumber = "";
                    }
                }
            }
            catch (Exception) { }

            return versionNumber;
        }

        #endregion

        #region Properties

        #region Persisted Properties

        /// <summary>
        /// Backing field for Version, stored as an alphanumeric field of up to 50 characters.
        /// </summary>
        private string version;

        [ToPersist]
        [Description("Version")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        public string Version
        {
            set { this.version = value; }
            get { return this.version; }
        }

        private string enableSuggestionList;

        [ToPersist]
        [DefaultValueAttribute("Y")]
        [Size(1)]
        [Description("Enable Suggestion List")]
        [FieldType(FieldTypes.db_Alpha)]
        public String EnableSuggestList
        {
            get
            {
                // A null or empty stored value reads as "Y", which matches the declared default.
                // An unset field therefore means the suggestion list is enabled.
                if (!String.IsNullOrEmpty(this.enableSuggestionList))
                    return this.enableSuggestionList;
                else
                    return "Y";
            }
            set { this.enableSuggestionList = value; }

        }

        /// <summary>
        /// Plain int with no fallback, so an unset value reads as 0.
        /// </summary>
        private int indexSuggestionList;
        
        [ToPersist]
        [Size(11)]
        [Description("Index Suggestion List")]
        [FieldType(FieldTypes.db_Numeric)]
        public int IndexSuggestList
        {
            get { return this.indexSuggestionList; }
            set { this.indexSuggestionList = value; }
        }
         
        #endregion

        #endregion
    }
}
