/*
 * xUnit tests of the search engine core, each run against its own temporary index directory. They
 * cover stop list and index format detection, conversion of a 2010 index, saving and reloading XML
 * data access records, category assignment by root, extension data, plugin loading and log
 * trimming. Every Configuration comes from NewConfiguration, which reads the directory's files, so
 * tests depend only on that directory and on the static list kept by CorePlugin.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;
using Zallavio.SearchEngine;
using FSDirectory = Zallavio.SearchEngine.DA3.FS.FSDirectory;
using DeletedDocuments = Zallavio.SearchEngine.DA3.FS.DeletedDocuments;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Events;
using Zallavio.SearchEngine.Utils;

public class CoreTests : IDisposable
{
    /// <summary>
    /// The name is unique for each instance, and xUnit creates one instance for each test, so tests
    /// do not share index files.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));

    public CoreTests()
    {
        Directory.CreateDirectory(dir);
    }

    /// <summary>
    /// xUnit calls Dispose after each test, and the recursive delete removes everything the test
    /// wrote, including plugins and logs.
    /// </summary>
    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private Configuration NewConfiguration()
    {
        Configuration conf = new Configuration();
        new ConfigurationManager(dir).RetrieveConfiguration(conf);
        // With this flag set, Reader.GetStream assigns configuration.WebProxy to each request it
        // makes.
        conf.WebProxySet = true;
        return conf;
    }

    /// <summary>
    /// Stands in for a property editor: the round-trip test expects SetExtensionData to take the
    /// new value from this Value property.
    /// </summary>
    private class ValueEditor
    {
        public object Value { get; set; }
    }

    [Fact]
    public void NewIndexDirectoryGetsTheDefaultStopListAndCurrentFormat()
    {
        // An empty directory with no configuration file already counts as the current format.
        Assert.True(IndexConvertor.IsIndexFormatCurrent(dir));
        Configuration conf = NewConfiguration();
        Assert.True(File.Exists(Path.Combine(dir, "stoplist.txt")));
        Assert.Contains("the", conf.StopWords);
        // "with" must be the last stop word: if Count is N, its first occurrence is at index N-1,
        // so nothing follows it in the default list.
        Assert.Equal(conf.StopWords.Count, Array.IndexOf(conf.StopWords.ToArray(), "with") + 1);
    }

    [Fact]
    public void IndexFormatIsTakenFromTheConfigurationFile()
    {
        // A configuration file with no IndexVersion element is treated as a 2010-format index.
        File.WriteAllText(Path.Combine(dir, "configuration.xml"), "<Configuration><Logging>true</Logging></Configuration>");
        Assert.False(IndexConvertor.IsIndexFormatCurrent(dir));
        Assert.True(IndexConvertor.Isv2010IndexFormat(dir));
        // An explicit 2008 version is neither current nor 2010.
        File.WriteAllText(Path.Combine(dir, "configuration.xml"), "<Configuration><IndexVersion>2008</IndexVersion></Configuration>");
        Assert.False(IndexConvertor.IsIndexFormatCurrent(dir));
        Assert.False(IndexConvertor.Isv2010IndexFormat(dir));
    }

    [Fact]
    public void V2010IndexIsConvertedToTheCurrentFormat()
    {
        Configuration old = NewConfiguration();
        // Saving version 2010 makes the directory look like a 2010 index before any slice data is
        // written.
        old.indexVersion = 2010;
        new ConfigurationManager(dir).SaveSettings(old);
        XmlDataAccess da = new XmlDataAccess(old);
        da.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Docs", ""));
        // Builds one slice by hand: the counter supplies its id, the slice joins the collection,
        // and the collection is written before any documents go in.
        FSDirectory fs = FSDirectory.GetDirectory(dir, Configuration.indexingIOBufferSize);
        SliceCollection slices = new SliceCollection(fs, old);
        Slice slice = new Slice(fs, old, slices.IncrementSliceCounter(), 2, false);
        slices.Add(slice);
        slices.Write();
        // Ids 0 and 1 are set explicitly, so the converted index can be read both by URL and by
        // id.
        using (DWriter writer = new DWriter(slice.Id, fs, old))
        {
            foreach (string name in new[] { "a", "b" })
            {
                DocumentRecord record = new DocumentRecord("http://127.0.0.1/" + name + ".html");
                record.DocumentId = name == "a" ? 0 : 1;
                record.Title = "Title " + name;
                record.LocationCategory = da.GetLocationCategoryRecord("Docs");
                writer.AddDocument(record);
            }
        }
        Assert.True(IndexConvertor.Isv2010IndexFormat(dir));

        // Converts the directory in place. The same slice is then reopened with a fresh
        // configuration to check that the records survived.
        IndexConvertor.Convertv2010(dir);

        Assert.True(IndexConvertor.IsIndexFormatCurrent(dir));
        Configuration conf = NewConfiguration();
        DeletedDocuments deleted = new DeletedDocuments(slice);
        // The data access tables are passed in so the reader can resolve the stored location
        // category back to its name.
        using (DReader reader = new DReader(slice.Id, FSDirectory.GetDirectory(dir, 1024), deleted, conf, da.XmlLocationTable, da.XmlContentTable, da.XmlSecurityGroupTable))
        {
            DocumentRecord b = reader.GetDocument("http://127.0.0.1/b.html");
            Assert.Equal("Title b", b.Title);
            Assert.Equal("Docs", b.LocationCategory.Name);
            // No security group was assigned while writing, so the converted record must have
            // none.
            Assert.Empty(b.SecurityGroups);
            Assert.Equal("Title a", reader.GetDocument(0).Title);
        }
    }

    [Fact]
    public void EditorPropertiesAreGroupedByCategory()
    {
        // The table is keyed by category name, and each value is a list of PropertyInfo.
        Hashtable categories = ConfigurationManager.GetConfigurationProperties();
        ArrayList indexing = (ArrayList)categories["Indexing"];
        Assert.Contains(typeof(Configuration).GetProperty("URLCaseSensitive"), indexing.ToArray());
        // SmtpPassword is kept out of every category list.
        foreach (ArrayList props in categories.Values)
            Assert.DoesNotContain(typeof(Configuration).GetProperty("SmtpPassword"), props.ToArray());
    }

    [Fact]
    public void RecordsAreSavedToTheIndexDirectoryAndReadBack()
    {
        XmlDataAccess da = new XmlDataAccess(NewConfiguration());
        Assert.True(da.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Docs", "http://127.0.0.1/docs/")));
        Assert.True(da.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("Manuals")));
        Assert.True(da.AddSecurityGroup(SecurityGroupRecord.CreateSecurityGroupRecord("Staff", "http://127.0.0.1/staff/")));
        // The {0} in the result URL is stored as written; the read-back below must keep the
        // pattern unexpanded.
        IndexableSourceRecord source = IndexableSourceRecordFactory.CreateRecord(SourceType.MSSQL_DB, "Server=.", "SELECT id FROM t", "id", "http://127.0.0.1/{0}", "");
        da.AddIndexableSourceRecord(source);
        // Stores a lock mark with the current time, which the second reader sees below.
        da.MarkIndexLocked(true);

        // A second XmlDataAccess on the same directory sees only what the first one saved to disk.
        XmlDataAccess read = new XmlDataAccess(NewConfiguration());
        // Name lookup ignores case, so "docs" finds the "Docs" record.
        LocationCategoryRecord docs = read.GetLocationCategoryRecord("docs");
        // Id 1 belongs to the built-in default category, so the first added category gets id 2.
        Assert.Equal(2, docs.ID);
        Assert.Equal("http://127.0.0.1/docs/", docs.Root);
        Assert.Equal(docs, read.XmlLocationTable.GetLocationCategoryRecordFromID(2));
        Assert.Equal("Manuals", read.XmlContentTable.GetContentCategoryRecordFromID(2).Name);
        Assert.Equal("Staff", read.XmlSecurityGroupTable.GetSecurityGroupRecordFromID(2).Name);
        Assert.Equal(1, read.GetLocationCategoryRecord("default").ID);
        IndexableSourceRecord readSource = (IndexableSourceRecord)read.GetIndexableSourceRecords()[0];
        Assert.Equal(source.ID, readSource.ID);
        Assert.Equal(SourceType.MSSQL_DB, readSource.SourceType);
        Assert.Equal("SELECT id FROM t", readSource.Query);
        Assert.Equal("http://127.0.0.1/{0}", readSource.ResultURL);
        Assert.True((DateTime.Now - read.LockMarkDateTime()).TotalMinutes < 1);
        // Clearing the mark makes LockMarkDateTime report DateTime.MinValue.
        read.MarkIndexLocked(false);
        Assert.Equal(DateTime.MinValue, read.LockMarkDateTime());
    }

    [Fact]
    public void CategoryAndSecurityGroupAreAddedUpdatedAndRemoved()
    {
        XmlDataAccess da = new XmlDataAccess(NewConfiguration());
        SecurityGroupRecord group = SecurityGroupRecord.CreateSecurityGroupRecord("Staff", "");
        Assert.True(da.AddSecurityGroup(group));
        // Names are unique regardless of case, so "staff" is refused next to "Staff".
        Assert.False(da.AddSecurityGroup(SecurityGroupRecord.CreateSecurityGroupRecord("staff", "")));
        SecurityGroupRecord renamed = SecurityGroupRecord.CreateSecurityGroupRecord("Partners", "http://127.0.0.1/p/");
        // Update finds the group by ID, so copying the id onto a new record renames the existing
        // group and gives it a new root.
        renamed.ID = group.ID;
        Assert.True(da.UpdateSecurityGroup(renamed));
        Assert.Null(da.GetSecurityGroupRecord("Staff"));
        // A fresh reader shows the update reached disk and was not only changed in memory.
        Assert.Equal("http://127.0.0.1/p/", new XmlDataAccess(NewConfiguration()).GetSecurityGroupRecord("Partners").Root);
        Assert.True(da.RemoveSecurityGroup("Partners"));
        Assert.Null(new XmlDataAccess(NewConfiguration()).GetSecurityGroupRecord("Partners"));

        ContentCategoryRecord content = ContentCategoryRecord.CreateContentCategoryRecord("News");
        Assert.True(da.AddContent(content));
        Assert.True(da.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("Blog")));
        // Renaming to a name already taken ("Blog") is refused, while a free name ("Press") is
        // accepted.
        content.Name = "Blog";
        Assert.False(da.UpdateContentCategory(content));
        content.Name = "Press";
        Assert.True(da.UpdateContentCategory(content));
        Assert.True(da.RemoveContent("Press"));
        // The default content category cannot be removed.
        Assert.False(da.RemoveContent("default"));
        // Categories come back in the order they were added, default first, with News (later
        // renamed Press) gone.
        Assert.Equal(new[] { "default", "Blog" }, Names(new XmlDataAccess(NewConfiguration()).GetContentCategories()));
    }

    /// <summary>
    /// Compares records by their ToString values; the assertion above relies on these being the
    /// category names.
    /// </summary>
    private static string[] Names(ArrayList records)
    {
        string[] names = new string[records.Count];
        for (int i = 0; i < names.Length; i++)
            names[i] = records[i].ToString();
        return names;
    }

    [Fact]
    public void CategoriesAreAssignedByTheLongestMatchingRoot()
    {
        XmlDataAccess da = new XmlDataAccess(NewConfiguration());
        da.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Site", "http://127.0.0.1/"));
        da.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Docs", "http://127.0.0.1/docs/"));
        da.AddSecurityGroup(SecurityGroupRecord.CreateSecurityGroupRecord("Staff", "http://127.0.0.1/DOCS/"));
        DocumentRecord doc = new DocumentRecord("http://127.0.0.1/docs/a.html");

        // The document lies under both the Site and Docs roots, and the longer root, Docs, wins.
        // With true, a category is assigned only while the document has no other non-default one,
        // as the last three calls show.
        Assert.True(da.AutoAssignLocationCategory(doc, true));
        Assert.Equal("Docs", doc.LocationCategory.Name);
        // The DOCS root still matches the lower-case URL, so matching ignores case under this
        // configuration.
        Assert.True(da.AutoAssignSecurityGroup(doc, true));
        Assert.True(doc.SecurityGroups[0].createdToNonDefault);
        Assert.False(da.AutoAssignSecurityGroup(doc, false));
        // No content category with a root was added, so nothing is assigned.
        Assert.False(da.AutoAssignContentCategory(doc, false));

        // A non-default category blocks reassignment when the flag is true. With false, the
        // longest matching root replaces it.
        doc.LocationCategory = da.GetLocationCategoryRecord("Site");
        Assert.False(da.AutoAssignLocationCategory(doc, true));
        Assert.True(da.AutoAssignLocationCategory(doc, false));
        Assert.Equal("Docs", doc.LocationCategory.Name);
    }

    [Fact]
    public void ExtensionDataRoundTripsThroughTheEditors()
    {
        // A custom data set provider record exposes its settings as an extension data object with
        // a Parameters property.
        IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(SourceType.CustomDataSetProvider, "a.dll", "My.Provider", "id", "", "");
        object data = record.GetExtensionData();
        PropertyInfo prop = data.GetType().GetProperty("Parameters");
        // Keys are PropertyInfo objects of the extension data type, and values are editors holding
        // the new value.
        Hashtable editors = new Hashtable { { prop, new ValueEditor { Value = new Hashtable { { "Table", "Items" } } } } };
        record.SetExtensionData(editors);

        // A new record built only from the first record's ExtensionData must yield the same
        // parameter table.
        IndexableSourceRecord copy = IndexableSourceRecordFactory.CreateRecord(SourceType.CustomDataSetProvider, "", "", "", "", record.ExtensionData);
        Assert.Equal("Items", ((Hashtable)prop.GetValue(copy.GetExtensionData(), null))["Table"]);
    }

    [Fact]
    public void PluginsOfTheIndexDirectoryGetTheActionsAndLoadProblemsAreReported()
    {
        string plugins = Path.Combine(dir, "plugins");
        Directory.CreateDirectory(plugins);
        // Adds one file that is not an assembly and a copy of this test assembly, which contains
        // CorePlugin.
        File.WriteAllText(Path.Combine(plugins, "broken.dll"), "not an assembly");
        File.Copy(typeof(CoreTests).Assembly.Location, Path.Combine(plugins, "Engine.Tests.dll"));
        Configuration conf = NewConfiguration();
        // The broken file leaves the dispatcher uninitialized, and its name appears among the
        // reported problems.
        Assert.False(conf.CentralEventDispatcher.Initialized);
        Assert.Contains("broken.dll", conf.CentralEventDispatcher.InitializationProblems);

        CentralizedInternalEventNotifier notifier = new CentralizedInternalEventNotifier();
        notifier.Register(conf.CentralEventDispatcher);
        // Seen is static and shared across tests, so it is cleared just before the action is
        // raised.
        CorePlugin.Seen.Clear();
        // CorePlugin must record exactly this one action name, which shows that the copied
        // assembly was loaded despite the broken file.
        notifier.OnAction(this, new ActionEventArgs(new ActionData("text", ActionName.AfterPreviewTextRetrieved), conf));
        Assert.Equal(new object[] { ActionName.AfterPreviewTextRetrieved }, CorePlugin.Seen.ToArray());
    }

    [Fact]
    public void LogKeepsTheNewestEntriesUnderItsMaximumSize()
    {
        // Fifty entries far exceed the 1000-byte maximum, so older entries have to be dropped.
        for (int i = 0; i < 50; i++)
            Log.WriteLogEntry("Test", "entry " + i, dir, 1000);
        // The directory is fresh, so any log file found was written by this test.
        string file = Directory.GetFiles(dir, "log*.txt")[0];
        string text = File.ReadAllText(file);
        Assert.True(new FileInfo(file).Length <= 1000);
        Assert.Contains("entry 49", text);
        // The line ending keeps "entry 10" through "entry 19" from matching, so this checks only
        // that entry 1 is gone.
        Assert.DoesNotContain("entry 1" + Environment.NewLine, text);
    }
}

/// <summary>
/// Loaded as a plugin from the copied test assembly, where the dispatcher is expected to call
/// OnAction for each action.
/// </summary>
public class CorePlugin
{
    /// <summary>
    /// Static so the test can read what the plugin instance, which the dispatcher creates, has
    /// recorded.
    /// </summary>
    public static readonly ArrayList Seen = new ArrayList();

    public void OnAction(object sender, ActionEventArgs e)
    {
        Seen.Add(e.ActionData.Name);
    }
}
