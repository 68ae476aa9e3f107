/*
 * Two priority levels accepted by the fullest ICache.AddItem overload.
 */
namespace Zallavio.SearchEngine.Web
{
    public enum CacheItemPriority
    {
        AboveNormal,
        NotRemovable,
    }
}
