/*
 * Shows sample rows that a reader fills in through DataGrid1 while the window stays open. Status
 * and OnTestEnd pass themselves to the UI thread with Invoke, so a reading thread may call them
 * directly. The running flag means StopRequested is raised only until OnTestEnd has run, whether
 * the stop comes from the button or from closing the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// The "Test Import" window: the first rows a source would import, filled while they are read.
    /// Stop (or closing the window) raises StopRequested.
    /// </summary>
    internal class IndexableSourceForm_SourceTest : Form
    {
        public event EventHandler StopRequested;

        private Label statusLabel;
        private DataGridView dataGrid1;
        private Button stopBT;
        private Button closeBT;
        /// <summary>
        /// Cleared by OnTestEnd; while it is true, Stop or closing the window raises StopRequested.
        /// </summary>
        private bool running = true;

        public IndexableSourceForm_SourceTest()
        {
            InitializeComponent();
        }

        public DataGridView DataGrid1
        {
            get { return dataGrid1; }
        }

        public string Status
        {
            get { return statusLabel.Text; }
            set
            {
                // Runs the setter again on the UI thread, so a caller on another thread waits
                // until the label has changed.
                if (InvokeRequired)
                    Invoke(new Action<string>(delegate(string s) { Status = s; }), value);
                else
                    statusLabel.Text = value;
            }
        }

        /// <summary>Called when the sample has been read (or stopped): the window then only closes.</summary>
        public void OnTestEnd()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(OnTestEnd));
                return;
            }
            running = false;
            stopBT.Enabled = false;
            dataGrid1.AutoResizeColumns();
        }

        private void stopBT_Click(object sender, EventArgs e)
        {
            RequestStop();
        }

        private void RequestStop()
        {
            // The running check stops a close after the test has ended from asking the reader to
            // stop a second time.
            if (running && StopRequested != null)
                StopRequested(this, EventArgs.Empty);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing while rows are still being read asks the reader to stop before the window
            // goes away.
            RequestStop();
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.statusLabel = new Label();
            this.dataGrid1 = new DataGridView();
            this.stopBT = new Button();
            this.closeBT = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.Location = new Point(12, 452);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(600, 18);
            // 
            // dataGrid1
            // 
            this.dataGrid1.AllowUserToAddRows = false;
            this.dataGrid1.AllowUserToDeleteRows = false;
            this.dataGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGrid1.BackgroundColor = Color.White;
            this.dataGrid1.Location = new Point(12, 12);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.ReadOnly = true;
            this.dataGrid1.RowHeadersVisible = false;
            this.dataGrid1.Size = new Size(776, 430);
            this.dataGrid1.TabIndex = 0;
            // 
            // stopBT
            // 
            this.stopBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.stopBT.Location = new Point(632, 448);
            this.stopBT.Name = "stopBT";
            this.stopBT.Size = new Size(75, 23);
            this.stopBT.TabIndex = 1;
            this.stopBT.Text = "&Stop";
            this.stopBT.Click += new EventHandler(this.stopBT_Click);
            // 
            // closeBT
            // 
            this.closeBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeBT.DialogResult = DialogResult.OK;
            this.closeBT.Location = new Point(713, 448);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new Size(75, 23);
            this.closeBT.TabIndex = 2;
            this.closeBT.Text = "Close";
            // 
            // IndexableSourceForm_SourceTest
            // 
            this.CancelButton = this.closeBT;
            this.ClientSize = new Size(800, 480);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.stopBT);
            this.Controls.Add(this.closeBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.MinimizeBox = false;
            this.Name = "IndexableSourceForm_SourceTest";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Test Import";
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
