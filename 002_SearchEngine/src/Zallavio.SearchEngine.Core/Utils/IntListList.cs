/*
 * An untyped ArrayList whose indexer casts items to IntList with 'as', yielding null for other
 * types.
 */
namespace Zallavio.SearchEngine.Utils
{
	public class IntListList: System.Collections.ArrayList
	{
		public IntListList() : base() { }
		public IntListList(int c) : base(c) { }
		public new IntList this[int i]
		{
			get { return base[i] as IntList; }
			set { base[i] = value; }
        }
    }
}
