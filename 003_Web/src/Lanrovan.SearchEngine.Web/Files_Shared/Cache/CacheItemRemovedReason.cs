namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    ///		<para>
    ///			Reason an item was removed from the cache
    ///		</para>
    ///	</summary>
    public enum CacheItemRemovedReason
    {
        /// <summary>
        ///	Cached item was changed
        /// </summary>
        DependencyChanged,
        /// <summary>
        ///	Cached item was deleted
        /// </summary>
        Removed,
    }
}
