/*
 * Defines the abstract lexicon cursor that merging and searching walk, with a default SkipTo that
 * scans forward one word at a time. Also defines WordBuffer, which holds the current word's text,
 * reads it from an IndexInput, copies and compares it, and turns it into a Word.
 */
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>Enumerates words of a lexicon in order, with their document frequencies.</summary>
    internal abstract class WordCursor
    {
        public abstract bool MoveNextDoc();

        public abstract Word GetWord();

        public abstract int GetCurrentFrequency();

        public abstract void Close();

        internal abstract LexiconEntry GetTermStats();

        /// <summary>Moves to the first word not below the target.</summary>
        public virtual bool SkipTo(Word target)
        {
            // Advances at least once. A fresh cursor therefore stops on the first word ordinally
            // not below target, but a cursor already on such a word still moves past it. Returns
            // false when the lexicon ends first.
            do
            {
                if (!MoveNextDoc())
                    return false;
            }
            while (string.CompareOrdinal(target.WordContent, GetWord().WordContent) > 0);
            return true;
        }
    }

    /// <summary>The current word of an <see cref="IndexFileCursor"/>.</summary>
    internal class WordBuffer
    {
        private string text;

        public void Read(DA3.FS.IndexInput input)
        {
            text = input.ReadString();
        }

        public void Reset()
        {
            text = null;
        }

        public void CopyFrom(WordBuffer other)
        {
            text = other.text;
        }

        public void SetWord(Word word)
        {
            text = word == null ? null : word.WordContent;
        }

        public Word ToWord()
        {
            return text == null ? null : new Word(text);
        }

        public int CompareTo(WordBuffer other)
        {
            // A null text compares as the empty string, so a reset buffer sorts before every
            // non-empty word.
            return string.CompareOrdinal(text ?? "", other.text ?? "");
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
