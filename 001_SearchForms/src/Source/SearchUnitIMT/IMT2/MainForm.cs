/*
 * Hosts the index management window. It lets the user pick an index directory, opens it as an
 * IndexModel and hands that model to a vertical menu whose selected page fills the right-hand
 * panel. The constructor reads the license level, builds the menu pages and fills the directory
 * box from a stored history list, but it does not open an index. The menu stays disabled until the
 * first successful OpenIndex. Every way of opening (Open button, Browse, Enter key,
 * presetIndexDir, unlock request) goes through OpenIndex. OpenIndex closes any current model,
 * converts or rejects old formats and reorders the history.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
	public class MainForm : System.Windows.Forms.Form
	{
		#region Members
		/// <summary>
		/// The currently open index. It is null until the first successful open, and is closed
		/// before each new open and again when the form is disposed.
		/// </summary>
		private IndexModel model = null;
		private LockedIDUserControl lockedUserControl;
		/// <summary>
		/// History of opened directories, bound to the directory combo box. OpenIndex moves the
		/// most recent directory to index 0, and the Delete key removes entries from it.
		/// </summary>
		private IsolatedStorageDataSource openedIndexDirectorySource;
        /// <summary>
        /// Static, so code elsewhere in the assembly can read it. It is overwritten each time a
        /// MainForm is constructed.
        /// </summary>
        internal static LicenseType licenseType;
        #endregion

        #region Designer

        private System.Windows.Forms.SplitContainer sc_mainSplitContainer;
		private System.Windows.Forms.Panel pn_header;
		private System.Windows.Forms.Label lb_header;
		private System.Windows.Forms.Button bt_browseIndexDirectory;
		private System.Windows.Forms.ComboBox cb_indexDirectory;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private Zallavio.SearchEngine.Web.Design.IMT2.Menu.VerticalMenuBar verticalMenuBar;
        private System.Windows.Forms.Button bt_open;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        #endregion

        /// <summary>
        /// Setting this opens the index at once, with all of OpenIndex's prompts. There is no
        /// getter.
        /// </summary>
        public string presetIndexDir
        {
            set
            {
                this.cb_indexDirectory.Text = value;
                OpenIndex();
            }
        }

        public MainForm()
		{
			InitializeComponent();
            // The level is read once here. The trial nag is shown modally before the menu or the
            // history is built.
            LicenseLevel level = new LicenseLevel();
            licenseType = level.Level;
            if (licenseType == LicenseType.Trial)
            {
                NagForm nag = new NagForm();
                nag.ShowDialog(this);
            }
			lockedUserControl = new LockedIDUserControl();
			lockedUserControl.Visible = false;
			lockedUserControl.UnlockRequest += new EventHandler(lockedUserControl_UnlockRequest);
			this.Controls.Add(lockedUserControl);
            this.verticalMenuBar.MenuSelect += new Menu.VerticalMenuBar.MenuSelectEventHandler(verticalMenuBar_MenuSelect);

            this.verticalMenuBar.AddMenuItem("Indexed Sources", "Indexed Sources", true, new Content.IndexedSources.IndexedSources());
			this.verticalMenuBar.AddMenuItem("Configuration", "Configuration", false, new Content.Configuration.ConfigurationEditor());
            // The extra argument is false only for a Basic license. It is passed for Locations,
            // Contents, Security Groups and Windows Service.
            this.verticalMenuBar.AddMenuItem("Locations", "Locations", false, new Content.Locations2.Locations(), licenseType != LicenseType.Basic);
            this.verticalMenuBar.AddMenuItem("Contents", "Contents", false, new Content.Contents.ContentsEditor(), licenseType != LicenseType.Basic);
            this.verticalMenuBar.AddMenuItem("Security Groups", "Permissions", false, new Content.DocumentSecurityGroups.DocumentSecurityGroups(), licenseType != LicenseType.Basic);
            this.verticalMenuBar.AddMenuItem("Plug-in", "Plugin", false, new Content.Plugin.Plugin());
			this.verticalMenuBar.AddMenuItem("Search", "Search", false, new Content.Search.Search());
            this.verticalMenuBar.AddMenuItem("Optimize", "Optimize", false, new Content.Optimize.Optimizer());
            this.verticalMenuBar.AddMenuItem("Publish", "Publish", false, new Content.Publish.Publisher());
            this.verticalMenuBar.AddMenuItem("Windows Service", "Service", false, new Content.WindowsService.WindowsService(), licenseType != LicenseType.Basic);
			this.verticalMenuBar.AddMenuItem("Delete Index", "Delete", false, new Content.DeleteIndex.DeleteIndex());
			this.verticalMenuBar.AddMenuItem("Logs", "Logs", false, new Content.Logs.LogViewer());
            this.verticalMenuBar.AddMenuItem("Help", "Help", false, new Content.Help.Help2());
			this.verticalMenuBar.AddMenuItem("About", "About", false, new Content.About.About());
			this.verticalMenuBar.MenuItemsFinalized();
			// With saved history, the box starts on the first entry. With none, it starts on a
			// folder under My Documents, which is added so the history is never empty at startup.
			this.openedIndexDirectorySource = new IsolatedStorageDataSource("indexDirectoryHistory.txt");
			this.cb_indexDirectory.DataSource = this.openedIndexDirectorySource;
			if(this.openedIndexDirectorySource.Count > 0)
			{
				this.cb_indexDirectory.Text = this.openedIndexDirectorySource[0];
			}
			else
			{
                this.cb_indexDirectory.Text = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Zallavio_Search_Index");
				this.openedIndexDirectorySource.Add(this.cb_indexDirectory.Text);
			}
			
			this.Disposed += new EventHandler(MainForm_Disposed);
		}

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // Major version above 5 means Vista or later. There WS_EX_COMPOSITED makes Windows
                // paint the form and all child controls double-buffered, which cuts flicker when
                // pages are swapped.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    CreateParams cp = base.CreateParams;
                    cp.ExStyle |= 0x02000000;   // Turn on WS_EX_COMPOSITED
                    return cp;
                }
                else
                    return base.CreateParams;
            }
        }
		#region Event Handlers
		/// <summary>
		/// Clears the lock on the directory shown by the overlay, then retries the open from the
		/// text in the combo box.
		/// </summary>
		private void lockedUserControl_UnlockRequest(object sender, EventArgs e)
		{
			IndexModel.Unlock(this.lockedUserControl.LockedDirectory);
			OpenIndex();
		}
		/// <summary>
		/// The model and the history source are released here rather than in Dispose(bool), which
		/// only disposes designer components.
		/// </summary>
		private void MainForm_Disposed(object sender, EventArgs e)
		{
            if (model != null)
                model.Close();
			this.openedIndexDirectorySource.Close();
		}
		#endregion

		#region Vertical Menu Event handlers
		private void verticalMenuBar_MenuSelect(object sender, Menu.VerticalMenuBar.MenuSelectEventArgs e)
		{
			// The previous page is removed first, so the panel only ever holds one content
			// control.
			Control c = e.ContentControl as Control;
			this.sc_mainSplitContainer.Panel2.Controls.Clear();
            // When DisabledNonPro is set, a ProOnlyUserControl is shown in place of the page. The
            // page control still gets Fill docking below, but it is not added to the panel.
            if (e.DisabledNonPro)
            {
                ProOnlyUserControl c2 = new ProOnlyUserControl();
                c2.Dock = DockStyle.Fill;
                this.sc_mainSplitContainer.Panel2.Controls.Add(c2);
            }
            else
                this.sc_mainSplitContainer.Panel2.Controls.Add(c);
            if (c != null)
                c.Dock = DockStyle.Fill;
		}
		#endregion

        #region Methods
        /// <summary>
        /// Pins the menu column at 175 pixels, the width the menu bar is designed for, on every
        /// resize of the split container.
        /// </summary>
        private void sc_mainSplitContainer_Resize(object sender, System.EventArgs e)
        {
            this.sc_mainSplitContainer.SplitterDistance = 175;
        }

        private void bt_open_Click(object sender, System.EventArgs e)
        {
            OpenIndex();
        }
        /// <summary>
        /// Outcomes: blank or whitespace text shows a message and nothing changes. Declining to
        /// create a missing folder returns with the current model untouched. From the format check
        /// onward the current model has already been closed.
        /// </summary>
        private void OpenIndex()
        {
            if (this.cb_indexDirectory.Text.Trim().Length == 0)
                MessageBox.Show(this, "Please specify a folder to use as an 'index directory'.", "Specify the index directory.", MessageBoxButtons.OK);
            else
            {
                if (!System.IO.Directory.Exists(this.cb_indexDirectory.Text))
                {
                    if (MessageBox.Show(this, "Specified index directory does not exist, create it?", "Create directory?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        System.IO.Directory.CreateDirectory(this.cb_indexDirectory.Text);
                    else
                        return;
                }
                // Saved before closing, so the previous index can be reopened if the new one
                // cannot be opened because of its format.
                string previousIndex = null;
                if (model != null)
                {
                    previousIndex = model.Configuration.IndexDirectory;
                    model.Close();
                }
                // An outdated index is opened only if Convert succeeds. Otherwise the previous
                // directory, if any, is reopened and rewired to the menu so the tool stays usable.
                if (!Zallavio.SearchEngine.DataAccess.IndexConvertor.IsIndexFormatCurrent(this.cb_indexDirectory.Text))
                {//if index is old, offer to convert, if not, and no older version  show message and give up
                    if (!Convert(this.cb_indexDirectory.Text))
                    {
                        //doesnt support the old format
                        MessageBox.Show(this, "Sorry, cannot open the index directory due to its version.", "Cannot open", MessageBoxButtons.OK);
                        if (previousIndex != null)
                        {
                            model = new IndexModel(previousIndex);
                            model.ErrorOccurred += new IndexModel.ErrorOccurredEventHandler(model_ErrorOccurred);
                            this.verticalMenuBar.SwitchModel(model);
                        }
                        return;
                    }
                }
                try
                {
                    // Hides any lock overlay left from an earlier attempt on a directory that was
                    // locked.
                    this.lockedUserControl.Visible = false;
                    model = new IndexModel(this.cb_indexDirectory.Text);
                    model.ErrorOccurred += new IndexModel.ErrorOccurredEventHandler(model_ErrorOccurred);
                    // The first successful open is what enables the menu bar, which the designer
                    // creates disabled.
                    this.verticalMenuBar.Enabled = true;
                    this.verticalMenuBar.SwitchModel(model);
                    // A new directory goes to the front of the history. The combo box is rebound
                    // so it shows the changed list, and the text is saved and restored around the
                    // rebind. A known directory is just moved to the front.
                    if (!this.openedIndexDirectorySource.Contains(this.cb_indexDirectory.Text))
                    {
                        string text = this.cb_indexDirectory.Text;
                        this.openedIndexDirectorySource.Insert(0, text);
                        this.cb_indexDirectory.DataSource = null;
                        this.cb_indexDirectory.DataSource = this.openedIndexDirectorySource;
                        this.cb_indexDirectory.Text = text;
                    }
                    else
                    {
                        this.openedIndexDirectorySource.Remove(this.cb_indexDirectory.Text);
                        this.openedIndexDirectorySource.Insert(0, this.cb_indexDirectory.Text);
                    }
                }
                catch (Index.IndexLockedException)
                {
                    // The index is locked. The overlay covers everything below the header with a
                    // 5-pixel gap, 1 pixel short of the form's right and bottom edges.
                    // SetChildIndex 0 puts it above the split container.
                    this.lockedUserControl.LockedDirectory = this.cb_indexDirectory.Text;
                    this.Controls.SetChildIndex(this.lockedUserControl, 0);
                    this.lockedUserControl.Visible = true;
                    this.lockedUserControl.Left = 0;
                    this.lockedUserControl.Top = this.pn_header.Height + 5;
                    this.lockedUserControl.Width = this.lockedUserControl.Parent.Width - 1;
                    this.lockedUserControl.Height = this.lockedUserControl.Parent.Height - this.lockedUserControl.Top - 1;
                }
            }

        }
        /// <summary>
        /// Only the v2010 format can be converted, and only if the user agrees. True means the
        /// conversion ran. Any other old format returns false without a prompt, so the caller shows
        /// "cannot open".
        /// </summary>
        private bool Convert(string id)
        {
            if (Zallavio.SearchEngine.DataAccess.IndexConvertor.Isv2010IndexFormat(id))
            {
                if (MessageBox.Show(this, "The index is in v2010 format, and needs to be converted before it can be opened, would you like to convert it now?", "Convert index to current version?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Zallavio.SearchEngine.DataAccess.IndexConvertor.Convertv2010(id);
                    return true;
                }
                return false;
            }else
                return false;
        }

        #endregion

        #region IndexModel events handlers
        /// <summary>
        /// The event may be raised off the UI thread. Invoke re-runs this handler on the UI thread,
        /// where InvokeRequired is false, so the message box is shown with the form as its owner.
        /// </summary>
        private void model_ErrorOccurred(object sender, ErrorOccurredEventArgs e)
        {
            if (InvokeRequired)
                Invoke(new IndexModel.ErrorOccurredEventHandler(delegate (Object a, ErrorOccurredEventArgs b) { model_ErrorOccurred(sender, e); }), sender, e);
            else
                MessageBox.Show(this, e.Exception.Message);
        }
        #endregion

        private void bt_browseIndexDirectory_Click(object sender, System.EventArgs e)
        {
            // Cancelling the dialog leaves the text and the open model unchanged.
            if (this.folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                cb_indexDirectory.Text = folderBrowserDialog1.SelectedPath;
                OpenIndex();
            }
        }

        private void cb_indexDirectory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter opens whatever text is typed, even if it is not in the history.
            if (e.KeyCode == Keys.Enter)
                OpenIndex();
            
            //Handle deleting out of lookup dropdown list
            if (e.KeyCode == Keys.Delete && cb_indexDirectory.SelectedItem != null && cb_indexDirectory.DroppedDown)
            {
                // Only applies while the dropdown is open and an item is highlighted. Delete in
                // the edit field otherwise behaves normally.
                var removeKey = cb_indexDirectory.SelectedItem.ToString();

                // Remove it from source so its not there next time around
                openedIndexDirectorySource.Remove(removeKey);

                // Then tell box to refresh
                cb_indexDirectory.DataSource = null;
                cb_indexDirectory.DataSource = openedIndexDirectorySource;

                // Marks the key as handled so the combo box's own handling of Delete does not also
                // act on it.
                e.Handled = true;

                // Blank box if none left
                if (openedIndexDirectorySource.Count == 0)
                {
                    // Disabling and re-enabling the box is what resets its display once the last
                    // history entry is gone.
                    this.cb_indexDirectory.Enabled = false;
                    this.cb_indexDirectory.Enabled = true;
                }
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The active menu page reports through the ref flag. When the flag comes back true,
            // the close is cancelled and the form stays open.
            bool deactivateOK = false;
            this.verticalMenuBar.DeactivateActiveMenuItem(ref deactivateOK);
            if (deactivateOK)
                e.Cancel = true;
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here. The model and the history source are
            // closed in MainForm_Disposed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.sc_mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.verticalMenuBar = new Zallavio.SearchEngine.Web.Design.IMT2.Menu.VerticalMenuBar();
            this.pn_header = new System.Windows.Forms.Panel();
            this.bt_open = new System.Windows.Forms.Button();
            this.bt_browseIndexDirectory = new System.Windows.Forms.Button();
            this.cb_indexDirectory = new System.Windows.Forms.ComboBox();
            this.lb_header = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.sc_mainSplitContainer.Panel1.SuspendLayout();
            this.sc_mainSplitContainer.SuspendLayout();
            this.pn_header.SuspendLayout();
            this.SuspendLayout();
            // 
            // sc_mainSplitContainer
            // 
            this.sc_mainSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sc_mainSplitContainer.IsSplitterFixed = true;
            this.sc_mainSplitContainer.Location = new System.Drawing.Point(1, 56);
            this.sc_mainSplitContainer.Name = "sc_mainSplitContainer";
            // 
            // sc_mainSplitContainer.Panel1
            // 
            this.sc_mainSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(205)))));
            this.sc_mainSplitContainer.Panel1.BackgroundImage = global::Zallavio.SearchEngine.Web.Properties.Resources.Menu_Gradient;
            this.sc_mainSplitContainer.Panel1.Controls.Add(this.verticalMenuBar);
            // 
            // sc_mainSplitContainer.Panel2
            // 
            this.sc_mainSplitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.sc_mainSplitContainer.Size = new System.Drawing.Size(1223, 698);
            this.sc_mainSplitContainer.SplitterDistance = 175;
            this.sc_mainSplitContainer.TabIndex = 0;
            this.sc_mainSplitContainer.Resize += new System.EventHandler(this.sc_mainSplitContainer_Resize);
            // 
            // verticalMenuBar
            // 
            this.verticalMenuBar.BackColor = System.Drawing.Color.Transparent;
            this.verticalMenuBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.verticalMenuBar.Enabled = false;
            this.verticalMenuBar.Location = new System.Drawing.Point(0, 0);
            this.verticalMenuBar.Margin = new System.Windows.Forms.Padding(0);
            this.verticalMenuBar.Name = "verticalMenuBar";
            this.verticalMenuBar.Size = new System.Drawing.Size(175, 698);
            this.verticalMenuBar.TabIndex = 0;
            // 
            // pn_header
            // 
            this.pn_header.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pn_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.pn_header.Controls.Add(this.bt_open);
            this.pn_header.Controls.Add(this.bt_browseIndexDirectory);
            this.pn_header.Controls.Add(this.cb_indexDirectory);
            this.pn_header.Controls.Add(this.lb_header);
            this.pn_header.Location = new System.Drawing.Point(1, 1);
            this.pn_header.Name = "pn_header";
            this.pn_header.Size = new System.Drawing.Size(1223, 51);
            this.pn_header.TabIndex = 1;
            // 
            // bt_open
            // 
            this.bt_open.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_open.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.bt_open.Location = new System.Drawing.Point(991, 11);
            this.bt_open.Name = "bt_open";
            this.bt_open.Size = new System.Drawing.Size(107, 33);
            this.bt_open.TabIndex = 2;
            this.bt_open.Text = "Open";
            this.bt_open.UseVisualStyleBackColor = true;
            this.bt_open.Click += new System.EventHandler(this.bt_open_Click);
            // 
            // bt_browseIndexDirectory
            // 
            this.bt_browseIndexDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_browseIndexDirectory.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.bt_browseIndexDirectory.Location = new System.Drawing.Point(1104, 11);
            this.bt_browseIndexDirectory.Name = "bt_browseIndexDirectory";
            this.bt_browseIndexDirectory.Size = new System.Drawing.Size(107, 33);
            this.bt_browseIndexDirectory.TabIndex = 3;
            this.bt_browseIndexDirectory.Text = "Browse";
            this.bt_browseIndexDirectory.UseVisualStyleBackColor = true;
            this.bt_browseIndexDirectory.Click += new System.EventHandler(this.bt_browseIndexDirectory_Click);
            // 
            // cb_indexDirectory
            // 
            this.cb_indexDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cb_indexDirectory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cb_indexDirectory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.cb_indexDirectory.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb_indexDirectory.FormattingEnabled = true;
            this.cb_indexDirectory.Location = new System.Drawing.Point(166, 12);
            this.cb_indexDirectory.Name = "cb_indexDirectory";
            this.cb_indexDirectory.Size = new System.Drawing.Size(819, 33);
            this.cb_indexDirectory.TabIndex = 1;
            this.cb_indexDirectory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cb_indexDirectory_KeyDown);
            // 
            // lb_header
            // 
            this.lb_header.AutoSize = true;
            this.lb_header.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.lb_header.Location = new System.Drawing.Point(4, 15);
            this.lb_header.Name = "lb_header";
            this.lb_header.Size = new System.Drawing.Size(156, 25);
            this.lb_header.TabIndex = 0;
            this.lb_header.Text = "Index Directory:";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Choose an index directory to work with";
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.ClientSize = new System.Drawing.Size(1224, 752);
            this.Controls.Add(this.pn_header);
            this.Controls.Add(this.sc_mainSplitContainer);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1200, 780);
            this.Name = "MainForm";
            this.Text = "Zallavio SearchUnit - Index Management Tool";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.sc_mainSplitContainer.Panel1.ResumeLayout(false);
            this.sc_mainSplitContainer.ResumeLayout(false);
            this.pn_header.ResumeLayout(false);
            this.pn_header.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
        #endregion
    }
}
