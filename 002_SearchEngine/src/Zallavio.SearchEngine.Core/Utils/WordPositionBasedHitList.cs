/*
 * A hit list holding one IWordPositions per entry in insertion order; positions for a document at
 * an entry are fetched through SearchAgent.getPositions.
 */
using System.Collections.Generic;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Utils
{
	internal class WordPositionBasedHitList : IHitList
	{
		private List<IWordPositions> backerlist;

		public WordPositionBasedHitList()
		{
			backerlist = new List<IWordPositions>();
        }

		/// <summary>
		/// The argument sets only the backing list's initial capacity, not its count.
		/// </summary>
		public WordPositionBasedHitList(int c)
        {
			backerlist = new List<IWordPositions>(c);
        }


        public int GetFirstPosition(int docID)
		{
			int rValue;
			// Only entry 0 is used: SkipTo(docID) is called on it before NextPosition reads the
			// returned position.
			IWordPositions poses = this[0];
			poses.SkipTo(docID);
			rValue = poses.NextPosition();
			return rValue;
			
		}
        public IWordPositions this[int i]
		{
			get {return backerlist[i];}
			set { backerlist[i] = value; }
        }

		public void Add(Zallavio.SearchEngine.DA3.FS.IWordPositions positions)
		{
			backerlist.Add(positions);
        }

		public int Count
        {
			get { return backerlist.Count; }
        }

        public int[] GetPositionsAt(int i, int docID)
        {
			return SearchAgent.getPositions(this[i], docID);
        }
    }
}
