/*
 * Autocomplete source for employees from OHEM. UpdateCache fills this type's cache with
 * EmpCacheItem entries that carry the linked B1 user id besides key, name and keywords.
 * CreateNewFromCache reads that user id back when the item is an EmpCacheItem and falls back to an
 * empty user id for any other cache item.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    internal class Employee : AutoCompleteObject
    {
        /// <summary>
        /// B1 userid
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// update the cache of this object
        /// </summary>
        public override void UpdateCache()
        {
            try
            {
                SqlCommand cmdV = new SqlCommand();
                // The name columns are wrapped in ISNULL so GetString works on them; userId may
                // stay NULL and is checked with IsDBNull below.
                cmdV.CommandText = @"SELECT T0.[empID], ISNULL(T0.[lastName],'') AS 'lastName', ISNULL(T0.[firstName],'') AS 'firstName', userId FROM  [OHEM] T0";

                // fill the cache
                CacheManager cm = CacheManager.GetInstance(GetObjectType());
                // The cache is emptied first, so after a failed query it holds only the rows read
                // before the error.
                cm.Clear();
                using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmdV))
                {
                    while (reader.Read())
                    {
                        // Column 0 (empID) is left out of the keywords; e.g. last name Doe, first
                        // name Jane, user 5 gives 'Doe Jane 5', and a NULL user adds an empty
                        // string, which Trim removes at the end.
                        string kw = "";
                        object[] vals = new Object[reader.FieldCount];
                        reader.GetValues(vals);

                        // generate keywords from all values except the key
                        for (int i = 1; i < vals.Length; i++)
                            kw += " " + vals[i].ToString();

                        // Key is empID as text and the description is 'last first', e.g. 'Doe
                        // Jane'; a NULL userId becomes an empty string.
                        var mycacheItem = new EmpCacheItem()
                        {
                            Key = Convert.ToString(reader.GetInt32(0)),
                            Description = reader.GetString(1) + " " + reader.GetString(2),
                            KeyWords = kw.Trim(),
                            UserId = reader.IsDBNull(3) ? "" : Convert.ToString(reader.GetInt32(3)),
                        };

                        cm.Add(mycacheItem);
                    }
                }
            }
            catch (Exception e)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// create a new employee from a cacheitem
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        public override AutoCompleteObject CreateNewFromCache(CacheItem ci)
        {
            // Cache items that are not EmpCacheItem still produce an Employee, only with an empty
            // UserId.
            var eci = ci as EmpCacheItem;
            if (eci != null)
            {
                return new Employee()
                {
                    Key = eci.Key,
                    Description = eci.Description,
                    UserId = eci.UserId,
                };
            }
            else
                return new Employee()
                {
                    Key = ci.Key,
                    Description = ci.Description,
                    UserId = "",
                };
        }

        /// <summary>
        /// get the type of this object
        /// </summary>
        /// <returns></returns>
        public override Type GetObjectType()
        {
           return this.GetType();
        }

        /// <summary>
        /// indicates if this type uses the keybox for autocomplete
        /// </summary>
        public override bool KeyCanBeUsedForAutocomplete
        {
            // The numeric key is not offered for autocomplete, in line with the keywords leaving
            // empID out.
            get { return false; }
        }

        /// <summary>
        /// CacheItem
        /// </summary>
        public class EmpCacheItem: CacheItem
        {
            /// <summary>
            /// B1 user id as text, or an empty string when the employee has no linked user.
            /// </summary>
            public string UserId;

            /// <summary>
            /// Overridden so that a copy stays an EmpCacheItem and keeps UserId together with key,
            /// description and keywords.
            /// </summary>
            public override CacheItem Copy()
            {
                return new EmpCacheItem()
                {
                    Key = this.Key,
                    Description = this.Description,
                    KeyWords = this.KeyWords,
                    UserId = this.UserId,
                };
            }
        }
    }
}
