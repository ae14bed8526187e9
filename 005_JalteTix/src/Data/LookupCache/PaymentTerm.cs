/*
 * Caches the payment terms of OCTG as a numeric code and a name, sorted by GroupNum. The static
 * list is filled on the first GetAll through Refresh; later calls return it unchanged unless
 * Refresh runs again.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class PaymentTerm {
        #region Static fields
        private static List<PaymentTerm> cache;
        #endregion

        #region Fields
        public Int16 Code { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<PaymentTerm>();

            string query = @"SELECT [GroupNum], [PymntGroup] FROM [OCTG] ORDER BY [GroupNum]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var paymentTerm = new PaymentTerm();
                    // Unboxed as Int16, so the reader must return GroupNum as a 16-bit value; any
                    // other boxed type, or NULL, throws.
                    paymentTerm.Code = (Int16)reader["GroupNum"];
                    paymentTerm.Name = (string)reader["PymntGroup"];
                    cache.Add(paymentTerm);
                }
            }
        }
        
        public static List<PaymentTerm> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
