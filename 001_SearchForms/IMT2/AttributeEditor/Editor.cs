/*
 * A generic group editor that the screens configure through delegates and events. SetModel stores
 * the model, passes it to the document list and calls LoadList. LoadList rebuilds the grid's
 * columns and rows from ColumnProvider and ListProvider. A change of current row raises
 * AttributeSelected once per distinct group name. Adding, editing and deleting rows work on the
 * bound CustomBindingList. Deleting asks the screen first, through UserDeletingRow or
 * DeleteAttributeRequested. blockTabChange keeps the user from leaving, adding or deleting while
 * background work runs. The loading notice methods can be called from any thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    /// <summary>
    /// The body of the Locations, Contents and Security Groups screens: a side bar, an editable grid of the
    /// groups (Add adds a row to name, F2 edits a cell to rename a group or set its root, the Delete key on a
    /// selected row or the context menu deletes one), panel1 for the screen's assign tool bar, and the documents of the selected group.
    /// The screen supplies the list and the columns and does the work through the events.
    /// </summary>
    [ToolboxItem(false)]
    internal class Editor : UserControl
    {
        public delegate CustomBindingList<AttributeView> ListProviderDelegate();
        public delegate DataGridViewColumn[] ColumnProviderDelegate();
        public delegate void AttributeSelectedEventArgs(object sender, string selectedItemName);

        public event AttributeSelectedEventArgs AttributeSelected;
        public event EventHandler DeleteAttributeRequested;
        public event DataGridViewRowCancelEventHandler UserDeletingRow;

        /// <summary>
        /// Called by LoadList to get the rows to bind; with no provider the grid stays empty.
        /// </summary>
        public ListProviderDelegate ListProvider;
        /// <summary>
        /// Optional; its columns are added before binding, because the grid does not generate
        /// columns. Add expects a column named "Name" among them.
        /// </summary>
        public ColumnProviderDelegate ColumnProvider;
        /// <summary>Set while the screen works in the background: the screen may not be left.</summary>
        public bool blockTabChange = false;
        /// <summary>Set while the grid is being filled: list changes are not the user's.</summary>
        public bool settingSourcesList = false;
        /// <summary>The group the context menu was opened on.</summary>
        public AttributeView rightClickedRecord;
        public Panel panel1;

        private IndexModel model;
        private CustomBindingList<AttributeView> list;
        /// <summary>
        /// Name last reported through AttributeSelected; clearing it makes the next SelectCurrent
        /// report the current row again.
        /// </summary>
        private string selectedName;
        private Label headerLabel;
        private Button addButton;
        private PictureBox sidePicture;
        private Label sideBarLabel;
        private DataGridView grid;
        private ContextMenuStrip gridMenu;
        private Label loadingLabel;
        private DocumentList documentList;

        public Editor()
        {
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public string SideBarText
        {
            get { return sideBarLabel.Text; }
            set { sideBarLabel.Text = value; }
        }

        public Image SideImage
        {
            get { return sidePicture.Image; }
            set { sidePicture.Image = value; }
        }

        public DocumentList DocumentList
        {
            get { return documentList; }
        }

        public IEnumerable<string> GetSelectedDocuments()
        {
            return documentList.GetSelectedDocuments();
        }

        public void SetModel(IndexModel model)
        {
            this.model = model;
            documentList.SetModel(model);
            LoadList();
        }

        public void Activate()
        {
            // The document list is refreshed on activation only when it has been marked dirty.
            if (documentList.DocumentListIsDirty)
                documentList.UpdateView(false, true);
        }

        public void Deactivate(ref bool cancel)
        {
            // While background work runs, leaving is refused with a message box; otherwise it is
            // refused only if a pending cell edit cannot be committed.
            if (blockTabChange)
            {
                MessageBox.Show(this, "Please wait until the current operation has finished.", "Busy", MessageBoxButtons.OK, MessageBoxIcon.Information);
                cancel = true;
                return;
            }
            if (grid.IsCurrentCellInEditMode && !grid.EndEdit())
                cancel = true;
        }

        /// <summary>Shows the "working" notice over the grid and keeps the user out of it until DismissLoadingControl.</summary>
        public void PauseShowLoadingControl()
        {
            // Invoke runs the method on the UI thread and waits, so the grid is disabled before a
            // background caller continues.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PauseShowLoadingControl));
                return;
            }
            grid.Enabled = false;
            loadingLabel.Visible = true;
            loadingLabel.BringToFront();
        }

        public void DismissLoadingControl()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DismissLoadingControl));
                return;
            }
            loadingLabel.Visible = false;
            grid.Enabled = true;
        }

        private void LoadList()
        {
            // Assigning DataSource moves the current cell and raises CurrentCellChanged; this flag
            // makes SelectCurrent ignore those calls until the list is in place.
            settingSourcesList = true;
            try
            {
                grid.DataSource = null;
                grid.Columns.Clear();
                list = null;
                selectedName = null;
                documentList.Reset();
                // The finally block still clears the flag on this early return, and the later
                // SelectCurrent returns because list is null.
                if (model == null || ListProvider == null)
                    return;
                if (ColumnProvider != null)
                    grid.Columns.AddRange(ColumnProvider());
                list = ListProvider();
                grid.DataSource = list;
            }
            finally
            {
                settingSourcesList = false;
            }
            // Runs after the flag is cleared, so the first row, if any, is reported once.
            SelectCurrent();
        }

        private void SelectCurrent()
        {
            // No report during a reload, with no list, or on no row or the new-row placeholder.
            if (settingSourcesList || list == null || grid.CurrentRow == null || grid.CurrentRow.IsNewRow)
                return;
            AttributeView view = grid.CurrentRow.DataBoundItem as AttributeView;
            // Rows with an empty name are skipped, and so is the group already reported, so moving
            // between cells of one row raises the event once.
            if (view == null || string.IsNullOrEmpty(view.Name) || view.Name == selectedName)
                return;
            selectedName = view.Name;
            if (AttributeSelected != null)
                AttributeSelected(this, view.Name);
        }

        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            SelectCurrent();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // A new row is not added while busy or while a pending edit fails validation.
            if (list == null || blockTabChange || !grid.EndEdit())
                return;
            AttributeView view = list.AddNew();
            // EndNew commits the added item so it stays in the list; IndexOf then finds its row to
            // put the cursor in the Name cell and start editing.
            list.EndNew(list.IndexOf(view));
            grid.Focus();
            grid.CurrentCell = grid.Rows[list.IndexOf(view)].Cells["Name"];
            grid.BeginEdit(true);
        }

        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // a refused change was put back by the item: show its value again; a new row left empty goes
            if (list != null && e.RowIndex < list.Count)
            {
                AttributeView view = list[e.RowIndex];
                // The removal is posted with BeginInvoke, so it runs after this handler returns
                // and the grid has left edit mode.
                if (view.isNew && string.IsNullOrEmpty(view.Name) && string.IsNullOrEmpty(view.Root))
                    BeginInvoke(new MethodInvoker(delegate { list.Remove(view); }));
                else
                    list.ResetItem(e.RowIndex);
            }
            // Clearing the remembered name makes the current row report again, for example after a
            // rename.
            selectedName = null;
            SelectCurrent();
        }

        // the grid's own row deleting is off (Mono's skips UserDeletingRow): the Delete key asks the screen, then removes
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Acts only when the grid has focus, no cell is being edited, a row is current, a list
            // is loaded and no work is running.
            if (keyData == Keys.Delete && grid.ContainsFocus && !grid.IsCurrentCellInEditMode && grid.CurrentRow != null && list != null && !blockTabChange)
            {
                DataGridViewRowCancelEventArgs args = new DataGridViewRowCancelEventArgs(grid.CurrentRow);
                if (UserDeletingRow != null)
                    UserDeletingRow(this, args);
                // A listener may set Cancel to keep the row; either way the key is consumed by
                // returning true.
                if (!args.Cancel)
                    list.RemoveAt(args.Row.Index);
                selectedName = null;
                SelectCurrent();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only right-clicks on data rows set the record; clicks on headers have RowIndex -1
            // and leave it unchanged.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.RowIndex < grid.Rows.Count)
                rightClickedRecord = grid.Rows[e.RowIndex].DataBoundItem as AttributeView;
        }

        private void gridMenu_Opening(object sender, CancelEventArgs e)
        {
            // The menu opens only after a right-click on a data row and while no work is running.
            e.Cancel = rightClickedRecord == null || blockTabChange;
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            // A pending edit is committed, or thrown away if it fails, before the screen is asked
            // to delete.
            if (grid.IsCurrentCellInEditMode && !grid.EndEdit())
                grid.CancelEdit();
            if (rightClickedRecord != null && DeleteAttributeRequested != null)
                DeleteAttributeRequested(this, EventArgs.Empty);
            rightClickedRecord = null;
            selectedName = null;
            SelectCurrent();
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Bad cell input does not raise an exception from the grid.
            e.ThrowException = false;
        }

        /// <summary>
        /// Docking runs from the last added control to the first: the side bar takes the left edge,
        /// then the header, loading notice, grid and panel1 stack downward, and the document list
        /// fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            Panel sideBar = new Panel();
            sidePicture = new PictureBox();
            sideBarLabel = new Label();
            headerLabel = new Label();
            addButton = new Button();
            grid = new DataGridView();
            gridMenu = new ContextMenuStrip();
            panel1 = new Panel();
            loadingLabel = new Label();
            documentList = new DocumentList();
            SuspendLayout();

            sidePicture.Dock = DockStyle.Top;
            sidePicture.Height = 140;
            sidePicture.SizeMode = PictureBoxSizeMode.CenterImage;
            sideBarLabel.Dock = DockStyle.Fill;
            sideBarLabel.Padding = new Padding(8);
            sideBar.Dock = DockStyle.Left;
            sideBar.Width = 190;
            sideBar.BackColor = Color.FromArgb(239, 244, 251);
            sideBar.Controls.Add(sideBarLabel);
            sideBar.Controls.Add(sidePicture);

            headerLabel.Dock = DockStyle.Top;
            headerLabel.Height = 32;
            headerLabel.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            headerLabel.TextAlign = ContentAlignment.MiddleLeft;

            addButton.Text = "&Add";
            addButton.Size = new Size(80, 24);
            addButton.Dock = DockStyle.Right;
            addButton.Click += new EventHandler(addButton_Click);
            headerLabel.Controls.Add(addButton);

            ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("&Delete");
            deleteMenuItem.Click += new EventHandler(deleteMenuItem_Click);
            gridMenu.Items.Add(deleteMenuItem);
            gridMenu.Opening += new CancelEventHandler(gridMenu_Opening);

            grid.Dock = DockStyle.Top;
            grid.Height = 200;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            grid.RowHeadersWidth = 24;
            grid.BackgroundColor = Color.White;
            grid.ContextMenuStrip = gridMenu;
            grid.CurrentCellChanged += new EventHandler(grid_CurrentCellChanged);
            grid.CellEndEdit += new DataGridViewCellEventHandler(grid_CellEndEdit);
            grid.CellMouseDown += new DataGridViewCellMouseEventHandler(grid_CellMouseDown);
            grid.DataError += new DataGridViewDataErrorEventHandler(grid_DataError);

            loadingLabel.Text = "Working, please wait...";
            loadingLabel.TextAlign = ContentAlignment.MiddleCenter;
            loadingLabel.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            loadingLabel.BackColor = Color.LightYellow;
            loadingLabel.Dock = DockStyle.Top;
            loadingLabel.Height = 32;
            loadingLabel.Visible = false;

            panel1.Dock = DockStyle.Top;
            panel1.Height = 30;

            documentList.Dock = DockStyle.Fill;

            Controls.Add(documentList);
            Controls.Add(panel1);
            Controls.Add(grid);
            Controls.Add(loadingLabel);
            Controls.Add(headerLabel);
            Controls.Add(sideBar);
            Font = new Font("Segoe UI", 8.25F);
            Name = "Editor";
            Size = new Size(900, 600);
            ResumeLayout(false);
        }
    }
}
