/*
 * Signature called with a departing entry's key, value and removal reason.
 */
namespace Zallavio.SearchEngine.Web
{
    public delegate void CacheItemRemovedCallback(string key, object value, CacheItemRemovedReason reason);
}
