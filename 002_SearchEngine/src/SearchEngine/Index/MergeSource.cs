/*
 * Supports a k-way merge of word lists. Each MergeSource walks one reader's word cursor and caches
 * its current word and offsets. WordQueue keeps the sources sorted so the front holds the smallest
 * word, with ties going to the lower document base.
 */
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>One reader's word cursor taking part in a merged word enumeration.</summary>
    internal class MergeSource
    {
        internal int Base;
        internal WordCursor Cursor;
        internal IndexReader Reader;
        internal Word Word;
        internal LexiconEntry Offsets;

        public MergeSource(int docBase, WordCursor cursor, IndexReader reader)
        {
            Base = docBase;
            Cursor = cursor;
            Reader = reader;
        }

        /// <summary>
        /// When the cursor is exhausted Word becomes null, while Offsets keeps its last value.
        /// </summary>
        public bool Next()
        {
            if (Cursor.MoveNextDoc())
            {
                Word = Cursor.GetWord();
                Offsets = Cursor.GetTermStats();
                return true;
            }
            Word = null;
            return false;
        }

        public void Close()
        {
            Cursor.Close();
        }
    }

    /// <summary>Merge sources ordered by their current word, then by document base.</summary>
    internal class WordQueue
    {
        private List<MergeSource> sources;

        public WordQueue(int size)
        {
            sources = new List<MergeSource>(size);
        }

        public void Put(MergeSource source)
        {
            int i = sources.Count;
            // Compare reads each source's Word, so put only sources whose Next returned true. The
            // strict > places a new source after equal ones; putting bee into apple, cat stops at
            // slot 1.
            while (i > 0 && Compare(sources[i - 1], source) > 0)
                i--;
            sources.Insert(i, source);
        }

        public MergeSource Top()
        {
            return sources.Count == 0 ? null : sources[0];
        }

        public MergeSource Pop()
        {
            MergeSource top = Top();
            if (top != null)
                sources.RemoveAt(0);
            return top;
        }

        public void Close()
        {
            // Only sources still queued are closed; popped ones are not.
            foreach (MergeSource source in sources)
                source.Close();
            sources.Clear();
        }

        private static int Compare(MergeSource a, MergeSource b)
        {
            int c = string.CompareOrdinal(a.Word.WordContent, b.Word.WordContent);
            return c != 0 ? c : a.Base.CompareTo(b.Base);
        }
    }
}
