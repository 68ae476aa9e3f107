namespace Zallavio.SearchEngine.Index
{
    /// <summary>Where a word's postings lie: number of documents, pointers into ".dty" and ".lps", offset of the skip data.</summary>
    internal class LexiconEntry
    {
        internal int DocFreq;
        internal long FreqPointer;
        internal long ProxPointer;
        internal int SkipOffset;

        public LexiconEntry()
        {
        }

        public LexiconEntry(LexiconEntry other)
        {
            CopyFrom(other);
        }

        public void Set(int docFreq, long freqPointer, long proxPointer, int skipOffset)
        {
            DocFreq = docFreq;
            FreqPointer = freqPointer;
            ProxPointer = proxPointer;
            SkipOffset = skipOffset;
        }

        public void CopyFrom(LexiconEntry other)
        {
            Set(other.DocFreq, other.FreqPointer, other.ProxPointer, other.SkipOffset);
        }
    }
}
