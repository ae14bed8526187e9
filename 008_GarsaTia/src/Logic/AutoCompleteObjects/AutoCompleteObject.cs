/*
 * Base for autocomplete suggestion sources. A subclass loads its rows into the CacheManager that
 * belongs to its GetObjectType, and GetObjects answers keyword lookups from that cache. Each hit
 * is rebuilt as a fresh object through CreateNewFromCache. The first lookup that finds the cache
 * empty loads it and starts a timer, which reloads it every ten minutes while holding a lock on
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    public abstract class AutoCompleteObject
    {
        public delegate List<AutoCompleteObject> InvokeGetObjects(string[] keyWords);

        public string Key { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string DetailDescription { get; set; }

        public AutoCompleteObject(string category)
        {
            this.Category = category;
        }

        public AutoCompleteObject()
        {

        }

        /// <summary>
        /// Created at most once per instance, on a lookup that finds the cache empty.
        /// </summary>
        private Timer timer;

        public virtual List<AutoCompleteObject> GetObjects(string[] keyWords)
        {
            CacheManager cache = CacheManager.GetInstance(this.GetObjectType());

            // The cache is filled before the suggestion and category checks, so it loads even when
            // those checks return an empty list.
            if (cache.IsEmpty())
            {
                this.UpdateCache();
                if (timer == null)
                {
                    // 10 * 60 * 1000 = 600000 ms, so the first reload and each later one come ten
                    // minutes apart. The cache is passed as the timer state that TimerInterval
                    // locks.
                    timer = new Timer(this.TimerInterval, cache, 10 * 60 * 1000, 10 * 60 * 1000);
                }
            }

            if (Global.EnableSuggestionList)
            {
                bool ok = true;

                // A null category skips the per-user activation check.
                if (Category != null)
                {
                    ok = Data.UserCategorySettingsDTO.IsActivated(Category);
                }

                if (ok == false)
                    return new List<AutoCompleteObject>();

                List<AutoCompleteObject> ret = new List<AutoCompleteObject>();

                var objs = cache.GetHits(keyWords);

                foreach (var o in objs)
                {
                    ret.Add(this.CreateNewFromCache(o));
                }

                return ret;
            }
            else
                return new List<AutoCompleteObject>();
        }

        private void TimerInterval(object state)
        {
            lock (state)
            {
                this.UpdateCache();
            }
        }
        #region abstract

        public abstract void UpdateCache();
        
        public abstract bool KeyCanBeUsedForAutocomplete { get; }

        public abstract AutoCompleteObject CreateNewFromCache(CacheItem ci);
        
        #endregion

        public abstract Type GetObjectType();
    }
}
