/*
 * The two removal reasons that are reported to cache callbacks.
 */
namespace Zallavio.SearchEngine.Web
{
    public enum CacheItemRemovedReason
    {
        DependencyChanged,
        Removed,
    }
}
