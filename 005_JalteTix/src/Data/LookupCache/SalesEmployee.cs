/*
 * Caches the sales employees of OSLP as an Int32 code and a name, ordered by SlpCode. GetAll
 * performs the first load through Refresh and returns the same list afterwards; Refresh can be
 * called at any time to reread the table.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class SalesEmployee {
        #region Static fields
        private static List<SalesEmployee> cache;
        #endregion

        #region Fields
        public Int32 Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<SalesEmployee>();

            string query = @"SELECT [SlpCode], [SlpName] FROM [OSLP] ORDER BY [SlpCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var salesEmployee = new SalesEmployee();
                    // SlpCode is unboxed as Int32, unlike the Int16 codes of the payment term,
                    // price list and shipping type lookups, so the column must come back as a
                    // 32-bit integer.
                    salesEmployee.Code = (Int32)reader["SlpCode"];
                    salesEmployee.Name = (string)reader["SlpName"];
                    cache.Add(salesEmployee);
                }
            }
        }

        public static List<SalesEmployee> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
