using System;
using System.Collections.Generic;
using System.Runtime.Caching;

namespace Zallavio.SearchEngine.Web.AjaxService.WCF
{
    /// <summary>
    /// Memory cache, implements ICache interface.
    /// </summary>
    public class MemoryCacheBasedCache : Search.ICache
    {
        private MemoryCache _Cache;

        /// <summary>
        /// Constructor to create new memory cache
        /// </summary>
        /// <param name="memoryCache">The MemoryCache to wrap</param>
        public MemoryCacheBasedCache(MemoryCache memoryCache)
        {
            _Cache = memoryCache;
        }

        /// <summary>
        /// Adds object to the cache with a file dependency and a sliding expiration.
        /// </summary>
        /// <param name="key">The cache key for the cache entry.</param>
        /// <param name="item">The item to cache, could be a class instance etc.</param>
        /// <param name="dependency">Filepath / directory of a change monitor dependency item, if this changes, the item will be removed from Cache</param>
        /// <param name="expiration">Sliding expiration of the item.</param>
        public void AddItem(string key, object item, string dependency, TimeSpan expiration)
        {
            //Create the policy
            CacheItemPolicy cacheItempolicy = new CacheItemPolicy();
            cacheItempolicy = new CacheItemPolicy();
            cacheItempolicy.SlidingExpiration = expiration;

            cacheItempolicy.ChangeMonitors.Add(new HostFileChangeMonitor(new List<string>() { dependency }));

            //Add the item to the cache
            _Cache.Add(new CacheItem(key, item), cacheItempolicy);
        }

        //Explicit implementation of ICache.AddItem.
        void Search.ICache.AddItem(string key, object item, string dependency, DateTime absoluteExpiry, TimeSpan expiration, System.Web.Caching.CacheItemPriority priority, System.Web.Caching.CacheItemRemovedCallback callBack)
        {
            CacheItemPolicy cacheItempolicy = new CacheItemPolicy();
            cacheItempolicy = new CacheItemPolicy();
            cacheItempolicy.AbsoluteExpiration = absoluteExpiry;
            cacheItempolicy.RemovedCallback = (e) =>
            {
                if (callBack != null)
                {
                    callBack.Invoke(e.CacheItem.Key, e.CacheItem.Value, System.Web.Caching.CacheItemRemovedReason.Removed);
                }
            };
            cacheItempolicy.SlidingExpiration = expiration;
            if (dependency != null)
            {
                cacheItempolicy.ChangeMonitors.Add(new HostFileChangeMonitor(new List<string>() { dependency }));
            }

            _Cache.Add(new CacheItem(key, item), cacheItempolicy);
        }

        /// <summary>
        /// Adds object to the cache with no dependency and no expiration.
        /// </summary>
        /// <param name="key">The cache key for the cache entry.</param>
        /// <param name="item">The item to cache.</param>
        public void AddItem(string key, object item)
        {
            _Cache.Add(key, item, ObjectCache.InfiniteAbsoluteExpiration);
        }

        /// <summary>
        /// Gets an item from the cache by its key. If a dependency has been associated with the key then this method may return null, if the dependency changed in memory. 
        /// </summary>
        /// <param name="key">Cache entry key.</param>
        /// <returns>Cached object, null if not in cache.</returns>
        public object GetItem(string key)
        {
           return _Cache.Get(key);
        }
    }


}
