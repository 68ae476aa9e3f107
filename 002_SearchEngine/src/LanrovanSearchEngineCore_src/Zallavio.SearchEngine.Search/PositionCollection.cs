/*
 * Wraps a list of posting iterators so that position lookups can go through the IPositionIndex
 * interface.
 */
using System.Collections.Generic;
using knPgiAVwleBA8HayUag;
using Zallavio.SearchEngine.Search;

#nullable disable
namespace DocumentPositions
{
  internal class PositionCollection : PositionIndex.IPositionIndex
  {
    private List<IPostingIterator> iterators;

    public PositionCollection()
    {
      this.iterators = new List<IPostingIterator>();
    }

    public PositionCollection(int capacity)
    {
      this.iterators = new List<IPostingIterator>(capacity);
    }

    public int GetFirstPosition(int documentId)
    {
      int firstPosition;
      // Only the first iterator is consulted, and the collection must not be empty. That iterator
      // is moved to the document, read and then closed, so it cannot be reused for later lookups.
      IPostingIterator iterator = this[0];
      iterator.SkipTo(documentId);
      firstPosition = iterator.GetPosition();
      iterator.Close();
      return firstPosition;
    }

    public IPostingIterator this[int index]
    {
      get {
        return this.iterators[index];
      }
      set {
        this.iterators[index] = value;
      }
    }

    public void Add(IPostingIterator iterator)
    {
      this.iterators.Add(iterator);
    }

    public int Count {
      get {
        return this.iterators.Count;
      }
    }

    public int[] GetPositionsAt(int index, int documentId) {
      // Passes the iterator at that index, together with the document, to SearchAgent.C7uwJFnrFp
      // and returns its positions.
      return SearchAgent.C7uwJFnrFp(this[index], documentId);
    }
  }
}
