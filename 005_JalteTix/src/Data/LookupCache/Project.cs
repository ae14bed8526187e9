/*
 * Keeps the projects of OPRJ as a string code and a name in a static list sorted by PrjCode. The
 * first GetAll call reads them through Refresh; later calls share that list until Refresh replaces
 * it.
 */
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class Project {
        #region Static fields
        private static List<Project> cache;
        #endregion

        #region Fields
        public string Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<Project>();

            string query = @"SELECT [PrjCode], [PrjName] FROM [OPRJ] ORDER BY [PrjCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var project = new Project();
                    // Both columns are cast straight to string, so a row with NULL in either one
                    // throws and leaves the cache partly filled.
                    project.Code = (string)reader["PrjCode"];
                    project.Name = (string)reader["PrjName"];
                    cache.Add(project);
                }
            }
        }
        
        public static List<Project> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
