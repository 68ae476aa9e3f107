namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    ///		<para>
    ///			'Priority' of cached item
    ///		</para>
    ///	</summary>
    public enum CacheItemPriority
    {
        /// <summary>
        ///	Low priority to remove item
        /// </summary>
        AboveNormal,
        /// <summary>
        ///	High priority to remove item. Item will not be removed automatically by garbage collection.
        /// </summary>
        NotRemovable,
    }
}
