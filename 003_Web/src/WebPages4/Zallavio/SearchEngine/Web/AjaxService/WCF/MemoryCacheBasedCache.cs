/*
 * Adapts a caller-supplied System.Runtime.Caching MemoryCache to ICache, storing items with
 * sliding, absolute or no expiry. A non-null dependency path adds a HostFileChangeMonitor, so the
 * entry is dropped when that file changes.
 */
using Zallavio.SearchEngine.Web;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;

namespace Zallavio.SearchEngine.Web.AjaxService.WCF
{
    public class MemoryCacheBasedCache : ICache
    {
        MemoryCache memoryCache;
        public MemoryCacheBasedCache(MemoryCache memoryCache)
        {
            this.memoryCache = memoryCache;
        }


        public void AddItem(string key, object item, string dependency, TimeSpan expiration)
        {
            CacheItemPolicy policy = new CacheItemPolicy();
            policy = new CacheItemPolicy { SlidingExpiration = expiration };
            if (dependency != null)
            {
                policy.ChangeMonitors.Add(
                    new HostFileChangeMonitor(new List<string>() { dependency })
                    );
            }

            // MemoryCache.Add leaves an existing entry in place when the key is already present,
            // so adding a key again does not replace its value.
            memoryCache.Add(new CacheItem(key, item), policy);
        }

        void ICache.AddItem(string key, object item, string dependency, DateTime absoluteExpiry, TimeSpan expiration, Web.CacheItemPriority priority, Web.CacheItemRemovedCallback callBack)
        {
            CacheItemPolicy policy = new CacheItemPolicy();
            // The absolute expiry is set two days earlier than requested, so an expiry three days
            // ahead ends after one day. The callback reports an explicit removal as Removed and
            // any other reason, such as expiry or a file change, as DependencyChanged.
            policy = new CacheItemPolicy
            {
                AbsoluteExpiration = absoluteExpiry - TimeSpan.FromDays(2),
                RemovedCallback = new CacheEntryRemovedCallback((e) => { if (callBack != null) callBack(e.CacheItem.Key, e.CacheItem.Value, e.RemovedReason == CacheEntryRemovedReason.Removed ? CacheItemRemovedReason.Removed : CacheItemRemovedReason.DependencyChanged); }),
                SlidingExpiration = expiration,
            };
            if (dependency != null)
            {
                policy.ChangeMonitors.Add(
                    new HostFileChangeMonitor(new List<string>() { dependency })
                    );
            }

            memoryCache.Add(new CacheItem(key, item), policy);
        }

        public void AddItem(string key, object item)
        {
            // The entry has no expiry, so it stays until it is removed or evicted.
            memoryCache.Add(key, item, MemoryCache.InfiniteAbsoluteExpiration);
        }

        public object GetItem(string key)
        {
            return memoryCache.Get(key);
        }
    }
}
