/*
 * Caches the languages of OLNG, each with a numeric code, a short name and a name. GetAll loads
 * them once through Refresh and then serves the same static list until Refresh rebuilds it.
 */
using System.Collections.Generic;

namespace JalteTix.Data.LookupCache {
    internal class Language {
        #region Static fields
        private static List<Language> cache;
        #endregion

        #region Fields
        public int Code { get; protected set; }
        public string ShortName { get; protected set; }
        public string Name { get; protected set; }
        #endregion

        #region Static methods
        public static void Refresh() {
            cache = new List<Language>();

            // Ordered by Name rather than Code, so GetAll returns languages alphabetically and a
            // language's position in the list says nothing about its code value.
            string query = @"SELECT [Code], [ShortName], [Name] FROM [OLNG] ORDER BY [Name]";
            query = QueryUtils.FormatQuery(query);

            using(var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query)) {
                while(reader.Read()) {
                    var language = new Language();
                    language.Code = (int)reader["Code"];
                    language.ShortName = (string)reader["ShortName"];
                    language.Name = (string)reader["Name"];
                    cache.Add(language);
                }
            }
        }

        public static List<Language> GetAll() {
            if(cache == null) {
                Refresh();
            }

            return cache;
        }
        #endregion
    }
}
