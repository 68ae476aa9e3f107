/*
 * Paged, filtered document grid for the record last passed to ShowDocuments. LoadPage snapshots
 * the record, filter and page, and a thread-pool worker fetches up to 100 rows through the model
 * query matching the record's type. The worker then posts the result to ShowPage on the UI thread.
 * A generation counter, bumped by every load and by Reset, lets stale loads be skipped before
 * querying and discarded before display. Paging reuses the last count, while filtering, removing
 * documents and showing a new record recount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// The documents of a source, location, content category or security group, a page at a time, with a filter
    /// and the count. A double click shows a document; the context menu shows or removes the selected documents.
    /// Loads on a worker thread; every member may be called from any thread.
    /// </summary>
    [ToolboxItem(false)]
    public class DocumentList : UserControl
    {
        /// <summary>
        /// Page p covers rows p*100 up to (p+1)*100, so page 2 asks for rows 200 to 300.
        /// </summary>
        private const int pageSize = 100;
        /// <summary>
        /// Static, so it is shared by every DocumentList: only one of them queries the model at a
        /// time, and a stale load waiting here is dropped once it gets the lock.
        /// </summary>
        private static readonly object loadLock = new object();

        private IndexModel model;
        private object source;
        /// <summary>
        /// The filter last applied with the Filter button or Enter; editing the text box alone does
        /// not change it.
        /// </summary>
        private string filter = "";
        private int page = 0;
        /// <summary>
        /// Kept from the last load that counted; paging loads reuse it instead of recounting.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// Incremented on the UI thread by each LoadPage and Reset; a worker whose captured number
        /// no longer matches drops its work.
        /// </summary>
        private int loadGeneration = 0;
        private bool dirty = false;
        /// <summary>
        /// Set when a load is requested before the handle exists; OnHandleCreated then runs that
        /// load with a count.
        /// </summary>
        private bool loadPending = false;

        private Panel topPanel;
        private Label headerLabel;
        private Label filterLabel;
        private TextBox filterTB;
        private Button filterBT;
        private Label countLabel;
        private Button previousBT;
        private Button nextBT;
        private DataGridView grid;
        private ContextMenuStrip gridMenu;

        public DocumentList()
        {
            InitializeComponent();
        }

        /// <summary>True when the index changed since the list was last loaded.</summary>
        public bool DocumentListIsDirty
        {
            get { return dirty; }
        }

        public void SetModel(IndexModel model)
        {
            // Unsubscribes from the previous model first, so invalidations from an old index no
            // longer mark this list dirty.
            if (this.model != null)
                this.model.DocumentListInvalidated -= new EventHandler(model_DocumentListInvalidated);
            this.model = model;
            if (model != null)
                model.DocumentListInvalidated += new EventHandler(model_DocumentListInvalidated);
            Reset();
        }

        private void model_DocumentListInvalidated(object sender, EventArgs e)
        {
            dirty = true;
        }

        /// <summary>Empties the list and its filter.</summary>
        public void Reset()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Reset));
                return;
            }
            // Bumping the generation makes any load still in flight skip its query or discard its
            // result.
            loadGeneration++;
            source = null;
            filter = "";
            page = 0;
            totalCount = 0;
            filterTB.Text = "";
            headerLabel.Text = "";
            countLabel.Text = "";
            grid.DataSource = null;
            previousBT.Enabled = nextBT.Enabled = false;
        }

        public void ShowDocuments(IndexableSourceRecord record)
        {
            // AllIndexableSourceRecords gets a fixed header and other sources get their ToString
            // text. A null record gives an empty header and, since LoadPage needs a source, loads
            // nothing.
            Show(record, record == null ? "" : (record is AllIndexableSourceRecords ? "All sources" : record.ToString()));
        }

        public void ShowDocuments(LocationCategoryRecord record)
        {
            Show(record, record == null ? "" : "Location: " + record.Name);
        }

        public void ShowDocuments(ContentCategoryRecord record)
        {
            Show(record, record == null ? "" : "Content: " + record.Name);
        }

        public void ShowDocuments(SecurityGroupRecord record)
        {
            Show(record, record == null ? "" : "Security group: " + record.Name);
        }

        private void Show(object record, string header)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, string>(Show), record, header);
                return;
            }
            source = record;
            page = 0;
            headerLabel.Text = header;
            LoadPage(true);
        }

        /// <summary>Reloads the documents shown, from the first page if resetPage, counting them again if recount.</summary>
        public void UpdateView(bool resetPage, bool recount)
        {
            if (InvokeRequired)
            {
                // Unlike Show, this posts itself with BeginInvoke, so a caller on another thread
                // returns before the reload starts.
                BeginInvoke(new Action<bool, bool>(UpdateView), resetPage, recount);
                return;
            }
            if (resetPage)
                page = 0;
            LoadPage(recount);
        }

        /// <summary>The URIs of the selected documents.</summary>
        public IEnumerable<string> GetSelectedDocuments()
        {
            List<string> uris = new List<string>();
            foreach (DataGridViewRow row in grid.SelectedRows)
                uris.Add(row.Cells["URI"].Value.ToString());
            return uris;
        }

        private void LoadPage(bool getCount)
        {
            if (model == null || source == null)
                return;
            if (!IsHandleCreated)
            {
                loadPending = true;
                return;
            }
            // Everything the worker uses is copied into locals on the UI thread, so later clicks
            // that change page, filter or source cannot alter a load already queued.
            int generation = ++loadGeneration;
            IndexModel loadModel = model;
            object loadSource = source;
            string loadFilter = filter;
            int from = page * pageSize;
            countLabel.Text = "Loading...";
            loadModel.CancelGetDocs();

            ThreadPool.QueueUserWorkItem(delegate
            {
                DataTable table = null;
                int total = -1;
                string error = null;
                lock (loadLock)
                {
                    // Checked inside the lock: a LoadPage or Reset since this load was queued
                    // means its result would be thrown away, so the query is skipped.
                    if (generation != loadGeneration)
                        return;
                    try
                    {
                        table = GetDocuments(loadModel, loadSource, from, from + pageSize, loadFilter, getCount, out total);
                    }
                    catch (Exception ex)
                    {
                        // Any exception becomes an error message for ShowPage instead of escaping
                        // the worker thread.
                        error = ex.Message;
                    }
                }
                try
                {
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        // Checked again on the UI thread, because a newer load or Reset can start
                        // while the query runs; only the latest load reaches the grid.
                        if (generation == loadGeneration)
                            ShowPage(table, getCount, total, error);
                    }));
                }
                catch (InvalidOperationException)
                {
                    // the control was disposed meanwhile
                }
            });
        }

        private static DataTable GetDocuments(IndexModel model, object source, int from, int to, string filter, bool getCount, out int total)
        {
            if (source is IndexableSourceRecord)
                return model.GetDocuments((IndexableSourceRecord)source, from, to, filter, getCount, out total);
            if (source is SecurityGroupRecord)
                return model.GetDocuments((SecurityGroupRecord)source, from, to, filter, getCount, out total);
            if (source is LocationCategoryRecord)
                return model.GetDocuments((LocationCategoryRecord)source, from, to, filter, getCount, out total);
            return model.GetDocuments((ContentCategoryRecord)source, from, to, filter, getCount, out total);
        }

        private void ShowPage(DataTable table, bool getCount, int total, string error)
        {
            // The list counts as fresh after any completed load, including a failed one.
            dirty = false;
            if (error != null)
            {
                grid.DataSource = null;
                countLabel.Text = "Could not read the documents: " + error;
                return;
            }
            if (getCount)
                totalCount = total;
            grid.DataSource = table;
            foreach (DataGridViewColumn column in grid.Columns)
                column.Width = column.Name == "URI" ? 320 : 140;

            // Ceiling division with at least one page. For example, 250 documents give (250 + 99)
            // / 100 = 3 pages and the text "page 1 of 3"; 100 documents give 1 page and 0
            // documents also give 1, so neither shows page text.
            int pages = Math.Max(1, (totalCount + pageSize - 1) / pageSize);
            countLabel.Text = totalCount + (totalCount == 1 ? " document" : " documents")
                + (pages > 1 ? "  (page " + (page + 1) + " of " + pages + ")" : "");
            previousBT.Enabled = page > 0;
            // With 3 pages, Next is enabled on pages 0 and 1 only, and Previous on pages 1 and 2.
            nextBT.Enabled = page + 1 < pages;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (loadPending)
            {
                loadPending = false;
                LoadPage(true);
            }
        }

        private void filterBT_Click(object sender, EventArgs e)
        {
            filter = filterTB.Text.Trim();
            UpdateView(true, true);
        }

        private void filterTB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Stops the Enter key from reaching the text box, then applies the filter as the
                // button would.
                e.SuppressKeyPress = true;
                filterBT_Click(sender, e);
            }
        }

        private void previousBT_Click(object sender, EventArgs e)
        {
            page--;
            LoadPage(false);
        }

        private void nextBT_Click(object sender, EventArgs e)
        {
            page++;
            LoadPage(false);
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
                ShowDocument(grid.Rows[e.RowIndex].Cells["URI"].Value.ToString());
        }

        private void ShowDocument(string uri)
        {
            new ShowDocumentAction(ParentForm, model, uri).Start();
        }

        private void grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click on an unselected row makes it the only selection, so the context menu
            // acts on the clicked row. A right click inside an existing selection keeps the whole
            // selection.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && !grid.Rows[e.RowIndex].Selected)
            {
                grid.ClearSelection();
                grid.Rows[e.RowIndex].Selected = true;
            }
        }

        private void showMenuItem_Click(object sender, EventArgs e)
        {
            // Only the first URI returned is shown, even when several rows are selected.
            foreach (string uri in GetSelectedDocuments())
            {
                ShowDocument(uri);
                break;
            }
        }

        private void removeMenuItem_Click(object sender, EventArgs e)
        {
            List<string> uris = new List<string>(GetSelectedDocuments());
            if (uris.Count == 0)
                return;
            if (MessageBox.Show(ParentForm, "Remove the " + uris.Count + " selected document(s) from the index?", "Remove documents",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            model.RemoveDocuments(uris);
            // Keeps the current page but recounts, because the total has changed.
            UpdateView(false, true);
        }

        private void gridMenu_Opening(object sender, CancelEventArgs e)
        {
            // The menu does not open without a selected row, so its items act only when rows are
            // selected.
            e.Cancel = grid.SelectedRows.Count == 0;
        }

        private void InitializeComponent()
        {
            this.topPanel = new Panel();
            this.headerLabel = new Label();
            this.filterLabel = new Label();
            this.filterTB = new TextBox();
            this.filterBT = new Button();
            this.countLabel = new Label();
            this.previousBT = new Button();
            this.nextBT = new Button();
            this.grid = new DataGridView();
            this.gridMenu = new ContextMenuStrip();
            this.topPanel.SuspendLayout();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.headerLabel);
            this.topPanel.Controls.Add(this.filterLabel);
            this.topPanel.Controls.Add(this.filterTB);
            this.topPanel.Controls.Add(this.filterBT);
            this.topPanel.Controls.Add(this.countLabel);
            this.topPanel.Controls.Add(this.previousBT);
            this.topPanel.Controls.Add(this.nextBT);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(928, 58);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoEllipsis = true;
            this.headerLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.headerLabel.ForeColor = Color.FromArgb(48, 72, 112);
            this.headerLabel.Location = new Point(8, 6);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(600, 18);
            // 
            // filterLabel
            // 
            this.filterLabel.AutoSize = true;
            this.filterLabel.Location = new Point(8, 33);
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Text = "Filter:";
            // 
            // filterTB
            // 
            this.filterTB.Location = new Point(50, 30);
            this.filterTB.Name = "filterTB";
            this.filterTB.Size = new Size(240, 22);
            this.filterTB.TabIndex = 0;
            this.filterTB.KeyDown += new KeyEventHandler(this.filterTB_KeyDown);
            // 
            // filterBT
            // 
            this.filterBT.Location = new Point(296, 29);
            this.filterBT.Name = "filterBT";
            this.filterBT.Size = new Size(60, 23);
            this.filterBT.TabIndex = 1;
            this.filterBT.Text = "&Filter";
            this.filterBT.Click += new EventHandler(this.filterBT_Click);
            // 
            // countLabel
            // 
            this.countLabel.AutoEllipsis = true;
            this.countLabel.Location = new Point(366, 33);
            this.countLabel.Name = "countLabel";
            this.countLabel.Size = new Size(380, 18);
            // 
            // previousBT
            // 
            this.previousBT.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.previousBT.Enabled = false;
            this.previousBT.Location = new Point(772, 29);
            this.previousBT.Name = "previousBT";
            this.previousBT.Size = new Size(70, 23);
            this.previousBT.TabIndex = 2;
            this.previousBT.Text = "< &Previous";
            this.previousBT.Click += new EventHandler(this.previousBT_Click);
            // 
            // nextBT
            // 
            this.nextBT.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nextBT.Enabled = false;
            this.nextBT.Location = new Point(848, 29);
            this.nextBT.Name = "nextBT";
            this.nextBT.Size = new Size(70, 23);
            this.nextBT.TabIndex = 3;
            this.nextBT.Text = "&Next >";
            this.nextBT.Click += new EventHandler(this.nextBT_Click);
            // 
            // gridMenu
            // 
            this.gridMenu.Items.Add("&Show Document", null, new EventHandler(this.showMenuItem_Click));
            this.gridMenu.Items.Add("&Remove From Index", null, new EventHandler(this.removeMenuItem_Click));
            this.gridMenu.Opening += new CancelEventHandler(this.gridMenu_Opening);
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.BackgroundColor = Color.White;
            this.grid.ContextMenuStrip = this.gridMenu;
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.TabIndex = 4;
            this.grid.CellDoubleClick += new DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.CellMouseDown += new DataGridViewCellMouseEventHandler(this.grid_CellMouseDown);
            // 
            // DocumentList
            // 
            this.Controls.Add(this.grid);
            this.Controls.Add(this.topPanel);
            this.Name = "DocumentList";
            this.Size = new Size(928, 440);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
