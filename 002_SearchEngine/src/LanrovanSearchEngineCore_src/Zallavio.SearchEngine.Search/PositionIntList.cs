/*
 * Serves positions from a plain integer list through the same IPositionIndex interface, ignoring
 * the document id.
 */
namespace PositionIndex2
{
  internal class PositionIntList : Zallavio.SearchEngine.Utils.IntList, PositionIndex.IPositionIndex
  {
    public PositionIntList(int capacity)
      : base(capacity)
    {
    }

    public PositionIntList()
    {
    }

    public int GetFirstPosition(int documentId) {
      // Returns the stored value at index zero for every document.
      return base[0];
    }

    public int[] GetPositionsAt(int index, int documentId) {
      // Wraps the single stored value at that index in a one-element array.
      return new int[1]{ base[index] };
    }

    public void Add(knPgiAVwleBA8HayUag.IPostingIterator iterator)
    {
    }
  }
}
