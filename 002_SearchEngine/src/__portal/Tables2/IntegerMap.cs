/*
 * Stores integer counts under string keys and reads a missing key as zero.
 */
using System;
using System.Collections;

namespace Tables2
{
    internal class IntegerMap : Hashtable
    {
        public IntegerMap() { }
        internal void SetCount(string key, int count)
        {
            this[key] = count;
        }
        internal int GetCount(string key)
        {
            // Checked first because unboxing the null returned for a missing key would throw.
            if (this.Contains(key))
                return (int)this[key];
            else
                return 0;
        }
    }
}
