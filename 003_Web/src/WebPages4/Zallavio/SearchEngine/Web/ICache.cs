/*
 * Declares the cache contract: look up an item by key, or add one with or without a dependency
 * file, expiry settings, priority and a removal callback.
 */
using System;

namespace Zallavio.SearchEngine.Web
{
    public interface ICache
    {
        object GetItem(string key);
        void AddItem(string key, object item, string dependencyFile, DateTime absoluteExpiry, TimeSpan expiration, CacheItemPriority priority, CacheItemRemovedCallback callBack);
        void AddItem(string key, object item, string dependencyFile, TimeSpan expiration);
        void AddItem(string key, object item);
    }
}
