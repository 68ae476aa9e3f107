/*
 * Maps string keys to 16-bit values with separate chaining. The constructor threads the given
 * entries into per-bucket linked lists by rewriting each entry's Next, and TryGetValue walks one
 * chain. Both hash a key with the same rule, so buckets are found the same way on insert and
 * lookup.
 */
using HashTables;

namespace Collections2
{
    internal class StringKeyTable
    {
        private HashEntry[] buckets;

        private int bucketCount;

        /// <summary>
        /// Uses count as the bucket count and reads the first count entries, so entries must hold
        /// at least that many. Each entry is pushed to the head of its chain, so with duplicate
        /// keys the later entry is found first.
        /// </summary>
        public StringKeyTable(HashEntry[] entries, int count)
        {
            bucketCount = count;
            buckets = new HashEntry[bucketCount];
            int index = 0;
            for (; index < bucketCount; index++)
            {
                buckets[index] = null;
            }

            index = 0;
            for (; index < count; index++)
            {
                int bucket = GetBucket(entries[index].Key);
                entries[index].Next = buckets[bucket];
                buckets[bucket] = entries[index];
            }
        }

        /// <summary>
        /// Uses only the low 8 bits of each char, with wrapping unsigned arithmetic. For example,
        /// "ab" gives 97, then 17*97+98 = 1747, which is bucket 7 of 10.
        /// </summary>
        private int GetBucket(string key)
        {
            uint hash = 0u;
            string text = key;
            for (int position = 0; position < text.Length; position++)
            {
                char character = text[position];
                hash = (uint)((long)(17u * hash) + (character & 255));
            }

            return (int)((long)hash % bucketCount);
        }

        /// <summary>
        /// Returns the value of the first key match in the chain and leaves value untouched on a
        /// miss.
        /// </summary>
        internal bool TryGetValue(string key, ref ushort value)
        {
            int bucket = GetBucket(key);
            for (HashEntry entry = buckets[bucket]; entry != null; entry = entry.Next)
            {
                if (entry.Key == key)
                {
                    value = entry.Value;
                    return true;
                }
            }

            return false;
        }
    }
}
