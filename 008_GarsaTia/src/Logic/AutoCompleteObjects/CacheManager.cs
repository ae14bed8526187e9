/*
 * Keeps an in-memory list of CacheItem entries for each cache type and answers keyword lookups
 * against that list. GetInstance hands out one shared CacheManager per Type and creates it on the
 * first request. While no minimum keyword length has been loaded, GetInstance reads it from the
 * search config. Add, IsEmpty, Clear and GetHits all lock on the instance, so callers can fill and
 * query the same cache from several threads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;
using System.Windows.Forms;
using GarsaTia.Data;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    class CacheManager
    {
        private List<CacheItem> cacheItems = new List<CacheItem>();

        private static Dictionary<Type, CacheManager> cacheManagers = new Dictionary<Type, CacheManager>();
        /// <summary>
        /// -1 marks the config as not yet read. After loading, it is the minimum length the first
        /// keyword needs before GetHits returns anything.
        /// </summary>
        private static int indexSuggestionList = -1;

        public static CacheManager GetInstance(Type cacheType)
        {
            if (indexSuggestionList == -1) // not yet load the config, now load it
            {                
                EnterpriseSearchConfigDTO dto = EnterpriseSearchConfigDTO.GetConfigDTO();
                indexSuggestionList = dto.IndexSuggestList;
            }

            lock (cacheManagers)
            {
                if (!cacheManagers.ContainsKey(cacheType))
                {
                    cacheManagers.Add(cacheType, new CacheManager());
                }

                return cacheManagers[cacheType];
            }
        }     

        public void Add(CacheItem ci)
        {
            lock (this)
            {
                cacheItems.Add(ci);
            }
        }

        public bool IsEmpty()
        {
            lock (this)
            {
                return cacheItems.Count == 0;
            }
        }

        public void Clear()
        {
            lock (this)
            {
                this.cacheItems.Clear();
            }
        }

        /// <summary>
        /// Returns Copy() of every item whose KeyWords text contains each keyword, ignoring case.
        /// Only the first keyword is checked against the minimum length. With a minimum of 3,
        /// {"ab", "x"} returns an empty list, while {"abc", "x"} searches and matches an item whose
        /// KeyWords contain both "abc" and "x". keyWords must hold at least one entry.
        /// </summary>
        public List<CacheItem> GetHits(string[] keyWords)
        {            
            lock (this)
            {
                if (keyWords[0].Length < indexSuggestionList)
                {                    
                    return new List<CacheItem>();
                }

                List<CacheItem> r = new List<CacheItem>();

                foreach (CacheItem ci in this.cacheItems)
                {
                    bool elementOk = true;
                    foreach (string s in keyWords)
                    {
                        if (ci.KeyWords.IndexOf(s, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            elementOk = false;
                            break;
                        }
                    }

                    if (elementOk)
                    {
                        r.Add(ci.Copy());
                    }
                }

                return r;
            }
        }
    }
}
