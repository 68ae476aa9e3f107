namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    ///		<para>
    ///			Cached item removed callback
    ///		</para>
    ///	</summary>
    public delegate void CacheItemRemovedCallback(
        string key,
        object value,
        CacheItemRemovedReason reason);
}
