using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Writes a slice's lexicon: ".lex" holds every word (in ordinal order) with its <see cref="LexiconEntry"/>,
    /// ".lin" every interval-th entry with its position in ".lex", for lookups.
    /// Each file starts with the entry count, an interval and the document frequency from which an entry carries a skip offset.
    /// </summary>
    internal class LexiconEntryWriter
    {
        internal const int SkipInterval = 16;
        /// <summary>Length of the header: the entry count (long) and two ints.</summary>
        internal const int HeaderLength = 16;

        private IndexOutput lex;
        private IndexOutput lin;
        private int interval;
        private long count;
        private long indexCount;
        private string lastWord = "";
        private LexiconEntry lastEntry = new LexiconEntry();
        private LexiconEntry lastIndexEntry = new LexiconEntry();
        private long lastIndexPointer;

        public LexiconEntryWriter(Directory directory, int sliceId, int interval)
        {
            this.interval = interval;
            lex = directory.CreateOutput(sliceId + ".lex");
            lin = directory.CreateOutput(sliceId + ".lin");
            WriteHeader(lex, SkipInterval);
            WriteHeader(lin, interval);
        }

        private void WriteHeader(IndexOutput output, int headerInterval)
        {
            output.WriteLong(0);
            output.WriteInt(headerInterval);
            output.WriteInt(SkipInterval);
        }

        /// <summary>Adds the next word; sets its TISPosition to where its entry starts in ".lex".</summary>
        public void Add(Word word, LexiconEntry entry)
        {
            if (count % interval == 0)
            {
                lin.WriteString(lastWord);
                WriteEntry(lin, lastEntry, lastIndexEntry);
                lin.WriteVLong(lex.GetFilePointer() - lastIndexPointer);
                lastIndexPointer = lex.GetFilePointer();
                lastIndexEntry.CopyFrom(lastEntry);
                indexCount++;
            }
            word.TISPosition = (int)lex.GetFilePointer();
            lex.WriteString(word.WordContent);
            WriteEntry(lex, entry, lastEntry);
            lastEntry.CopyFrom(entry);
            lastWord = word.WordContent;
            count++;
        }

        private void WriteEntry(IndexOutput output, LexiconEntry entry, LexiconEntry previous)
        {
            output.WriteVInt(entry.DocFreq);
            output.WriteVLong(entry.FreqPointer - previous.FreqPointer);
            output.WriteVLong(entry.ProxPointer - previous.ProxPointer);
            if (entry.DocFreq >= SkipInterval)
                output.WriteVInt(entry.SkipOffset);
        }

        public void Close()
        {
            lex.Seek(0);
            lex.WriteLong(count);
            lex.Close();
            lin.Seek(0);
            lin.WriteLong(indexCount);
            lin.Close();
        }
    }
}
