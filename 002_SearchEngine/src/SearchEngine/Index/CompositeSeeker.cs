/*
 * Joins the postings of one word across several slice readers into one stream of global document
 * ids. A local id is offset by the start of its reader; for example, with starts {0, 100},
 * document 5 of the second reader is 105. Seek only records the word and resets. MoveNext then
 * goes through each reader in order, seeking the word in each one. Doc, Freq, Weight and the
 * position members are valid only after MoveNext has returned true.
 */
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>The postings and positions of a word over several slice readers, with document ids offset by each reader's start.</summary>
    internal class CompositeSeeker : IWordPositions
    {
        private IndexReader[] readers;
        private int[] starts;
        private IWordPositions[] seekers;
        private Word word;
        private int pointer;
        private int docBase;
        private IWordPositions current;

        public CompositeSeeker(IndexReader[] readers, int[] starts)
        {
            this.readers = readers;
            this.starts = starts;
            // Each reader's seeker is created when it is first needed and kept for later Seek
            // calls; Close closes the ones that were created.
            seekers = new IWordPositions[readers.Length];
        }

        public void Seek(Word word)
        {
            this.word = word;
            pointer = 0;
            docBase = 0;
            current = null;
        }

        public int Doc()
        {
            return docBase + current.Doc();
        }

        public int Freq()
        {
            return current.Freq();
        }

        public int Weight
        {
            get { return current.Weight; }
        }

        public int CurrentPosition
        {
            get { return current.CurrentPosition; }
        }

        public int NextPosition()
        {
            return current.NextPosition();
        }

        public void RecordPositionPtr()
        {
            current.RecordPositionPtr();
        }

        public bool MoveNext()
        {
            // When the current reader has no more postings, or none was started, the loop moves to
            // the next reader. Readers that lack the word are skipped within the same call.
            while (current == null || !current.MoveNext())
            {
                if (pointer >= readers.Length)
                    return false;
                docBase = starts[pointer];
                if (seekers[pointer] == null)
                    seekers[pointer] = readers[pointer].CreateSeeker();
                current = seekers[pointer++];
                current.Seek(word);
            }
            return true;
        }

        public bool SkipTo(int target)
        {
            // Always moves forward at least once, so calling it again with the current document
            // goes past that document.
            do
            {
                if (!MoveNext())
                    return false;
            }
            while (target > Doc());
            // If postings ran past the target, the seeker stays on the first document after it and
            // returns false.
            return target == Doc();
        }

        public void Close()
        {
            foreach (IWordPositions seeker in seekers)
                if (seeker != null)
                    seeker.Close();
        }
    }
}
