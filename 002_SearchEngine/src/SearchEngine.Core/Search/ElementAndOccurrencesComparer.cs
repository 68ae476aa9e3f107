/*
 * Orders int arrays ascending by their element at index 1, ignoring every other element.
 */
using System.Collections.Generic;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Search
{
    class ElementAndOccurrencesComparer : IComparer<int[]>
    {
        public int Compare(int[] aA, int[] bA)
        {
            return aA[1] - bA[1];
        }
    }
}
