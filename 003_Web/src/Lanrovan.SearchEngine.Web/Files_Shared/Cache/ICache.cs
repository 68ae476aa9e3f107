namespace Zallavio.SearchEngine.Web
{
    using System;

    /// <summary>
    ///		<para>
    ///			Interface for cache functionality
    ///		</para>
    /// </summary>
    public interface ICache
    {
        /// <summary>
        ///	Gets a cached item for the specified key
        /// </summary>
        /// <param name="key">Key of the item to get, previously added by AddItem()</param>
        /// <returns>The object, or null</returns>
        object GetItem(string key);

        /// <summary>
        ///	Adds an item to the cache which is dependent on another file for expiry
        /// </summary>
        /// <param name="key">The key for referencing the item</param>
        /// <param name="item">The item</param>
        /// <param name="dependencyFile">The file that this item depends on to ensure it doesn't expire early</param>
        /// <param name="absoluteExpiry">The time after which the item expires</param>
        /// <param name="expiration">Timespan</param>
        /// <param name="priority">Indicated how quickly to expire the item compared to others in the cache</param>
        /// <param name="callBack">Delegate to call when item is removed</param>
        void AddItem(string key, object item, string dependencyFile, DateTime absoluteExpiry, TimeSpan expiration, CacheItemPriority priority, CacheItemRemovedCallback callBack);

        /// <summary>
        ///	Adds an item to the cache with an expiry that is sliding
        /// </summary>
        /// <param name="key">The key for referencing the item</param>
        /// <param name="item">The item</param>
        /// <param name="dependencyFile">The file that this item depends on to ensure it doesn't expire early</param>
        /// <param name="expiration">Timespan after which the item is purged from cache</param>
        void AddItem(string key, object item, string dependencyFile, TimeSpan expiration);

        /// <summary>
        ///	Adds an item to the cache with no expiry
        /// </summary>
        /// <param name="key">The key for referencing the item</param>
        /// <param name="item">The item</param>
        void AddItem(string key, object item);
    }

}
