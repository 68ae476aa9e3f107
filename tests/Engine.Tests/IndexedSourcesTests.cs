/*
 * Exercises the indexed-sources jobs against a real index in a temp folder of five text files:
 * three named apple and two named pear. Each helper runs an asynchronous model operation and waits
 * on its completion signal, bounded by 60 seconds. Import saves the configuration, then waits for
 * ImportFinished. Delete waits for the "Source deleted." progress message, and Count reads one
 * page and the total. The web-source test starts a local HttpListener whose pages yield one good
 * link and one 404.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;

// The jobs behind the Indexed Sources screen, through IndexModel as the screen's actions call it.
public class IndexedSourcesTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "imtsources-" + Guid.NewGuid().ToString("N"));
    readonly string indexDir;
    readonly string folder;
    IndexModel model;
    HttpListener server;

    public IndexedSourcesTests()
    {
        indexDir = Path.Combine(root, "index");
        folder = Path.Combine(root, "docs");
        Directory.CreateDirectory(indexDir);
        Directory.CreateDirectory(folder);
        foreach (string name in new[] { "apple1", "apple2", "apple3", "pear1", "pear2" })
            File.WriteAllText(Path.Combine(folder, name + ".txt"), "The " + name + " document about fruit.");
        // Every test gets its own model; one test replaces it with a reopened one, and Dispose
        // closes whichever is current.
        model = new IndexModel(indexDir);
    }

    public void Dispose()
    {
        // The server is set only by Serve, so it is null in tests that serve nothing.
        if (server != null)
            server.Close();
        model.Close();
        Directory.Delete(root, true);
    }

    IndexableSourceRecord FolderSource()
    {
        // The location is the folder path and the second argument its file URI with a trailing
        // slash; the remaining three arguments are empty.
        return IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, folder, new Uri(folder + "/").AbsoluteUri, "", "", "");
    }

    // Import as AddSourceAction does: the configuration is saved first, then the import runs until ImportFinished.
    void Import(IndexableSourceRecord record)
    {
        model.SaveConfiguration(model.Configuration);
        // An event rather than a flag, because ImportFinished may be raised on another thread
        // while this one blocks.
        ManualResetEvent finished = new ManualResetEvent(false);
        EventHandler done = delegate { finished.Set(); };
        model.ImportFinished += done;
        model.Import(record, delegate { }, delegate { });
        Assert.True(finished.WaitOne(60000), "import did not finish");
        // Unsubscribing keeps a later import from setting this test's old event.
        model.ImportFinished -= done;
    }

    int Count(IndexableSourceRecord source, string filter, int from, int to, out DataTable table)
    {
        int total;
        // The table holds one page of rows while total counts all matches. With 5 documents,
        // asking for 0..2 gives 2 rows and a total of 5.
        table = model.GetDocuments(source, from, to, filter, true, out total);
        return total;
    }

    [Fact]
    public void ImportedFolderIsListedFilteredPagedAndDeletedWithItsSource()
    {
        Import(FolderSource());
        ArrayList sources = model.GetIndexedSources();
        // The unassigned entry always comes first, followed by the one saved folder source.
        Assert.Equal(2, sources.Count);
        Assert.IsType<UnassignedDocuments>(sources[0]);
        IndexableSourceRecord source = (IndexableSourceRecord)sources[1];
        Assert.Equal(folder, source.Location);

        DataTable table;
        Assert.Equal(5, Count(source, "", 0, 100, out table));
        Assert.Equal(5, table.Rows.Count);
        Assert.Equal(5, Count(new AllIndexableSourceRecords(), "", 0, 100, out table));
        // Only pear1 and pear2 contain the filter text.
        Assert.Equal(2, Count(source, "pear", 0, 100, out table));
        Assert.All(table.Rows.Cast<DataRow>(), row => Assert.Contains("pear", (string)row["URI"]));
        Assert.Equal(5, Count(source, "", 0, 2, out table));
        Assert.Equal(2, table.Rows.Count);
        // All five documents belong to the source, so none are unassigned.
        Assert.True(model.IsUnassignedDocsEmpty());

        Delete(source);
        // Deleting the source removes its documents and leaves only the unassigned entry.
        Assert.Single(model.GetIndexedSources());
        Assert.Equal(0, Count(new AllIndexableSourceRecords(), "", 0, 100, out table));
    }

    [Fact]
    public void EditedSourceIsSavedAddedDocumentIsUnassignedAndDeletingAllKeepsIt()
    {
        Import(FolderSource());
        IndexableSourceRecord source = (IndexableSourceRecord)model.GetIndexedSources()[1];
        IndexableSourceRecord edited = FolderSource();
        edited.Query = "http://127.0.0.1/docs/";
        // The edited record replaces the stored one but keeps its ID. Closing and reopening the
        // model proves the edit was persisted.
        model.UpdateIndexableSourceRecord(source, edited);
        model.Close();
        model = new IndexModel(indexDir);
        IndexableSourceRecord read = (IndexableSourceRecord)model.GetIndexedSources()[1];
        Assert.Equal(source.ID, read.ID);
        Assert.Equal("http://127.0.0.1/docs/", read.Query);

        string extra = Path.Combine(root, "single.txt");
        File.WriteAllText(extra, "A single added document.");
        ManualResetEvent added = new ManualResetEvent(false);
        // A document added outside any source is filed under the unassigned documents.
        model.AddDocument(new Uri(extra).AbsoluteUri, delegate { added.Set(); });
        Assert.True(added.WaitOne(60000), "add did not finish");
        Assert.False(model.IsUnassignedDocsEmpty());
        DataTable table;
        Assert.Equal(1, Count(new UnassignedDocuments(), "", 0, 100, out table));
        Assert.Equal(new Uri(extra).AbsoluteUri, table.Rows[0]["URI"]);

        // re-importing the Unassigned documents reads them again; deleting "All" deletes the saved sources only
        Import(new UnassignedDocuments());
        // Re-importing the unassigned documents adds no duplicate.
        Assert.Equal(1, Count(new UnassignedDocuments(), "", 0, 100, out table));
        Delete(new AllIndexableSourceRecords());
        Assert.Single(model.GetIndexedSources());
        Assert.Equal(1, Count(new AllIndexableSourceRecords(), "", 0, 100, out table));
    }

    void Delete(IndexableSourceRecord source)
    {
        ManualResetEvent deleted = new ManualResetEvent(false);
        string lastMessage = null;
        // Completion is known only from the "Source deleted." progress text; the last message seen
        // goes into the failure text to show where it stopped.
        model.DeleteSource(source, delegate { }, delegate(string m) { lastMessage = m; if (m == "Source deleted.") deleted.Set(); });
        Assert.True(deleted.WaitOne(60000), "delete did not finish: " + lastMessage);
    }

    // After a configuration save (which AddSourceAction does before every import and test) the model's index
    // must still pass on the engine's events: the test import's columns and the server errors.
    [Fact]
    public void AfterAConfigurationSaveTheTestImportFillsItsTableAndServerErrorsReachTheReaderLog()
    {
        model.SaveConfiguration(model.Configuration);
        bool columnsFinalized = false;
        model.ImportSampleDataTableColumnsFinalized += delegate { columnsFinalized = true; };
        DataSet ds = new DataSet();
        // The invoker calls each delegate directly on this thread, so the columns event has fired
        // by the time the call returns. The sample holds one row per file.
        model.GetImportSample(FolderSource(), ds, 50, new LinkBasedImportSampler.InvokeMethod(d => d.DynamicInvoke()));
        Assert.True(columnsFinalized);
        Assert.Equal(5, ds.Tables[0].Rows.Count);

        string site = Serve("<html><body><a href=\"page.html\">page</a> <a href=\"missing.html\">missing</a></body></html>",
            "<html><head><title>Page</title></head><body>A page.</body></html>");
        ReaderExceptionLog log = new ReaderExceptionLog();
        log.Init();
        model.ReaderExceptionOccurred += log.ReaderExceptionHandler;
        Import(IndexableSourceRecordFactory.CreateRecord(SourceType.Website, site, "", "", "", ""));
        Assert.Single(log.ReaderExceptionList);
        Assert.Equal(site + "missing.html", log.ReaderExceptionList[0].Uri.AbsoluteUri);
        Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)log.ReaderExceptionList[0].Exception.Response).StatusCode);
        DataTable table;
        // The start page and page.html are indexed; missing.html is not.
        Assert.Equal(2, Count(new AllIndexableSourceRecords(), "", 0, 100, out table));
    }

    // Serves the start page and page.html on 127.0.0.1; anything else is 404.
    string Serve(string start, string page)
    {
        // Starts at a random port in 18080–19079 and steps up past any port that fails to start.
        for (int port = 18080 + new Random().Next(1000); ; port++)
        {
            server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                server.Start();
            }
            catch (HttpListenerException)
            {
                continue;
            }
            // The local copy keeps the thread bound to the listener it started with.
            HttpListener listener = server;
            new Thread(delegate()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext throws once Dispose closes the listener, which ends the
                        // thread.
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    string path = context.Request.Url.AbsolutePath;
                    string body = path == "/" ? start : path == "/page.html" ? page : null;
                    context.Response.StatusCode = body == null ? 404 : 200;
                    context.Response.ContentType = "text/html";
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
