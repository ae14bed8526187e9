/*
 * Caches the price lists of OPLN as a numeric code and a name, ordered by ListNum. GetAll triggers
 * Refresh only while the cache is null, so changes in the database appear only after an explicit
 * Refresh.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class PriceList {
        #region Static fields
        private static List<PriceList> cache;
        #endregion

        #region Fields
        public Int16 Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<PriceList>();

            string query = @"SELECT [ListNum], [ListName] FROM [OPLN] ORDER BY [ListNum]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var priceList = new PriceList();
                    // ListNum must come back as a boxed Int16 for this cast to succeed; an Int32
                    // value would throw.
                    priceList.Code = (Int16)reader["ListNum"];
                    priceList.Name = (string)reader["ListName"];
                    cache.Add(priceList);
                }
            }
        }
        
        public static List<PriceList> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
