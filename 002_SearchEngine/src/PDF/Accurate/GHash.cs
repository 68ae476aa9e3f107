/*
 * Stores UnicodeMap objects in a Hashtable keyed by encoding name.
 */
namespace Zallavio.Text.PDF.Accurate
{
    using System.Collections;

    class GHash : Hashtable
    {
        private bool deleteKeys;

        public GHash(bool deleteKeys) : base()
        {
            this.deleteKeys = deleteKeys;
        }

        public GHash() : base()
        {
            
        }

        internal void add(string key, UnicodeMap val)
        {
            // Setting through the indexer replaces any existing entry for the same key instead of
            // throwing on duplicates.
            this[key] = val;
        }

        internal UnicodeMap lookup(string encodingName)
        {
            // Returns null when the key is absent or holds a non-UnicodeMap value.
            return this[encodingName] as UnicodeMap;
        }
    }
}
