using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Menu;

// The Index Manager Tool's main window under Xvfb: its dialogs are answered by clicking their buttons.
[Collection("Index Manager window")]
public class IndexManagerTests : IDisposable
{
    const string HistoryFile = "indexDirectoryHistory.txt";
    readonly string root = Path.Combine(Path.GetTempPath(), "imt-" + Guid.NewGuid().ToString("N"));
    readonly List<string> savedHistory = new List<string>(new IsolatedStorageDataSource(HistoryFile));

    public void Dispose()
    {
        IsolatedStorageDataSource history = new IsolatedStorageDataSource(HistoryFile);
        history.Clear();
        history.AddRange(savedHistory);
        history.Close();
        if (Directory.Exists(root))
            Directory.Delete(root, true);
    }

    [Fact]
    public void MissingIndexFolderIsCreatedOnRequestOpenedAndOfferedFromHistoryOnNextStart()
    {
        string dir = Path.Combine(root, "index");
        using (Answer answer = new Answer("OK", "Yes"))
        using (MainForm form = new MainForm())
        {
            form.presetIndexDir = dir;
            Assert.Equal(new[] { "NagForm", "Create directory?" }, answer.Seen);
            Assert.True(Directory.Exists(dir));
            Assert.Equal(dir, Field<IndexModel>(form, "model").Configuration.IndexDirectory);
        }
        using (new Answer("OK"))
        using (MainForm form = new MainForm())
            Assert.Equal(dir, Field<ComboBox>(form, "cb_indexDirectory").Text);
    }

    [Fact]
    public void RefusingToCreateTheFolderOpensNothing()
    {
        string dir = Path.Combine(root, "refused");
        using (new Answer("OK", "No"))
        using (MainForm form = new MainForm())
        {
            form.presetIndexDir = dir;
            Assert.False(Directory.Exists(dir));
            Assert.Null(Field<IndexModel>(form, "model"));
        }
    }

    [Fact]
    public void LockedIndexShowsItsUnlockPanelAndOpensAfterUnlock()
    {
        string dir = Path.Combine(root, "locked");
        Directory.CreateDirectory(dir);
        IndexModel holder = new IndexModel(dir);
        using (new Answer("OK"))
        using (MainForm form = new MainForm())
        {
            form.presetIndexDir = dir;
            LockedIDUserControl locked = Field<LockedIDUserControl>(form, "lockedUserControl");
            Assert.True(locked.Visible);
            Assert.Equal(dir, locked.LockedDirectory);
            Assert.Null(Field<IndexModel>(form, "model"));

            Field<Button>(locked, "bt_unlock").PerformClick();
            Assert.False(locked.Visible);
            Assert.Equal(dir, Field<IndexModel>(form, "model").Configuration.IndexDirectory);
        }
    }

    [Fact]
    public void LeavingAScreenWithUnsavedChangesAsksToSaveAndCancelVetoesIt()
    {
        using (VerticalMenuBar bar = new VerticalMenuBar())
        {
            UnsavedScreen screen = new UnsavedScreen();
            bar.AddMenuItem("Screen", "Logs", true, screen);
            bool cancel = false;
            using (new Answer("Cancel"))
                bar.DeactivateActiveMenuItem(ref cancel);
            Assert.True(cancel);
            Assert.Equal(0, screen.Saves);
            cancel = false;
            using (new Answer("Yes"))
                bar.DeactivateActiveMenuItem(ref cancel);
            Assert.False(cancel);
            Assert.Equal(1, screen.Saves);
        }
    }

    class UnsavedScreen : ContentControl
    {
        public int Saves;
        public UnsavedScreen() { dirty = true; }
        protected override bool Save() { Saves++; dirty = false; return true; }
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    // Clicks the first of the given buttons on each modal dialog that opens, and notes the dialog (its caption, or its class).
    sealed class Answer : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Seen = new List<string>();

        public Answer(params string[] buttons)
        {
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    Button b = Buttons(f).FirstOrDefault(x => buttons.Contains(x.Text.Replace("&", "")));
                    if (b == null)
                        continue;
                    Seen.Add(f is NagForm ? "NagForm" : f.Text);
                    b.PerformClick();
                }
            };
            timer.Start();
        }

        static IEnumerable<Button> Buttons(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => (x is Button ? new[] { (Button)x } : new Button[0]).Concat(Buttons(x)));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
