/*
 * Caches the currency codes and names of OCRN, ordered by code, in one static list. GetAll fills
 * it through Refresh on first use and returns the same instance afterwards. A later Refresh
 * assigns a new list, so a list a caller already holds keeps its old rows.
 */
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class Currency {
        #region Static fields
        private static List<Currency> cache;
        #endregion

        #region Fields
        public string Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            // Set before reading, so a failing query leaves an empty or partial list that GetAll
            // will not reload.
            cache = new List<Currency>();

            string query = @"SELECT [CurrCode], [CurrName] FROM [OCRN] ORDER BY [CurrCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var currency = new Currency();
                    currency.Code = (string)reader["CurrCode"];
                    currency.Name = (string)reader["CurrName"];
                    cache.Add(currency);
                }
            }
        }
        
        public static List<Currency> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
