using System.Collections.Generic;
using BrilaNix.Data;

namespace BrilaNix.Logic {
    /// <summary>
    /// Singleton that adds the deleted flag column to every distinct table named in the
    /// configurations.
    /// </summary>
    class SchemaManager {

        static SchemaManager _instance;
        public static SchemaManager Instance {
            get {
                if (_instance == null) {
                    _instance = new SchemaManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Using Global Preferences, add the deleted flag to all tables used in UDT Handler Config
        /// </summary>
        public void InitializeSchemas() {

            // Get the distinct Table Names
            var configData = ConfigData.GetAll();
            var distinctTableNames = new List<string>();
            foreach (var data in configData.Values) {
                // Names are trimmed before comparing, so "ABC" and " ABC " count once, and blank
                // names are skipped.
                var tableName = data.TableName.Trim();
                if (distinctTableNames.Contains(tableName) == false && string.IsNullOrEmpty(tableName) == false) {
                    distinctTableNames.Add(tableName);
                }
            }

            // for each distinct table name, add the deleted flag to the table
            foreach (var tableName in distinctTableNames) {
                // User tables carry an "@" prefix in the database, so "ABC" becomes "@ABC".
                DeletedFlag.CreateDeletedFlagColumn(string.Format("@{0}", tableName));
            }
        }
    }
}
