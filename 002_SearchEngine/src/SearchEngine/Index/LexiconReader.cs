/*
 * Looks up words in a slice's lexicon by pairing an in-memory copy of the sparse ".lin" index with
 * one cursor over ".lex". The constructor loads every ".lin" entry into three parallel arrays and
 * closes that file. A lookup binary-searches the arrays, restores the cursor to the chosen entry
 * and scans forward. Lookups move the shared cursor, so each runs under a lock; GetWordCursor
 * hands out a clone for independent scans.
 */
using System.Collections;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>Looks words up in a slice's lexicon (see <see cref="LexiconEntryWriter"/>).</summary>
    internal class LexiconReader
    {
        private IndexFileCursor cursor;
        private int indexInterval;
        private string[] indexWords;
        private LexiconEntry[] indexEntries;
        private long[] indexPointers;

        public LexiconReader(Directory directory, int sliceId)
        {
            cursor = new IndexFileCursor(directory.OpenInput(sliceId + ".lex"), false);
            IndexFileCursor index = new IndexFileCursor(directory.OpenInput(sliceId + ".lin"), true);
            try
            {
                indexInterval = index.skipInterval;
                int size = (int)index.Count;
                indexWords = new string[size];
                indexEntries = new LexiconEntry[size];
                indexPointers = new long[size];
                // Slot i of the three arrays holds the i-th ".lin" entry.
                for (int i = 0; index.MoveNextDoc(); i++)
                {
                    indexWords[i] = index.GetWord().WordContent;
                    indexEntries[i] = index.GetTermStats();
                    indexPointers[i] = index.payloadSize;
                }
            }
            finally
            {
                index.Close();
            }
        }

        public int GetSkipInterval()
        {
            return cursor.skipInterval;
        }

        /// <summary>The entry of the word, or null.</summary>
        public LexiconEntry GetPostingOffsets(Word word)
        {
            lock (this)
            {
                // SeekTo stops at the first word not below the target, so an exact match is still
                // checked; a null word counts as no match.
                if (!SeekTo(word.WordContent))
                    return null;
                Word found = cursor.GetWord();
                if (found != null && found.WordContent == word.WordContent)
                    return cursor.GetTermStats();
                return null;
            }
        }

        /// <summary>The entries of all words starting with the given one, or null.</summary>
        public LexiconEntry[] GetPrefixPostingOffsets(Word prefix)
        {
            lock (this)
            {
                if (!SeekTo(prefix.WordContent))
                    return null;
                ArrayList found = new ArrayList();
                Word word = cursor.GetWord();
                while (word != null && word.WordContent.StartsWith(prefix.WordContent, System.StringComparison.Ordinal))
                {
                    found.Add(cursor.GetTermStats());
                    // Advancing the shared cursor is why the whole call holds the lock; collecting
                    // stops at the first word without the prefix.
                    word = cursor.MoveNextDoc() ? cursor.GetWord() : null;
                }
                if (found.Count == 0)
                    return null;
                return (LexiconEntry[])found.ToArray(typeof(LexiconEntry));
            }
        }

        /// <summary>A cursor over all words, before the first.</summary>
        public IndexFileCursor GetWordCursor()
        {
            lock (this)
            {
                IndexFileCursor words = cursor.CloneCursor();
                // Matches the state LexiconEntryWriter starts from, so the first entry's pointer
                // deltas decode against the same base.
                words.RestoreState(LexiconEntryWriter.HeaderLength, -1, new Word(""), new LexiconEntry());
                return words;
            }
        }

        public void Close()
        {
            cursor.Close();
        }

        /// <summary>Moves the cursor to the first word not below the given one.</summary>
        private bool SeekTo(string word)
        {
            if (indexWords.Length == 0)
                return false;
            int lo = 0, hi = indexWords.Length - 1;
            while (lo < hi)
            {
                // Rounding mid up keeps the loop moving when lo = hi - 1. For index words ant,
                // cat, dog and target cow, mid 1 sets lo to 1, then mid 2 sets hi to 1, ending at
                // slot 1.
                int mid = (lo + hi + 1) >> 1;
                if (string.CompareOrdinal(indexWords[mid], word) <= 0)
                    lo = mid;
                else
                    hi = mid - 1;
            }
            // Entry i was written once the writer had added i·interval words and holds the
            // previous word's state, so the cursor resumes at ordinal i·interval - 1 (-1 for slot
            // 0).
            cursor.RestoreState(indexPointers[lo], lo * indexInterval - 1, new Word(indexWords[lo]), indexEntries[lo]);
            cursor.AdvanceUntil(new Word(word));
            return true;
        }
    }
}
