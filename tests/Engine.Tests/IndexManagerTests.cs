/*
 * Drives the index manager's main window and its menu bar through the states the UI offers: a
 * missing folder, a refused folder, a trial with no sources, a locked index, an index in an older
 * format, a failed import, and unsaved changes. Setting presetIndexDir opens an index, and the
 * asserts right after it expect that work to be done. Each modal dialog is answered by an Answer,
 * whose timer clicks a named button and records the dialog. Private state is read back through
 * Field. The instance snapshots the isolated-storage folder history when it is built and restores
 * it in Dispose, so the tests leave the user's history as they found it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Menu;

// The Index Manager Tool's main window under Xvfb: its dialogs are answered by clicking their buttons.
[Collection("Index Manager window")]
public class IndexManagerTests : IDisposable
{
    const string HistoryFile = "indexDirectoryHistory.txt";
    /// <summary>
    /// A fresh folder for each test instance, deleted with all its contents in Dispose.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "imt-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Filled from the history store when the instance is constructed, before the test body changes
    /// it, so Dispose can put back exactly these entries.
    /// </summary>
    readonly List<string> savedHistory = new List<string>(new IsolatedStorageDataSource(HistoryFile));

    public void Dispose()
    {
        // The stored history is cleared and refilled from the snapshot, which drops any folder the
        // test added.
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
        // The asserted order of Seen shows the trial nag is answered before the folder-creation
        // prompt; "Yes" agrees to create the folder.
        using (Answer answer = new Answer("OK", "Yes"))
        using (MainForm form = new MainForm())
        {
            // Nothing is shown, so the only dialogs expected are the two answered above.
            form.presetIndexDir = dir;
            Assert.Equal(new[] { "NagForm", "Create directory?" }, answer.Seen);
            Assert.True(Directory.Exists(dir));
            Assert.Equal(dir, Field<IndexModel>(form, "model").Configuration.IndexDirectory);
        }
        // Only "OK" is given, so a creation prompt would stay open. The first form has already
        // been disposed, and its folder now comes back as the combo box text.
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
            // After "No", no model is opened, and the folder stays absent.
            Assert.Null(Field<IndexModel>(form, "model"));
        }
    }

    [Fact]
    public void WithNoIndexSourcesAsksForOneAndAtTrialTheProItemsShowTheProOnlyPanel()
    {
        string dir = Path.Combine(root, "trial");
        Directory.CreateDirectory(dir);
        using (new Answer("OK"))
        using (MainForm form = new MainForm())
        {
            // Showing the form is needed because Visible reads false for any control whose parent
            // is not shown.
            form.Show();
            SplitContainer split = Field<SplitContainer>(form, "sc_mainSplitContainer");
            // Before any index is chosen, the panel's first control shows its please-select part
            // and hides the options.
            Assert.True(Field<Control>(split.Panel2.Controls[0], "pleaseSelect").Visible);
            Assert.False(Field<Control>(split.Panel2.Controls[0], "optionsPanel1").Visible);

            form.presetIndexDir = dir;
            List<string> proOnly = new List<string>();
            foreach (TabLeftItem item in Field<List<TabLeftItem>>(Field<VerticalMenuBar>(form, "verticalMenuBar"), "menuItems").Where(i => i.Label != "Help")) // Help hands its address to the browser
            {
                // Invokes the protected OnClick through reflection, which runs the item's click
                // handling without real mouse input.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
                // A trial item swaps in the pro-only panel; any other item must show its own
                // content control.
                if (split.Panel2.Controls[0] is ProOnlyUserControl)
                    proOnly.Add(item.Label);
                else
                    Assert.Same(item.ContentControl, split.Panel2.Controls[0]);
            }
            // Exactly these four items, in menu order, show the pro-only panel.
            Assert.Equal(new[] { "Locations", "Contents", "Security Groups", "Windows Service" }, proOnly);
        }
    }

    [Fact]
    public void LockedIndexShowsItsUnlockPanelAndOpensAfterUnlock()
    {
        string dir = Path.Combine(root, "locked");
        Directory.CreateDirectory(dir);
        // A second model held open on the folder makes the form find the index locked.
        IndexModel holder = new IndexModel(dir);
        using (new Answer("OK"))
        using (MainForm form = new MainForm())
        {
            form.Show();
            form.presetIndexDir = dir;
            LockedIDUserControl locked = Field<LockedIDUserControl>(form, "lockedUserControl");
            Assert.True(locked.Visible);
            Assert.Equal(dir, locked.LockedDirectory);
            Assert.Null(Field<IndexModel>(form, "model"));

            // After unlock, the panel hides and the form opens the same folder despite the holder.
            Field<Button>(locked, "bt_unlock").PerformClick();
            Assert.False(locked.Visible);
            Assert.Equal(dir, Field<IndexModel>(form, "model").Configuration.IndexDirectory);
        }
    }

    [Fact]
    public void V2010IndexIsOpenedOnlyAfterTheOfferedConversion()
    {
        string dir = Path.Combine(root, "v2010"), previous = Path.Combine(root, "previous");
        Directory.CreateDirectory(dir);
        Directory.CreateDirectory(previous);
        // This minimal configuration is not in the current format, so opening the folder offers a
        // conversion; its Logging value is checked after conversion.
        File.WriteAllText(Path.Combine(dir, "configuration.xml"), "<Configuration><Logging>true</Logging></Configuration>");
        // Not in a using block: it must be disposed before the "Yes" answer starts. If it were
        // still running, its "No" could also answer the second conversion prompt.
        Answer refuse = new Answer("OK", "No");
        using (MainForm form = new MainForm())
        {
            // Opening another index first gives the form a model to fall back to when the
            // conversion is refused.
            form.presetIndexDir = previous;
            form.presetIndexDir = dir;
            refuse.Dispose();
            // The refusal is followed by a "Cannot open" message box, and the previous index is
            // opened again.
            Assert.Equal(new[] { "NagForm", "Convert index to current version?", "Cannot open" }, refuse.Seen);
            IndexModel reopened = Field<IndexModel>(form, "model");
            Assert.Equal(previous, reopened.Configuration.IndexDirectory);
            TabLeftItem item = Field<List<TabLeftItem>>(Field<VerticalMenuBar>(form, "verticalMenuBar"), "menuItems")[0];
            // The first screen holds the very model that was reopened, so the fallback reached the
            // screens too.
            Assert.Same(reopened, Field<IndexModel>(item.ContentControl, "model"));

            using (new Answer("Yes"))
                form.presetIndexDir = dir;
            Assert.True(IndexConvertor.IsIndexFormatCurrent(dir));
            // The Logging value written above survives the conversion.
            Assert.True(Field<IndexModel>(form, "model").Configuration.Logging);
        }
    }

    [Fact]
    public void ImportErrorIsShownInAMessageBox()
    {
        string dir = Path.Combine(root, "errors"), file = Path.Combine(root, "gone.txt");
        Directory.CreateDirectory(dir);
        File.WriteAllText(file, "soon gone");
        using (Answer answer = new Answer("OK"))
        using (MainForm form = new MainForm())
        {
            form.Show();
            form.presetIndexDir = dir;
            IndexModel model = Field<IndexModel>(form, "model");
            // With the threshold at 1, the one unreadable document is expected to bring up the
            // error box.
            model.Configuration.ReaderExceptionsThreshold = 1;
            bool added = false, finished = false;
            model.AddDocument(new Uri(file).AbsoluteUri, delegate { added = true; });
            // Pumping is needed because the callbacks and the Answer timer run only while the
            // message loop turns.
            Pump(() => added);
            File.Delete(file);
            model.ImportFinished += delegate { finished = true; };
            model.Import(new UnassignedDocuments(), delegate { }, delegate { });
            // Seen[0] is the nag, so a second entry is the error box. The deleted file makes the
            // re-import of the unassigned documents fail.
            Pump(() => finished && answer.Seen.Count > 1);
            Assert.Contains("could not be read", answer.Seen[1]);
        }
    }

    static void Pump(Func<bool> done)
    {
        // At most 200 rounds of 50 ms, about 10 seconds. On timeout it returns anyway and the
        // caller's asserts fail.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(50);
        }
    }

    [Fact]
    public void LeavingAScreenWithUnsavedChangesAsksToSaveAndCancelVetoesIt()
    {
        using (VerticalMenuBar bar = new VerticalMenuBar())
        {
            UnsavedScreen screen = new UnsavedScreen();
            // The screen is registered with a true flag, which the deactivations below depend on
            // to find it active.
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
        /// <summary>
        /// Marked dirty from the start, so leaving it always prompts. Save counts each call and
        /// clears the flag.
        /// </summary>
        public UnsavedScreen() { dirty = true; }
        protected override bool Save() { Saves++; dirty = false; return true; }
    }

    static T Field<T>(object o, string name)
    {
        // Looks only at fields declared on the runtime type, so a private field of a base class is
        // not found. A wrong name gives a null FieldInfo and a NullReferenceException; a wrong T
        // gives an InvalidCastException.
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    // Clicks the first of the given buttons on each modal dialog that opens, and notes the dialog: its caption,
    // or the text of a message box without one (Mono's MessageBoxForm), or NagForm.
    sealed class Answer : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread whenever messages are pumped, including
        /// inside a modal dialog's own loop, which is how it reaches open dialogs.
        /// </summary>
        readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Seen = new List<string>();

        public Answer(params string[] buttons)
        {
            timer.Tick += delegate
            {
                // The snapshot is needed because clicking a button closes its form and changes
                // OpenForms mid-loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    // The first button found in tree order whose text, with '&' mnemonic markers
                    // removed, is any one of the given names.
                    Button b = Buttons(f).FirstOrDefault(x => buttons.Contains(x.Text.Replace("&", "")));
                    // A dialog with no matching button is left open for a later tick or another
                    // Answer.
                    if (b == null)
                        continue;
                    Seen.Add(f is NagForm ? "NagForm" : f.Text.Length > 0 ? f.Text : Field<string>(f, "msgbox_text"));
                    b.PerformClick();
                }
            };
            timer.Start();
        }

        static IEnumerable<Button> Buttons(Control c)
        {
            // Depth-first: a control's direct button comes before any button nested inside it.
            return c.Controls.Cast<Control>().SelectMany(x => (x is Button ? new[] { (Button)x } : new Button[0]).Concat(Buttons(x)));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
