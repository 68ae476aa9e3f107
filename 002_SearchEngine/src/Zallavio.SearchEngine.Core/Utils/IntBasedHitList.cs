/*
 * A hit list backed by a flat integer list, where each stored integer is one position and docID is
 * ignored.
 */
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Utils
{
	internal class IntBasedHitList : IntList, IHitList
	{
		public IntBasedHitList(int c) : base(c){}

		public IntBasedHitList() : base() { }

		public int GetFirstPosition(int docID)
		{
			return this[0];
        }

        public int[] GetPositionsAt(int i, int docID)
        {
			// Wraps the single value at index i in a one-element array.
			return new int[] { this[i] };
        }
		
		public void Add(IWordPositions pos)
		{
			
        }
    }
}
