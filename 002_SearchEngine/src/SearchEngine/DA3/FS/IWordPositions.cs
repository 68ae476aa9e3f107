using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.DA3.FS
{
    /// <summary>The documents that contain a word, in id order, with the word's frequency and weight in each.</summary>
    internal interface IPostingList
    {
        void Seek(Word word);
        bool MoveNext();
        bool SkipTo(int target);
        int Doc();
        int Freq();
        int Weight { get; }
        void Close();
    }

    /// <summary>A posting list that also gives the word's positions inside the current document.</summary>
    internal interface IWordPositions : IPostingList
    {
        int CurrentPosition { get; }
        int NextPosition();
        void RecordPositionPtr();
    }
}
