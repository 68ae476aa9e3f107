/*
 * Exercises DocumentIndex end to end against a temporary index directory and a temporary folder of
 * three text files. The tests cover importing and re-importing folders, custom data set providers,
 * databases and web sites, removing documents and sources, assigning categories, locking, pausing
 * and cancelling. Each test opens indexes through Open so that Dispose can close any that are
 * still open before it deletes the temporary tree. Close takes an index off that list so it is not
 * closed a second time. TestDataSetProvider and TestWebSite supply the rows and pages for the data
 * set and website sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Index.IndexableSources;

/// <summary>A DataSet provider of the kind a user names for a CustomDataSetProvider source.</summary>
public class TestDataSetProvider : IDataSetAdapter
{
    /// <summary>
    /// This is the total number of rows served across all calls, so the data set import tests
    /// expect exactly 105 documents.
    /// </summary>
    public static int Rows = 105;

    /// <summary>
    /// Returns one table holding rows start to min(Rows, start + count) − 1. For example, start 100
    /// and count 10 give rows 100 to 104 with IDs 101 to 105. A start at or past Rows gives an
    /// empty table.
    /// </summary>
    public DataSet GetDataSet(int start, int count)
    {
        DataTable table = new DataTable("Table");
        table.Columns.Add("ID", typeof(int));
        table.Columns.Add("Body", typeof(string));
        // IDs are one based: row i gets ID i + 1, which is why the first key the import test reads
        // back is "1".
        for (int i = start; i < Math.Min(Rows, start + count); i++)
            table.Rows.Add(i + 1, "row number" + (i + 1) + " about gardening");
        DataSet dataSet = new DataSet();
        dataSet.Tables.Add(table);
        return dataSet;
    }
}

public class DocumentIndexTests : IDisposable
{
    /// <summary>
    /// The Guid in "N" form makes the directory unique to each test instance, so tests never share
    /// index or document files.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "docindex-" + Guid.NewGuid().ToString("N"));
    private readonly string indexDir;
    private readonly string folder;
    /// <summary>
    /// Holds every index opened through Open and not yet closed through Close, so that Dispose can
    /// release it.
    /// </summary>
    private readonly List<DocumentIndex> opened = new List<DocumentIndex>();

    public DocumentIndexTests()
    {
        indexDir = Path.Combine(root, "index");
        folder = Path.Combine(root, "docs");
        Directory.CreateDirectory(indexDir);
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "apples.txt"), "apples grow on trees");
        File.WriteAllText(Path.Combine(folder, "pears.txt"), "pears are green");
        File.WriteAllText(Path.Combine(folder, "sub", "plums.txt"), "plums are purple");
        // Backdating the files an hour means a later write to one of them, as in the re-import
        // test, gives it a clearly newer time than the rest.
        foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            File.SetLastWriteTime(file, DateTime.Now.AddHours(-1));
    }

    public void Dispose()
    {
        // Failures while closing are swallowed so one broken index cannot stop the others from
        // closing or the directory from being deleted.
        foreach (DocumentIndex index in opened)
            try { index.Close(); } catch (Exception) { }
        // An IOException, for instance from a file still held open, leaves the temporary tree
        // behind rather than failing the test.
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    private Configuration NewConfiguration()
    {
        Configuration configuration = new Configuration();
        configuration.IndexDirectory = indexDir;
        configuration.WebProxySet = true;
        return configuration;
    }

    private DocumentIndex Open()
    {
        DocumentIndex index = new DocumentIndex(NewConfiguration());
        opened.Add(index);
        return index;
    }

    private void Close(DocumentIndex index)
    {
        index.Close();
        opened.Remove(index);
    }

    private IndexableSourceRecord FolderRecord()
    {
        // The other fields stay empty, so no virtual path applies and documents keep their file:
        // URIs, which is what FileUri builds.
        return IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, folder, "", "", "", "");
    }

    private static string[] Uris(ArrayList documents)
    {
        // Sorting makes the comparisons independent of the order in which the index returns
        // documents.
        return documents.Cast<Document>().Select(d => d.Uri.AbsoluteUri).OrderBy(u => u).ToArray();
    }

    private string FileUri(params string[] path)
    {
        // Joins the folder with the given segments and returns its file URI. For example, ("sub",
        // "plums.txt") gives the URI of docs/sub/plums.txt.
        return new Uri(Path.Combine(new[] { folder }.Concat(path).ToArray())).AbsoluteUri;
    }

    [Fact]
    public void ImportsAFolderAndReimportsOnlyTheChangedFile()
    {
        DocumentIndex index = Open();
        IndexableSourceRecord record = FolderRecord();
        // Import returns the documents it indexed, and ItemsImported agrees with that count on the
        // first run.
        Assert.Equal(3, index.Import(record).Count);
        Assert.Equal(3, index.ItemsImported);
        Assert.Equal(new[] { FileUri("apples.txt"), FileUri("pears.txt"), FileUri("sub", "plums.txt") }, Uris(index.GetIndexedDocuments()));
        Assert.Equal(3, index.GetNumberOfDocumentsFromIndexableSource(record));
        Assert.Single(index.GetIndexableSourceRecords());

        string pears = Path.Combine(folder, "pears.txt");
        File.WriteAllText(pears, "pears are yellow");
        // Only the rewritten file comes back, because the other two are unchanged since they were
        // indexed.
        Assert.Equal(new[] { FileUri("pears.txt") }, Uris(index.Import(record)));
        Assert.Equal(3, index.GetIndexedDocuments().Count);
        // Reimporting every stored source sets ItemsImported to 3 again, while the index still
        // holds three documents rather than six.
        index.ReimportIndexableSources();
        Assert.Equal(3, index.ItemsImported);
        Assert.Equal(3, index.GetIndexedDocuments().Count);
    }

    [Fact]
    public void ImportsAFolderFromDiskUnderItsVirtualPath()
    {
        DocumentIndex index = Open();
        // The second argument is a virtual path, so files under the folder are indexed as http
        // URLs below it rather than as file: URIs.
        IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, folder, "http://docs.example/files/", "", "", "");
        Assert.Equal(3, index.Import(record).Count);
        Assert.Equal(new[] { "http://docs.example/files/apples.txt", "http://docs.example/files/pears.txt", "http://docs.example/files/sub/plums.txt" }, Uris(index.GetIndexedDocuments()));
        // A search for "plums" finds exactly one hit, reported under its virtual URL.
        Assert.Equal("http://docs.example/files/sub/plums.txt", Assert.Single(new Zallavio.SearchEngine.Search.SearchAgent("", NewConfiguration()).Search("plums", null, 1, 10)).UriString);
        // Nothing changed since the first import, so a second import indexes no documents.
        Assert.Empty(index.Import(record));
    }

    [Fact]
    public void RemovesADocumentAndASourceAndKeepsAddedDocumentsUnassigned()
    {
        DocumentIndex index = Open();
        IndexableSourceRecord record = FolderRecord();
        index.Import(record);
        index.RemoveDocument(FileUri("apples.txt"));
        Assert.Equal(new[] { FileUri("pears.txt"), FileUri("sub", "plums.txt") }, Uris(index.GetIndexedDocuments()));
        // A removed document can no longer be fetched; GetDocument returns null for it.
        Assert.Null(index.GetDocument(new Uri(FileUri("apples.txt"))));

        // A document added directly belongs to no source, so it shows up under
        // UnassignedDocuments.
        index.AddDocument(new Document(FileUri("apples.txt"), index.Configuration));
        Assert.Equal(new[] { FileUri("apples.txt") }, Uris(index.GetDocumentsFromIndexableSource(new UnassignedDocuments())));

        // Removing the source deletes its two remaining documents, which is 100 percent of its
        // items, and leaves the unassigned apples.txt in place.
        index.RemoveSource(record);
        Assert.Equal(100, index.PercentItemsDeleted);
        Assert.Empty(index.GetIndexableSourceRecords());
        Assert.Equal(new[] { FileUri("apples.txt") }, Uris(index.GetIndexedDocuments()));
    }

    [Fact]
    public void AssignsCategoriesOptimizesReopensAndDeletesTheIndex()
    {
        DocumentIndex index = Open();
        index.Import(FolderRecord());
        // The trailing slash makes the root the sub directory itself, so only files inside it,
        // here plums.txt, match.
        index.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("sub", FileUri("sub") + "/"));
        index.AutoAssignDocumentLocation(false);
        index.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("fruit"));
        Document apples = index.GetDocument(new Uri(FileUri("apples.txt")));
        // The content category is added to the document in memory and is stored only by the
        // following UpdateDocumentCategories call.
        apples.ContentCategories.Add(index.DataAccess.GetContentCategoryRecord("fruit"));
        index.UpdateDocumentCategories(apples);
        Assert.True(index.IsLocationUsed("sub"));
        Assert.True(index.IsContentUsed("fruit"));

        index.RemoveDocument(FileUri("pears.txt"));
        index.Optimize();
        Close(index);

        // Reopening shows that the removal, the optimization and both category assignments were
        // written to disk.
        index = Open();
        Assert.Equal(new[] { FileUri("apples.txt"), FileUri("sub", "plums.txt") }, Uris(index.GetIndexedDocuments()));
        Assert.Equal("sub", index.GetDocument(new Uri(FileUri("sub", "plums.txt"))).LocationCategory.Name);
        Assert.Equal("fruit", ((ContentCategoryRecord)index.GetDocument(new Uri(FileUri("apples.txt"))).ContentCategories[0]).Name);

        // After DeleteIndex the index is empty both while open and after it is closed and opened
        // again.
        index.DeleteIndex(false);
        Assert.Empty(index.GetIndexedDocuments());
        Close(index);
        Assert.Empty(Open().GetIndexedDocuments());
    }

    [Fact]
    public void TheIndexIsLockedWhileOpenUntilClosedOrUnlocked()
    {
        DocumentIndex index = Open();
        // A second DocumentIndex on a directory that is already open is refused with
        // IndexLockedException.
        Assert.Throws<IndexLockedException>(() => new DocumentIndex(NewConfiguration()));
        Close(index);
        Close(Open());
        // This index is left open, so the directory stays locked until the next line unlocks it;
        // Dispose closes the index later.
        Open();
        DocumentIndex.UnlockIndexDirectory(indexDir);
        Open();
    }

    [Fact]
    public void APausedImportWaitsAndACancelStopsIt()
    {
        DocumentIndex index = Open();
        // Pausing before the import starts makes the import thread wait instead of reading any
        // files.
        index.Pause();
        ArrayList imported = null;
        Thread import = new Thread(() => imported = index.Import(FolderRecord()));
        import.Start();
        // The sleep gives the thread time to start and reach its paused state before the
        // assertions.
        Thread.Sleep(300);
        Assert.True(index.IsPaused);
        Assert.Equal(0, index.ItemsImported);
        // Cancel ends the paused import; the join allows ten seconds for the thread to return.
        index.Cancel();
        Assert.True(import.Join(10000));
        Assert.True(index.Cancelled);
        // Import returns an empty list rather than null, and nothing was indexed.
        Assert.Empty(imported);
        Assert.Empty(index.GetIndexedDocuments());
    }

    [Fact]
    public void ImportsRowsOfACustomDataSetProvider()
    {
        DocumentIndex index = Open();
        // Arguments: the assembly path and type name of the provider, "ID" as the unique column,
        // and a view URL pattern with {0} for the key.
        IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(SourceType.CustomDataSetProvider,
            typeof(TestDataSetProvider).Assembly.Location, typeof(TestDataSetProvider).FullName, "ID", "http://localhost/view?id={0}", "");
        Assert.Equal(105, index.Import(record).Count);
        string[] uris = Uris(index.GetDocumentsFromIndexableSource(record));
        Assert.Equal(105, uris.Length);
        // IndexableSourceUri parses a stored document URI back into its source ID, unique column
        // and key value.
        IndexableSourceUri first = new IndexableSourceUri(new Uri(uris[0]));
        Assert.Equal(record.ID, first.SourceID);
        Assert.Equal("ID", first.UniqueColumn, ignoreCase: true);
        // The URIs are sorted as strings, so the first key is "1", ahead of "10" and "100".
        Assert.Equal("1", first.PkValue);

        // Without a unique column the key is the row's number, counted from zero, so the first
        // sorted key is "0".
        IndexableSourceRecord withoutUniqueColumn = IndexableSourceRecordFactory.CreateRecord(SourceType.CustomDataSetProvider,
            typeof(TestDataSetProvider).Assembly.Location, typeof(TestDataSetProvider).FullName, "", "", "");
        Assert.Equal(105, index.Import(withoutUniqueColumn).Count);
        IndexableSourceUri byNumber = new IndexableSourceUri(new Uri(Uris(index.GetDocumentsFromIndexableSource(withoutUniqueColumn))[0]));
        Assert.Equal("", byNumber.UniqueColumn);
        Assert.Equal("0", byNumber.PkValue);

        DataSet sample = new DataSet();
        int finalized = 0;
        index.ImportSampleDataTableColumnsFinalized += delegate { finalized++; };
        // Asks for a two row sample. The invoker runs each callback at once on this thread, and
        // the finalized event fires exactly once.
        index.GetImportSample(record, sample, 2, m => m.DynamicInvoke());
        Assert.Equal(1, finalized);
        Assert.Equal(2, sample.Tables[0].Rows.Count);
    }

    [Fact]
    public void ADatabaseThatCannotBeReachedEndsTheImportWithAReaderException()
    {
        // Port 1 on the loopback address, with a two second connect timeout, makes the connection
        // fail quickly. The failure ends Import with a ReaderException.
        IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(SourceType.MSSQL_DB, "Server=127.0.0.1,1;Connect Timeout=2", "SELECT 1", "", "", "");
        Assert.Throws<ReaderException>(() => Open().Import(record));
    }

    [Fact]
    public void CrawlsAWebsiteFollowingLinksOnTheSameHostAndHonouringRobotsTxt()
    {
        using (TestWebSite site = new TestWebSite())
        {
            DocumentIndex index = Open();
            List<string> unreadable = new List<string>();
            // Collects the URI of every page that could not be read; the crawl reports such pages
            // here instead of failing.
            index.ReaderExceptionOccurred += (sender, e) => unreadable.Add(e.Uri.AbsoluteUri);
            IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(SourceType.Website, site.Url("index.html"), "", "", "", "");
            index.Import(record);
            // a.html and b.html are reached through links. other.html is linked under the host
            // name localhost and is not followed. private/secret.html is barred by robots.txt.
            Assert.Equal(new[] { site.Url("a.html"), site.Url("b.html"), site.Url("index.html") }, Uris(index.GetIndexedDocuments()));
            // gone.html is linked from b.html but answers 404, so it is the only unreadable page.
            Assert.Equal(new[] { site.Url("gone.html") }, unreadable);
            // Honouring robots.txt means the barred page is never requested at all, not just left
            // out of the index.
            Assert.DoesNotContain("/private/secret.html", site.Requested);

            // With robots.txt ignored, re-importing the same record reaches the private page.
            index.Configuration.RespectsRobotsTXT = false;
            index.Import(record);
            Assert.Contains(site.Url("private/secret.html"), Uris(index.GetIndexedDocuments()));
            // Even so, the localhost link is never requested, because only links on the start
            // page's host are followed.
            Assert.DoesNotContain("/other.html", site.Requested);

            DataSet sample = new DataSet();
            // In the sample, the first row's URI column is the start page.
            index.GetImportSample(record, sample, 2, m => m.DynamicInvoke());
            Assert.Equal(2, sample.Tables[0].Rows.Count);
            Assert.Equal(site.Url("index.html"), sample.Tables[0].Rows[0]["URI"]);

            IndexableSourceRecord missing = IndexableSourceRecordFactory.CreateRecord(SourceType.Website, site.Url("missing.html"), "", "", "", "");
            // An unreadable start page ends the import with StartUrlCannotBeReadException, unlike
            // unreadable linked pages.
            Assert.Throws<StartUrlCannotBeReadException>(() => index.Import(missing));
        }
    }

    /// <summary>A small web site on 127.0.0.1; its page index.html also links to the same site under the name localhost.</summary>
    private class TestWebSite : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly int port;
        private readonly Dictionary<string, string> pages = new Dictionary<string, string>();
        public readonly List<string> Requested = new List<string>();

        public TestWebSite()
        {
            // Binding port 0 on the loopback address lets the system pick a free port; the probe
            // is stopped so the HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The localhost link uses the same port but a different host name, which tests that
            // the crawl stays on its start host.
            pages["/index.html"] = "<html><head><title>Home</title></head><body>home <a href=\"a.html\">a</a> <a href=\"/private/secret.html\">s</a> <a href=\"http://localhost:" + port + "/other.html\">o</a></body></html>";
            pages["/a.html"] = "<html><head><title>A</title></head><body>page a <a href=\"b.html#top\">b</a> <a href=\"index.html\">home</a></body></html>";
            pages["/b.html"] = "<html><head><title>B</title></head><body>page b <a href=\"gone.html\">gone</a></body></html>";
            pages["/private/secret.html"] = "<html><head><title>Secret</title></head><body>secret</body></html>";
            pages["/other.html"] = "<html><body>other</body></html>";
            // Bars every path under /private/ for all user agents.
            pages["/robots.txt"] = "User-agent: *\nDisallow: /private/\n";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread does not keep the test process alive if Dispose is never
            // reached.
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + port + "/" + path;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped, and that ends the loop.
                try { context = listener.GetContext(); } catch (Exception) { return; }
                string path = context.Request.Url.AbsolutePath;
                // Requested is locked because the serving thread adds to it while the test thread
                // reads it.
                lock (Requested) Requested.Add(path);
                string page;
                if (pages.TryGetValue(path, out page))
                {
                    byte[] body = Encoding.UTF8.GetBytes(page);
                    // robots.txt is served as plain text and every other page as HTML.
                    context.Response.ContentType = path.EndsWith(".txt") ? "text/plain" : "text/html";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending GetContext in Serve throw, so the serving
            // thread ends.
            listener.Stop();
            listener.Close();
        }
    }
}
