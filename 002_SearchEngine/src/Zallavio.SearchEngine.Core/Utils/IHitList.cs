using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// The positions, within documents, of the words of a query.
    /// </summary>
    internal interface IHitList
    {
        int GetFirstPosition(int docID);

        int[] GetPositionsAt(int i, int docID);

        void Add(IWordPositions positions);
    }
}
