/*
 * Holds the dunning terms of ODUT as code/name pairs in a static list sorted by code. GetAll loads
 * the list lazily through Refresh the first time and returns the cached instance on every later
 * call until Refresh is called again.
 */
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class DunningTerm {
        #region Static fields
        private static List<DunningTerm> cache;
        #endregion

        #region Fields
        public string Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<DunningTerm>();

            string query = @"SELECT [TermCode], [TermName] FROM [ODUT] ORDER BY [TermCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var dunningTerm = new DunningTerm();
                    // Casting a NULL column value (DBNull) to string throws, which stops the
                    // refresh with only the earlier rows cached.
                    dunningTerm.Code = (string)reader["TermCode"];
                    dunningTerm.Name = (string)reader["TermName"];
                    cache.Add(dunningTerm);
                }
            }
        }
        
        public static List<DunningTerm> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
