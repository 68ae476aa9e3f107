/*
 * Orders int arrays ascending by their second element, index 1.
 */
using System.Collections.Generic;

namespace IntPairSorting
{
    internal class PairSecondComparer : IComparer<int[]>
    {
        public int Compare(int[] a, int[] b)
        {
            return a[1] - b[1];
        }
    }
}
