/*
 * Combines several slice readers into one new slice numbered sliceId in the target directory.
 * Merge runs three passes in a fixed order. MapDocuments gives every kept document a new id,
 * packing each reader's survivors after those of the readers added before it. MergeWords walks all
 * lexicons together through a WordQueue and writes each word's postings (.dty), positions (.lps)
 * and lexicon entry. MergeDocuments copies the kept document records and, when configured,
 * rewrites the forward index (.oci, .ocl) to the new lexicon positions that MergeWords stored in
 * wordPositions. Readers go in through Add before Merge and are closed by Close afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Merges slices into one new slice: their documents (without the deleted ones, renumbered in order),
    /// the lexicon with postings and positions, and the forward index.
    /// </summary>
    internal class SliceMerger
    {
        /// <summary>
        /// Passed to LexiconEntryWriter as the index interval of the new lexicon.
        /// </summary>
        private const int termIndexInterval = 128;

        private Directory directory;
        private Configuration configuration;
        private int sliceId;
        /// <summary>
        /// Readers in the order they were added, and that order fixes each reader's block of new
        /// ids. Every reader is cast to SliceReader during the merge, so Add must be given
        /// SliceReader instances.
        /// </summary>
        private ArrayList readers = new ArrayList();
        /// <summary>
        /// docMaps[r][p] is the new id of reader r's document at position p, relative to bases[r],
        /// or -1 when that document is deleted.
        /// </summary>
        private int[][] docMaps;
        /// <summary>
        /// bases[r] is the first new id given to reader r's documents.
        /// </summary>
        private int[] bases;
        /// <summary>
        /// Maps word text to its position in the new lexicon. MergeWords fills it and
        /// MergeDocuments reads it; a word whose merged postings are empty never enters it.
        /// </summary>
        private Dictionary<string, int> wordPositions = new Dictionary<string, int>();

        /// <summary>Progress of <see cref="Merge"/>, 0 to 100.</summary>
        internal int mergeProgress;

        public SliceMerger(Directory directory, Configuration configuration, int sliceId)
        {
            this.directory = directory;
            this.configuration = configuration;
            this.sliceId = sliceId;
        }

        public void Add(IndexReader reader)
        {
            readers.Add(reader);
        }

        /// <summary>Writes the merged slice; returns its number of documents.</summary>
        public int Merge()
        {
            // The passes depend on each other's state: docMaps and bases feed both later passes,
            // and wordPositions must be complete before the forward index is rewritten.
            mergeProgress = 0;
            int docCount = MapDocuments();
            MergeWords();
            MergeDocuments();
            mergeProgress = 100;
            // The count covers only documents not deleted in their reader.
            return docCount;
        }

        /// <summary>Closes the merged readers.</summary>
        public void Close()
        {
            foreach (IndexReader reader in readers)
                reader.Close();
        }

        /// <summary>Maps each reader's document positions to the new ids (-1 for deleted documents).</summary>
        private int MapDocuments()
        {
            docMaps = new int[readers.Count][];
            bases = new int[readers.Count];
            int docCount = 0;
            for (int r = 0; r < readers.Count; r++)
            {
                SliceReader reader = (SliceReader)readers[r];
                int maxDoc;
                using (IndexInput dindx = reader.GetStorage().OpenInput(reader.Catalog.Id + ".dindx"))
                    maxDoc = (int)(dindx.Length() / 12);
                bases[r] = docCount;
                docMaps[r] = new int[maxDoc];
                // docCount++ - bases[r] stores the new id relative to the reader's base. Example:
                // reader 0 with positions 0, 1, 2, where 1 is deleted, gets map [0, -1, 1] and
                // base 0. Reader 1 with two kept documents then gets base 2 and map [0, 1], so its
                // documents become ids 2 and 3.
                for (int i = 0; i < maxDoc; i++)
                    docMaps[r][i] = reader.IsDocumentDeleted(i) ? -1 : docCount++ - bases[r];
            }
            return docCount;
        }

        private void MergeWords()
        {
            // Postings go to .dty and positions to .lps, and the lexicon entries record file
            // pointers into both.
            IndexOutput dty = directory.CreateOutput(sliceId + ".dty");
            IndexOutput lps = directory.CreateOutput(sliceId + ".lps");
            LexiconEntryWriter lw = new LexiconEntryWriter(directory, sliceId, termIndexInterval);
            WordQueue queue = new WordQueue(readers.Count);
            Hashtable postings = new Hashtable();
            try
            {
                long total = 0, done = 0;
                for (int r = 0; r < readers.Count; r++)
                {
                    SliceReader reader = (SliceReader)readers[r];
                    // Each reader contributes a lexicon cursor wrapped in a MergeSource carrying
                    // its base. A source that has no first word is closed at once and never
                    // queued. Count is summed only to scale mergeProgress.
                    IndexFileCursor cursor = (IndexFileCursor)reader.CreateLocator();
                    total += cursor.Count;
                    MergeSource source = new MergeSource(bases[r], cursor, reader);
                    if (source.Next())
                        queue.Put(source);
                    else
                        source.Close();
                    // One postings seeker per reader, reused for every word that reader holds;
                    // AppendPostings repositions it with the source's offsets.
                    postings[reader] = reader.CreateSeeker();
                }

                LexiconEntry entry = new LexiconEntry();
                ArrayList match = new ArrayList();
                while (queue.Top() != null)
                {
                    Word word = queue.Top().Word;
                    match.Clear();
                    // Pops every source whose current word equals the smallest queued word, so a
                    // word present in several slices is written once.
                    while (queue.Top() != null && queue.Top().Word.WordContent == word.WordContent)
                        match.Add(queue.Pop());

                    // The pointers are taken before writing, so the lexicon entry records where
                    // this word's postings and positions start.
                    long freqPointer = dty.GetFilePointer();
                    long proxPointer = lps.GetFilePointer();
                    long skipPointer;
                    int df = AppendPostings(match, postings, dty, lps, out skipPointer);
                    // When every document of the word was deleted, df is 0 and nothing was written
                    // to .dty or .lps. The word is then dropped from the new lexicon.
                    if (df > 0)
                    {
                        // The last argument is the distance from the start of the postings to the
                        // skip data, which AppendPostings writes after them.
                        entry.Set(df, freqPointer, proxPointer, (int)(skipPointer - freqPointer));
                        lw.Add(word, entry);
                        // TISPosition is read after lw.Add and kept for the forward index rewrite.
                        wordPositions[word.WordContent] = word.TISPosition;
                    }

                    // Each matched source advances to its next word and goes back into the queue,
                    // or is closed when its lexicon is exhausted.
                    foreach (MergeSource source in match)
                    {
                        done++;
                        if (source.Next())
                            queue.Put(source);
                        else
                            source.Close();
                    }
                    // Scaled to 99, so 100 is reported only after MergeDocuments finishes in
                    // Merge.
                    mergeProgress = (int)(done * 99 / total);
                }
            }
            finally
            {
                // Closes any sources still queued if the loop stops early, then the seekers, the
                // lexicon writer and both outputs.
                queue.Close();
                foreach (IWordPositions positions in postings.Values)
                    positions.Close();
                lw.Close();
                dty.Close();
                lps.Close();
            }
        }

        /// <summary>Writes the postings of one word from all sources, with skip data every LexiconEntryWriter.SkipInterval documents.</summary>
        private int AppendPostings(ArrayList match, Hashtable postings, IndexOutput dty, IndexOutput lps, out long skipPointer)
        {
            // Holds three values per skip point: the document delta, the .dty delta and the .lps
            // delta since the previous skip point.
            List<long> skips = new List<long>();
            long lastSkipFreqPointer = dty.GetFilePointer();
            long lastSkipProxPointer = lps.GetFilePointer();
            int lastSkipDoc = 0;
            int lastDoc = 0;
            int df = 0;
            foreach (MergeSource source in match)
            {
                BlockPostingsCursor cursor = (BlockPostingsCursor)postings[source.Reader];
                int[] docMap = docMaps[readers.IndexOf(source.Reader)];
                // Seeking with a null word and the source's offsets places the shared seeker on
                // this word's postings in that reader.
                cursor.Seek((Word)null, source.Offsets);
                while (cursor.MoveNext())
                {
                    int doc = docMap[cursor.Doc()];
                    // Deleted documents are skipped and do not count toward df.
                    if (doc < 0)
                        continue;
                    // Example: docMap gives 1 and the source's base is 2, so the document is
                    // written as id 3.
                    doc += source.Base;
                    // The skip point is recorded before the document that makes df a multiple of
                    // SkipInterval is written. It therefore stores the last document already
                    // written and the pointers where this document starts. Example with
                    // SkipInterval 16: at the 16th document the deltas cover documents 1 to 15.
                    if (++df % LexiconEntryWriter.SkipInterval == 0)
                    {
                        skips.Add(lastDoc - lastSkipDoc);
                        skips.Add(dty.GetFilePointer() - lastSkipFreqPointer);
                        skips.Add(lps.GetFilePointer() - lastSkipProxPointer);
                        lastSkipDoc = lastDoc;
                        lastSkipFreqPointer = dty.GetFilePointer();
                        lastSkipProxPointer = lps.GetFilePointer();
                    }
                    // Each posting holds the id delta shifted left one bit (the low bit is always
                    // 0 here), then the frequency, the weight and the absolute .lps pointer of its
                    // positions. Example: ids 3 then 7 are written as 6 then 8.
                    dty.WriteVInt((doc - lastDoc) << 1);
                    lastDoc = doc;
                    dty.WriteVInt(cursor.Freq());
                    dty.WriteVInt(cursor.Weight);
                    dty.WriteLong(lps.GetFilePointer());
                    // Positions are delta coded within one document, restarting from 0 for each
                    // document.
                    int lastPosition = 0;
                    for (int i = 0; i < cursor.Freq(); i++)
                    {
                        int position = cursor.NextPosition();
                        lps.WriteVInt(position - lastPosition);
                        lastPosition = position;
                    }
                }
            }
            // Skip data follows all postings of the word. With fewer than SkipInterval documents
            // the list is empty and skipPointer is the end of the postings.
            skipPointer = dty.GetFilePointer();
            foreach (long skip in skips)
                dty.WriteVLong(skip);
            return df;
        }

        /// <summary>Copies the kept documents (and their forward index, with the new word positions) in order.</summary>
        private void MergeDocuments()
        {
            IndexOutput ocl = null;
            IndexOutput oci = null;
            // Forward index files are written only when the configuration asks for them; otherwise
            // ocl and oci are both null.
            if (configuration.CreateForwardIndex)
            {
                ocl = directory.CreateOutput(sliceId + ".ocl");
                oci = directory.CreateOutput(sliceId + ".oci");
            }
            // Running count of ints written to .ocl. Each document's .oci record starts with it as
            // the offset of that document's words.
            long oclCount = 0;
            try
            {
                using (DWriter writer = new DWriter(sliceId, directory, configuration))
                {
                    for (int r = 0; r < readers.Count; r++)
                    {
                        SliceReader reader = (SliceReader)readers[r];
                        ArrayList entries = null;
                        Hashtable words = null;
                        // Only a reader that has its own forward index gets its entries resolved;
                        // documents of other readers get an empty forward list.
                        if (ocl != null && reader.GetStorage().FileExists(reader.Catalog.Id + ".oci"))
                        {
                            // Collects the entries of all kept documents, so their words are
                            // resolved with one ResolveEntries call instead of one call per
                            // document.
                            entries = reader.GetDocumentIds();
                            IntList all = new IntList();
                            for (int p = 0; p < entries.Count; p++)
                                if (docMaps[r][p] >= 0)
                                    foreach (int tis in reader.FilterDocumentIds(p, entries))
                                        if (tis >= LexiconEntryWriter.HeaderLength) // words never added to the lexicon (empty ones) have 0
                                            all.Add(tis);
                            words = reader.ResolveEntries(0, all);
                        }

                        int position = 0;
                        DocumentEnumerator documents = reader.GetDocumentEnumerator();
                        try
                        {
                            // The enumerator is expected to yield only kept documents, in position
                            // order. The inner loop moves position past deleted slots so that it
                            // names the same document.
                            while (documents.MoveNext())
                            {
                                while (docMaps[r][position] < 0)
                                    position++;
                                DocumentRecord doc = (DocumentRecord)documents.Current;
                                // This is the same new id that MapDocuments assigned and
                                // AppendPostings wrote.
                                doc.DocumentId = bases[r] + docMaps[r][position];
                                writer.AddDocument(doc);
                                if (oci != null)
                                {
                                    IntList forward = entries == null ? new IntList() : reader.FilterDocumentIds(position, entries);
                                    // Each .oci record is the .ocl offset followed by the word
                                    // count, and .ocl receives one int per word.
                                    oci.WriteVLong(oclCount);
                                    oci.WriteVLong(forward.Count);
                                    foreach (int tis in forward)
                                    {
                                        int newPosition = 0;
                                        // An entry that words does not resolve is written as 0,
                                        // and so is a word missing from wordPositions because all
                                        // its documents were deleted; TryGetValue leaves
                                        // newPosition at 0 on a miss.
                                        string word = words[tis] as string;
                                        if (word != null)
                                            wordPositions.TryGetValue(word, out newPosition);
                                        ocl.WriteInt(newPosition);
                                    }
                                    oclCount += forward.Count;
                                }
                                position++;
                            }
                        }
                        finally
                        {
                            documents.Close();
                        }
                    }
                }
            }
            finally
            {
                if (ocl != null)
                {
                    ocl.Close();
                    oci.Close();
                }
            }
        }
    }
}
