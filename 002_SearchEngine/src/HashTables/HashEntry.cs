/*
 * A singly linked node that pairs a string key with a 16-bit value and links to the next entry in
 * its bucket.
 */
namespace HashTables
{
    internal class HashEntry
    {
        internal string Key;

        internal ushort Value;

        internal HashEntry Next;

        public HashEntry(string key, ushort value, HashEntry next)
        {
            Key = key;
            Value = value;
            Next = next;
        }
    }
}
