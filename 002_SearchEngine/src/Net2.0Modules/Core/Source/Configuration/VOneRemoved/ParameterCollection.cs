using Items;
using System.Collections;

namespace CacheTables
{
    /// <summary>
    /// A Hashtable mapping string keys to cache entries. Use StoreEntry to add
    /// a key/value pair and FindEntry to retrieve the value for a given key.
    /// </summary>
    internal class LookupTable : Hashtable
    {
        private bool _caseInsensitive;

        public LookupTable(bool CaseInsensitive)
        {
            _caseInsensitive = CaseInsensitive;
        }

        public LookupTable()
            : base()
        {
        }

        internal void StoreEntry(string Key, CacheEntry Value)
        {
            this[Key] = Value;
        }

        internal CacheEntry FindEntry(string Key)
        {
            return (this[Key] as CacheEntry);
        }
    }
}
