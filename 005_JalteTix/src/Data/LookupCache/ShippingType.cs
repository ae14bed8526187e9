/*
 * Caches the shipping types of OSHP as an Int16 code and a name, ordered by TrnspCode. GetAll
 * loads the list through Refresh while it is null and then keeps returning it.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class ShippingType {
        #region Static fields
        private static List<ShippingType> cache;
        #endregion

        #region Fields
        public Int16 Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            // A fresh list replaces the old one on every Refresh, so rows removed from OSHP
            // disappear instead of accumulating.
            cache = new List<ShippingType>();

            string query = @"SELECT [TrnspCode], [TrnspName] FROM [OSHP] ORDER BY [TrnspCode]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var shippingType = new ShippingType();
                    // TrnspCode must be a boxed Int16 for this cast to succeed.
                    shippingType.Code = (Int16)reader["TrnspCode"];
                    shippingType.Name = (string)reader["TrnspName"];
                    cache.Add(shippingType);
                }
            }
        }

        public static List<ShippingType> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
