/*
 * Drives the Index Manager editor screens against a temporary index directory with saved settings
 * and a folder of three small fruit text files. The constructor saves a Configuration first and
 * then opens an IndexModel on it. Dispose closes whichever model the field holds at the end, so a
 * test that reopens the model must assign it back to the field. Tests that need documents call
 * Import, which blocks until ImportFinished fires. Field reaches private screen state by
 * reflection, and Answer clicks away message boxes so a modal dialog cannot stall a test.
 * Belonging to one xUnit collection keeps these tests from running in parallel with each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2;
using Timer = System.Windows.Forms.Timer;

// The jobs of the Configuration, Locations, Contents and Security Groups screens, through the screens' own
// members and IndexModel as the screens call them.
[Collection("Index Manager window")]
public class EditorScreensTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "imtedit-" + Guid.NewGuid().ToString("N"));
    readonly string indexDir;
    readonly string folder;
    IndexModel model;

    public EditorScreensTests()
    {
        indexDir = Path.Combine(root, "index");
        folder = Path.Combine(root, "docs");
        Directory.CreateDirectory(indexDir);
        Directory.CreateDirectory(folder);
        // The settings are saved before the model opens so it loads them; WebProxySet is later
        // checked to survive a save made from the editor.
        new ConfigurationManager(indexDir).SaveSettings(new Configuration { IndexDirectory = indexDir, WebProxySet = true });
        // Each file names itself, so apple1.txt holds "The apple1 document about fruit."
        foreach (string name in new[] { "apple1", "apple2", "pear1" })
            File.WriteAllText(Path.Combine(folder, name + ".txt"), "The " + name + " document about fruit.");
        model = new IndexModel(indexDir);
    }

    public void Dispose()
    {
        model.Close();
        Directory.Delete(root, true);
    }

    string Uri(string name)
    {
        return new Uri(Path.Combine(folder, name + ".txt")).AbsoluteUri;
    }

    void Import()
    {
        ManualResetEvent finished = new ManualResetEvent(false);
        model.ImportFinished += delegate { finished.Set(); };
        // The virtual path is the folder's own file URI with a trailing slash, so documents keep
        // the file: URIs that Uri builds. The wait allows up to 60 seconds.
        model.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, folder, new Uri(folder + "/").AbsoluteUri, "", "", ""), delegate { }, delegate { });
        Assert.True(finished.WaitOne(60000), "import did not finish");
    }

    [Fact]
    public void SettingChangedInTheEditorIsSavedAndStillThereAfterReopening()
    {
        using (ConfigurationEditor screen = new ConfigurationEditor())
        {
            screen.SetModel(model);
            // The editors are keyed by the PropertyInfo of each Configuration property, which is
            // how Editor looks them up.
            Hashtable editors = screen.editorControl.GetValueEditorSet();
            IValueEditor maxLogSize = Editor(editors, "MaxLogSize"), logging = Editor(editors, "Logging"), breaking = Editor(editors, "WordBreakingCharacters");
            Assert.IsType<TextValueEditor>(maxLogSize);
            Assert.IsType<BooleanValueEditor>(logging);
            maxLogSize.Value = 4096;
            logging.Value = false;
            breaking.Value = " ,;";
            // The save handler is called directly; the values are then checked only after the
            // model is closed and reopened from disk.
            screen.saveButton_Click(null, EventArgs.Empty);
        }
        model.Close();
        model = new IndexModel(indexDir);
        Assert.Equal(4096, model.Configuration.MaxLogSize);
        Assert.False(model.Configuration.Logging);
        Assert.Equal(" ,;", model.Configuration.WordBreakingCharacters);
        Assert.True(model.Configuration.WebProxySet);
    }

    [Fact]
    public void ValueThatIsNotANumberIsRefusedAndNothingIsSet()
    {
        Configuration conf = new Configuration();
        EditorControl control = new EditorControl(conf);
        Hashtable editors = control.GetValueEditorSet();
        Editor(editors, "Logging").Value = false;
        Editor(editors, "MaxLogSize").Value = 10;
        ((TextValueEditor)Editor(editors, "MaxLogSize")).Controls.OfType<TextBox>().Single().Text = "ten";
        // Applying fails on the bad number, and Logging keeps its default of true even though its
        // editor was set to false. So no value is applied when any of them fails.
        Assert.Throws<FormatException>(() => ConfigurationEditor.ApplyValues(editors, conf));
        Assert.True(conf.Logging);
    }

    /// <summary>
    /// Theory data with one run for each screen; all three screens are handled through the
    /// Locations type.
    /// </summary>
    public static IEnumerable<object[]> Screens()
    {
        yield return new object[] { "location" };
        yield return new object[] { "content" };
        yield return new object[] { "security group" };
    }

    [Theory]
    [MemberData(nameof(Screens))]
    public void GroupIsAddedRenamedAssignedUnassignedAndDeleted(string kind)
    {
        Import();
        Locations screen = kind == "location" ? new Locations() : kind == "content" ? (Locations)new ContentsEditor() : new DocumentSecurityGroups();
        // Picks the wrapped record that matches the screen's kind, for use with GetDocs.
        Func<AttributeView, object> record = v => kind == "location" ? v.WrappedLocation : kind == "content" ? (object)v.WrappedContentCategory : v.WrappedSecurityGroup;
        screen.SetModel(model);
        CustomBindingList<AttributeView> groups = Field<CustomBindingList<AttributeView>>(screen, "groupList");
        // Every screen starts with its "default" group first in the list.
        Assert.Equal("default", groups[0].Name);

        // a new grid row, named: the group is added; renamed and given a root: the group is updated
        AttributeView group = groups.AddNew();
        group.Name = "Fruit";
        // EndNew commits the new row, which adds the group; the renames after it update the stored
        // group.
        groups.EndNew(groups.IndexOf(group));
        group.Name = "Apples";
        // The root has no trailing slash, so as a prefix it matches apple1.txt and apple2.txt but
        // not pear1.txt.
        group.Root = new Uri(Path.Combine(folder, "apple")).AbsoluteUri;
        Assert.Equal(new[] { "Apples", "default" }, Names(screen));
        // Refreshing the model's index instance lets it see what the screen saved.
        model.RefreshIndexInstance();
        Assert.Equal(group.Root, kind == "location" ? model.GetLocationCategoryRecord("Apples").Root : kind == "content" ? model.GetContentCategoryRecord("Apples").Root : model.GetSecurityGroup("Apples").Root);

        // auto-assign by URL root
        ManualResetEvent done = new ManualResetEvent(false);
        // Auto-assign runs in the background and signals completion through the callback.
        screen.AutoAssign(false, delegate { done.Set(); });
        Assert.True(done.WaitOne(60000));
        model.RefreshIndexInstance();
        Assert.Equal(new[] { Uri("apple1"), Uri("apple2") }, Documents(record(group)));
        Assert.True(screen.IsUsed(group));

        // by hand: assigned once, unassigned once
        Assert.True(screen.Assign(model.GetDocument(Uri("pear1")), group));
        // Assigning a document that is already in the group returns false and adds nothing.
        Assert.False(screen.Assign(model.GetDocument(Uri("pear1")), group), "assign twice");
        Assert.Equal(3, Documents(record(group)).Length);
        Assert.True(screen.Unassign(model.GetDocument(Uri("apple1")), group));
        // Likewise, unassigning a document that is no longer in the group returns false.
        Assert.False(screen.Unassign(model.GetDocument(Uri("apple1")), group), "unassign twice");
        Assert.Equal(new[] { Uri("apple2"), Uri("pear1") }, Documents(record(group)));

        // deleting a group in use unassigns its documents first, as the screen asks to
        screen.UnassignAll(group);
        Assert.False(screen.IsUsed(group), "used");
        Assert.Empty(Documents(record(group)));
        // Removing the row from the list deletes the group.
        groups.Remove(group);
        Assert.Equal(new[] { "default" }, Names(screen));
    }

    [Fact]
    public void EmptyOrDuplicateNameIsRefused()
    {
        Locations screen = new ContentsEditor();
        screen.SetModel(model);
        CustomBindingList<AttributeView> groups = Field<CustomBindingList<AttributeView>>(screen, "groupList");
        AttributeView group = groups.AddNew();
        group.Name = "News";
        groups.EndNew(groups.IndexOf(group));
        // Each refused change opens a message box, and Answer closes it and records its caption.
        using (Answer answer = new Answer())
        {
            // Three changes are refused: renaming to the existing "default", renaming to blank "
            // ", and naming a new row with the existing "News".
            group.Name = "default";
            group.Name = " ";
            AttributeView other = groups.AddNew();
            other.Name = "News";
            Assert.Equal(new[] { "Cannot change", "Cannot change", "Cannot change" }, answer.Seen);
        }
        Assert.Equal("News", group.Name);
        // The refused new row is not counted among the screen's groups.
        Assert.Equal(new[] { "News", "default" }, Names(screen));
    }

    [Fact]
    public void DeletingAGroupWhoseNameIsBeingEditedLeavesTheNextGroupsName()
    {
        using (Form form = new Form())
        {
            Locations screen = new Locations { Dock = DockStyle.Fill };
            form.Controls.Add(screen);
            // The form is shown so the grid has real cells and can enter edit mode.
            form.Show();
            screen.SetModel(model);
            CustomBindingList<AttributeView> groups = Field<CustomBindingList<AttributeView>>(screen, "groupList");
            foreach (string name in new[] { "A", "B" })
            {
                AttributeView group = groups.AddNew();
                group.Name = name;
                groups.EndNew(groups.IndexOf(group));
            }
            Editor editor = Field<Editor>(screen, "editor1");
            DataGridView grid = (DataGridView)typeof(Editor).GetField("grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
            grid.CurrentCell = grid.Rows[groups.IndexOf(groups.First(g => g.Name == "A"))].Cells["Name"];
            Assert.True(grid.BeginEdit(true));
            // Setting the right-clicked record stands in for the right click that the delete menu
            // acts on.
            editor.rightClickedRecord = groups.First(g => g.Name == "A");
            typeof(Editor).GetMethod("deleteMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
            // Handles the messages left by the delete before the form is disposed.
            Application.DoEvents();
        }
        model.RefreshIndexInstance();
        // B keeps its own name, so the edit pending on A's row was not written into B. The ?.
        // makes a missing B fail the comparison instead of throwing.
        Assert.Equal("B", model.GetLocationCategoryRecord("B")?.Name);
        Assert.Null(model.GetLocationCategoryRecord("A"));
    }

    string[] Names(Locations screen)
    {
        // An ordinal sort puts capitals first, so "Apples" comes before "default".
        return screen.WrapList().Select(v => v.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    string[] Documents(object group)
    {
        int total;
        // Takes up to the first 100 documents of the group; the total is ignored.
        return model.GetDocs(0, 100, group, "", false, out total).Cast<Zallavio.SearchEngine.DataAccess.DocumentRecord>().Select(d => d.Uri.AbsoluteUri).OrderBy(u => u).ToArray();
    }

    static IValueEditor Editor(Hashtable editors, string property)
    {
        return (IValueEditor)editors[typeof(Configuration).GetProperty(property)];
    }

    static T Field<T>(object o, string name)
    {
        // The field is looked up on Locations, where groupList and editor1 are declared, so the
        // helper also works on the screens derived from it.
        return (T)typeof(Locations).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    // Answers each message box that opens with its first button and notes its caption.
    sealed class Answer : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, and it keeps ticking while a modal dialog
        /// runs its own message loop.
        /// </summary>
        readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Seen = new List<string>();

        public Answer()
        {
            timer.Tick += delegate
            {
                // The list is copied first because clicking a button closes its form and changes
                // OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    Seen.Add(f.Text);
                    // Clicks the first button found in the depth-first order of All.
                    Buttons(f).First().PerformClick();
                }
            };
            timer.Start();
        }

        static IEnumerable<Control> All(Control c)
        {
            // Depth first: each control comes before its own descendants, then the next sibling.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        static IEnumerable<Button> Buttons(Form f)
        {
            return All(f).OfType<Button>();
        }

        public void Dispose()
        {
            // Disposing the timer stops it, so no dialog opened later is answered.
            timer.Dispose();
        }
    }
}
