/*
 * Drives IndexModel the way those screens do, on an index that the constructor imports from three
 * text files in a temporary folder before each test. Import and Optimize report completion through
 * an event or callback, so the tests wait on a ManualResetEvent with a one-minute limit. The
 * publish tests compare the copied file names with the index folder's files, leaving out lock
 * files. Some tests start Python SMTP and FTP servers as child processes on free loopback ports;
 * Dispose kills these servers before closing the model and deleting the folder. Other tests save
 * and reread publish and service settings, create plug-in projects, handle log files and delete
 * the index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish;

// The jobs behind the Index Manager's Search, Optimize, Publish, Windows Service, Plug-in, Logs and Delete Index
// screens, run through IndexModel on an index of three documents. Servers (FTP, SMTP) run on 127.0.0.1.
public class ToolScreensTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "imttools-" + Guid.NewGuid().ToString("N"));
    readonly string indexDir;
    readonly IndexModel model;
    readonly List<Process> servers = new List<Process>();

    public ToolScreensTests()
    {
        indexDir = Path.Combine(root, "index");
        string docs = Path.Combine(root, "docs");
        Directory.CreateDirectory(indexDir);
        Directory.CreateDirectory(docs);
        File.WriteAllText(Path.Combine(docs, "apples.txt"), "Apples grow on trees in the orchard.");
        File.WriteAllText(Path.Combine(docs, "pears.txt"), "Pears are sweet and juicy.");
        File.WriteAllText(Path.Combine(docs, "plums.txt"), "Plums are purple stone fruit.");
        model = new IndexModel(indexDir);
        model.Configuration.WebProxySet = false;
        using (ManualResetEvent finished = new ManualResetEvent(false))
        {
            model.ImportFinished += delegate { finished.Set(); };
            // The file-system source takes the docs folder and empty remaining fields; both
            // callbacks are ignored and completion is taken from ImportFinished alone.
            model.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, docs, "", "", "", ""),
                delegate { }, delegate { });
            // The one-minute wait keeps a stalled import from hanging the run, and a timeout fails
            // the constructor.
            Assert.True(finished.WaitOne(60000));
        }
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException for a process that has already exited; it is
        // ignored so the remaining servers are still stopped.
        foreach (Process server in servers)
            try { server.Kill(); server.WaitForExit(); } catch (InvalidOperationException) { }
        // Close is wrapped because one test closes the model itself; any exception is ignored so
        // the folder is still deleted.
        try { model.Close(); } catch (Exception) { }
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    [Fact]
    public void SearchFindsTheDocumentAndOptimizeFinishesWithProgress()
    {
        // orchard is only in apples.txt.
        var result = model.Search("orchard");
        Assert.Single(result);
        Assert.EndsWith("apples.txt", result[0].UriString);

        List<int> progress = new List<int>();
        string done = null;
        using (ManualResetEvent finished = new ManualResetEvent(false))
        {
            // The progress list is locked and the test waits on the event, treating both callbacks
            // as coming from another thread.
            model.Optimize(delegate(int percent, int total, string text) { lock (progress) progress.Add(percent); },
                delegate(string message) { done = message; finished.Set(); });
            Assert.True(finished.WaitOne(60000));
        }
        Assert.Equal("Optimized successfully.", done);
        // The last reported percentage must be 100, and the index must still answer searches after
        // optimizing.
        Assert.Equal(100, progress.Last());
        Assert.Single(model.Search("purple"));
    }

    [Fact]
    public void PublishToAFolderCopiesTheIndexAndMailsTheLog()
    {
        string target = Path.Combine(root, "published");
        Directory.CreateDirectory(target);
        int smtpPort = FreePort();
        // Python's smtpd DebuggingServer prints each mail it receives to standard output, and -u
        // keeps that output unbuffered so lines reach the handler at once.
        Process smtp = StartServer(smtpPort, "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + smtpPort);
        StringBuilder mail = new StringBuilder();
        smtp.OutputDataReceived += (s, e) => { lock (mail) mail.AppendLine(e.Data); };
        smtp.BeginOutputReadLine();
        // Accepts is polled until the server listens, for up to ten seconds.
        Assert.True(SpinWait.SpinUntil(() => Accepts(smtpPort), 10000));
        model.Configuration.SmtpMailServer = "127.0.0.1";
        model.Configuration.SmtpServerPort = smtpPort;
        model.Configuration.SmtpEmailFrom = "imt@localhost";
        model.Configuration.SmtpEmailTo = "admin@localhost";

        List<string> log = new List<string>();
        // With the flag true, the test expects the publish log to be mailed through the SMTP
        // settings above.
        model.Publish(target, log.Add, true, null);

        // The target must hold exactly the index files, lock files aside.
        Assert.Equal(IndexFileNames(), Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Contains(log, line => line.StartsWith("Copying "));
        // Mail arrives asynchronously, so the captured output is polled under its lock until a
        // Copying line shows up.
        Assert.True(SpinWait.SpinUntil(() => { lock (mail) return mail.ToString().Contains("Copying "); }, 10000));
        Assert.Contains("admin@localhost", mail.ToString());
    }

    [Fact]
    public void RepublishToAFolderSkipsTheFilesAlreadyThere()
    {
        string target = Path.Combine(root, "published");
        Directory.CreateDirectory(target);
        model.Publish(target, delegate { }, false, null);
        // The uploader lists the names already in the target. When that list goes back to Publish,
        // every file counts as present and nothing is copied or logged.
        string[] there = new FileSysUploader(indexDir, target, delegate { }).GetRemoteIndexDirectoryList();
        Assert.Equal(IndexFileNames(), there.OrderBy(n => n));

        List<string> log = new List<string>();
        model.Publish(target, log.Add, false, there);
        Assert.Empty(log);
    }

    [Fact]
    public void PublishToALocalFtpServerUploadsTheIndex()
    {
        string served = Path.Combine(root, "ftp");
        Directory.CreateDirectory(Path.Combine(served, "search"));
        int port = FreePort();
        // The FTP server listens on the loopback port with write access to the served folder, for
        // the user that the publish call logs in as.
        StartServer(port, "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + served + " -u publisher -P secret");
        Assert.True(SpinWait.SpinUntil(() => Accepts(port), 10000));

        List<string> log = new List<string>();
        // search is the remote folder created beneath the served root.
        model.Publish("127.0.0.1", port, "search", "publisher", "secret", log.Add, false, null);

        Assert.Equal(IndexFileNames(), Directory.GetFiles(Path.Combine(served, "search")).Select(Path.GetFileName).OrderBy(n => n));
        Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void PublishSettingsAreSavedAndReadBack()
    {
        model.SavePublishCfgInfo("/srv/search/index", true, "http://127.0.0.1/search");
        // Settings come back as strings, with the target kind first and the flag as TRUE or FALSE.
        Assert.Equal(new[] { "FILESYS", "/srv/search/index", "TRUE", "http://127.0.0.1/search" }, model.GetPublishConfigInfo());

        model.SavePublishCfgInfo("127.0.0.1", 2121, "search", "publisher", "secret", false, "");
        Assert.Equal(new[] { "FTP", "127.0.0.1", "2121", "search", "publisher", "secret", "FALSE", "" }, model.GetPublishConfigInfo());
        // The FTP password is read back in plain form, yet it must not appear as plain text in the
        // settings file.
        Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(indexDir, "publishSettings.cfg")));
    }

    [Fact]
    public void ServiceSettingsAreSavedAndReadBack()
    {
        Configuration conf = model.Configuration;
        conf.ServiceRebuildFrequency = 7;
        conf.ServiceRebuildHour = 23;
        conf.ServiceWillOptimizeIndex = false;
        conf.ServiceWillSendEmailLog = true;
        conf.SmtpMailServer = "mail.example.test";
        conf.SmtpServerPort = 587;
        // The SMTP password is stored encrypted and decrypted only for the comparison.
        conf.SmtpPassword = SSTCryptographer.Encrypt("secret");
        model.SaveConfiguration(conf);
        model.TriggerServiceNow();
        // The model is closed so that a new IndexModel on the same folder reads the saved
        // configuration from disk.
        model.Close();

        IndexModel reopened = new IndexModel(indexDir);
        Configuration read = reopened.Configuration;
        reopened.Close();
        Assert.Equal(new object[] { 7, 23, false, true, "mail.example.test", 587, "secret" },
            new object[] { read.ServiceRebuildFrequency, read.ServiceRebuildHour, read.ServiceWillOptimizeIndex, read.ServiceWillSendEmailLog,
                read.SmtpMailServer, read.SmtpServerPort, SSTCryptographer.Decrypt(read.SmtpPassword) });
        // TriggerServiceNow leaves a marker file in the index folder.
        Assert.True(File.Exists(Path.Combine(indexDir, "TRIGGER_SERVICE_NOW")));

        Zallavio.SearchEngine.WindowsService.Configuration service = new Zallavio.SearchEngine.WindowsService.Configuration();
        // The service's directory list reaches beyond this test, so it is kept here and restored
        // in finally, as an empty array when it was null.
        string[] before = service.GetIndexDirectories();
        try
        {
            service.SetIndexDirectories(new[] { indexDir, "/srv/other" });
            Assert.Equal(new[] { indexDir, "/srv/other" }, new Zallavio.SearchEngine.WindowsService.Configuration().GetIndexDirectories());
        }
        finally
        {
            service.SetIndexDirectories(before ?? new string[0]);
        }
    }

    [Fact]
    public void PluginProjectsAreCreatedWithTheEngineNameAndFrameworkFilledIn()
    {
        string problem = null;
        // IsPluginOK must report true before any projects are created.
        Assert.True(model.IsPluginOK(ref problem));
        foreach (string language in new[] { "CSharp", "VB" })
        {
            string dir = Path.Combine(root, language);
            Directory.CreateDirectory(dir);
            model.CreatePluginProject(dir, language);
            // Each language folder must hold exactly one project file matching Plugin.*proj and
            // one source file matching Plugin.??, and that source file must contain OnAction.
            string project = File.ReadAllText(Directory.GetFiles(dir, "Plugin.*proj").Single());
            Assert.Contains("<Reference Include=\"Zallavio.SearchEngine\">", project);
            Assert.Contains("<TargetFrameworkVersion>v4.8</TargetFrameworkVersion>", project);
            Assert.DoesNotContain("Zallavio2", project);
            Assert.Contains("OnAction", File.ReadAllText(Directory.GetFiles(dir, "Plugin.??").Single()));
        }
    }

    [Fact]
    public void LogFilesAreListedByNameReadAndDeleted()
    {
        File.WriteAllText(Path.Combine(indexDir, "importlog.txt"), "Imported 3 documents.");
        Assert.Contains("importlog.txt", model.GetLogFilenames());
        // Listed names are bare .txt file names, not paths, and no stop list is among them.
        Assert.DoesNotContain(model.GetLogFilenames(), name => name.Contains("stoplist") || !name.EndsWith(".txt") || Path.IsPathRooted(name));
        Assert.Equal("Imported 3 documents.", model.GetLogContent("importlog.txt"));
        model.DeleteLogFile("importlog.txt");
        Assert.DoesNotContain("importlog.txt", model.GetLogFilenames());
    }

    [Fact]
    public void DeleteIndexDropsTheDocumentsAndOnRequestTheConfiguration()
    {
        bool sourcesInvalidated = false;
        model.SourceListInvalidated += delegate { sourcesInvalidated = true; };
        // With false the documents go and SourceListInvalidated is raised, but files remain in the
        // folder; with true some of those files are removed too.
        model.DeleteIndexFiles(false);
        Assert.Empty(model.Search("orchard"));
        Assert.True(sourcesInvalidated);
        string[] kept = Directory.GetFiles(indexDir);
        Assert.NotEmpty(kept);

        model.DeleteIndexFiles(true);
        Assert.True(Directory.GetFiles(indexDir).Length < kept.Length);
    }

    private string[] IndexFileNames()
    {
        // Names containing lock in any case are left out; the publish tests compare target folders
        // against this sorted list.
        return Directory.GetFiles(indexDir).Select(Path.GetFileName).Where(n => !n.ToLower().Contains("lock")).OrderBy(n => n).ToArray();
    }

    private Process StartServer(int port, string arguments)
    {
        // Output is redirected so the SMTP test can read it, and each process is recorded for
        // Dispose to kill.
        Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        servers.Add(server);
        return server;
    }

    private static int FreePort()
    {
        // Port 0 makes the system choose a free port, which is read and then released for the
        // server to bind.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static bool Accepts(int port)
    {
        try
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
                return true;
        }
        catch (SocketException)
        {
            // A failed connect sleeps 100 ms so SpinUntil polls at a steady pace instead of in a
            // tight loop.
            Thread.Sleep(100);
            return false;
        }
    }
}
