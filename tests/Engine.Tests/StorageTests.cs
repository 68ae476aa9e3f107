/*
 * Tests the low-level index storage without DocumentIndex. An Indexer writes text files into
 * slices in a temporary folder, and a MultipleSliceReader reopened on that folder checks
 * documents, postings, prefix look-ups, the forward index and word positions. Other tests check
 * that Optimize merges slices and drops a removed document, and that unreadable documents past a
 * threshold stop indexing with a fatal exception. The last test checks that DReader look-ups over
 * a gap in document ids return. xUnit builds the class and its folder anew for every test, and
 * Dispose removes the folder.
 */
using System;
using System.IO;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Directory = System.IO.Directory;

public class StorageTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "storage" + Guid.NewGuid().ToString("N"));
    private readonly Configuration config = new Configuration();
    private readonly XmlDataAccess data;

    public StorageTests()
    {
        Directory.CreateDirectory(dir);
        config.IndexDirectory = dir;
        config.WebProxySet = true;
        data = new XmlDataAccess(config);
    }

    public void Dispose()
    {
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    private Indexer OpenIndexer()
    {
        // The indexer gets a file-system slice collection on the test folder, a second collection
        // with no directory, and the XmlDataAccess built in the constructor.
        SliceCollection hard = new SliceCollection(FSDirectory.GetDirectory(dir, Configuration.indexingIOBufferSize), config);
        return new Indexer(config, null, hard, new SliceCollection(null, config), data);
    }

    private MultipleSliceReader OpenReader()
    {
        SliceCollection slices = new SliceCollection(FSDirectory.GetDirectory(dir, Configuration.indexingIOBufferSize), config);
        return new MultipleSliceReader(slices, data.XmlLocationTable, data.XmlContentTable, data.XmlSecurityGroupTable);
    }

    private string AddFile(Indexer indexer, string name, string text)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        string uri = new Uri(path).AbsoluteUri;
        // Each document is indexed at once and must report success; its URI is returned for the
        // assertions.
        Assert.True(indexer.IndexDocument(new Document(uri, config), true, null, true, null));
        return uri;
    }

    private static int[] Postings(IndexReader reader, string word)
    {
        System.Collections.Generic.List<int> docs = new System.Collections.Generic.List<int>();
        // The seeker is placed on the word and each MoveNext steps to the next document holding
        // it, whose id Doc gives; Close releases the seeker.
        IWordPositions positions = reader.CreateSeeker();
        positions.Seek(new Word(word));
        while (positions.MoveNext())
            docs.Add(positions.Doc());
        positions.Close();
        return docs.ToArray();
    }

    [Fact]
    public void IndexedDocumentsAreReadBackAfterReopening()
    {
        Indexer indexer = OpenIndexer();
        string a = AddFile(indexer, "a.txt", "apple banana apple");
        string b = AddFile(indexer, "b.txt", "banana cherry");
        indexer.Close();

        // The indexer is closed before reading so its slices are complete on disk.
        using (MultipleSliceReader reader = OpenReader())
        {
            Assert.Equal(2, reader.NumDocs());
            long position;
            int sliceId;
            DocumentRecord record = reader.GetDocument(b, out position, out sliceId);
            Assert.Equal(b, record.Uri.AbsoluteUri);
            Assert.Equal(new[] { record.DocumentId }, Postings(reader, "cherry"));
            Assert.Equal(2, Postings(reader, "banana").Length);
            // Only cherry starts with ch.
            Assert.Single(reader.LookupPrefix("ch"));

            // the forward index gives the document's words back in order
            Zallavio.SearchEngine.Utils.IntList forward = reader.FilterDocumentIds(record.DocumentId, reader.GetDocumentIds());
            System.Collections.Hashtable words = reader.ResolveEntries(record.DocumentId, forward);
            string text = "";
            foreach (int entry in forward)
                text += words[entry] + " ";
            Assert.Equal("banana cherry ", text);

            IWordPositions apple = reader.CreateSeeker();
            apple.Seek(new Word("apple"));
            Assert.True(apple.MoveNext());
            // apple is only in a.txt, twice, at word positions 0 and 2 of apple banana apple.
            Assert.Equal(2, apple.Freq());
            Assert.Equal(new[] { 0, 2 }, new[] { apple.NextPosition(), apple.NextPosition() });
            apple.Close();
        }
    }

    [Fact]
    public void OptimizeKeepsDocumentsAndDropsTheDeletedOne()
    {
        // A buffer of two documents is smaller than the three added, and after Optimize the test
        // expects one slice in the folder.
        config.indexedDocBufferSize = 2;
        Indexer indexer = OpenIndexer();
        string a = AddFile(indexer, "a.txt", "apple");
        string b = AddFile(indexer, "b.txt", "banana");
        string c = AddFile(indexer, "c.txt", "cherry banana");
        indexer.RemoveDocument(b);
        indexer.Optimize();
        indexer.Close();

        using (MultipleSliceReader reader = OpenReader())
        {
            Assert.Equal(2, reader.NumDocs());
            Assert.Null(reader.GetDocument(b));
            Assert.Equal(c, reader.GetDocument(Postings(reader, "cherry")[0]).Uri.AbsoluteUri);
            // With b.txt removed, banana is left only in c.txt, so its postings equal cherry's.
            Assert.Equal(Postings(reader, "cherry"), Postings(reader, "banana"));
            Assert.Equal(a, reader.GetDocument(Postings(reader, "apple")[0]).Uri.AbsoluteUri);
        }
        Assert.Single(new SliceCollection(FSDirectory.GetDirectory(dir, 4096), config));
    }

    [Fact]
    public void UnreadableDocumentsPastTheThresholdStopIndexing()
    {
        // With a threshold of 1, the first unreadable document, a file that does not exist, ends
        // indexing with a fatal exception flagged as caused by the threshold.
        config.ReaderExceptionsThreshold = 1;
        Indexer indexer = OpenIndexer();
        ZallavioFatalException e = Assert.Throws<ZallavioFatalException>(() =>
            indexer.IndexDocument(new Document(new Uri(Path.Combine(dir, "missing.txt")).AbsoluteUri, config), true, null, true, null));
        Assert.True(e.CausedByThresholdReaderPassed);
        indexer.Close();
    }

    [Fact]
    public void DocumentLookupOfAnAbsentIdTerminates()
    {
        MemDirectory memory = new MemDirectory();
        // The using block disposes the writer before the reader opens the same in-memory
        // directory.
        using (DWriter writer = new DWriter(1, memory, config))
        {
            // Ids 3 and 4 are absent, so the look-up of 3 below falls in a gap.
            foreach (int id in new[] { 0, 1, 2, 5, 6 })
                writer.AddDocument(new DocumentRecord("http://127.0.0.1/" + id) { DocumentId = id });
        }
        Slice slice = new Slice(memory, config, 1, 5, false);
        using (DReader reader = new DReader(1, memory, new DeletedDocuments(slice), config, data.XmlLocationTable, data.XmlContentTable, data.XmlSecurityGroupTable))
        {
            // Id 3 returns null rather than running on, and id 5 after the gap is still found.
            Assert.Null(reader.GetDocument(3));
            Assert.Equal("http://127.0.0.1/5", reader.GetDocument(5).Uri.AbsoluteUri);
        }
    }
}
