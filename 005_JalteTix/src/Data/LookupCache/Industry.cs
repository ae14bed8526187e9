/*
 * Caches the industries of OOND with numeric code, name and description, ordered by code. GetAll
 * calls Refresh only while the static list is still null; Refresh discards the previous list and
 * rereads every row.
 */
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class Industry {
        #region Static fields
        private static List<Industry> cache;
        #endregion

        #region Fields
        public int Code { get; protected set; }
        public string Name { get; protected set; }
        public string Description { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<Industry>();

            string query = @"SELECT [IndCode], [IndName], [IndDesc] FROM [OOND] ORDER BY [IndCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var industry = new Industry();
                    // This is an unboxing cast: the column value must arrive as a boxed int, so a
                    // NULL or another numeric type throws InvalidCastException.
                    industry.Code = (int)reader["IndCode"];
                    industry.Name = (string)reader["IndName"];
                    industry.Description = (string)reader["IndDesc"];
                    cache.Add(industry);
                }
            }
        }

        public static List<Industry> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
