/*
 * Confirm-and-progress dialog for deleting a source. Pressing Delete marks the deletion as
 * running, locks both buttons and raises Delete. Progress then arrives through the two
 * UpdateDelete overloads, which post themselves to the UI thread with BeginInvoke when called from
 * another thread. A negative percent marks the end and turns Cancel into an enabled Close; until
 * then the form refuses to close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Asks to delete a source with its documents and shows the deletion's progress (a percentage, then -1 when done).
    /// </summary>
    internal class DeleteSourceForm : Form
    {
        public event EventHandler Delete;

        private Label questionLabel;
        private ProgressBar progressBar;
        private Label statusLabel;
        private Button deleteBT;
        private Button closeBT;
        private bool deleting = false;

        public DeleteSourceForm(string sourceDescription)
        {
            InitializeComponent();
            questionLabel.Text = "Delete this source and all its documents from the index?\r\n\r\n" + sourceDescription;
        }

        private delegate void IntIntString(int a, int b, string c);
        public void UpdateDelete(int percent, int totalItems, string progress)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new IntIntString(UpdateDelete), percent, totalItems, progress);
                return;
            }
            if (percent >= 0)
                progressBar.Value = Math.Min(100, percent);
            else if (deleting)
            {
                deleting = false;
                closeBT.Text = "Close";
                closeBT.Enabled = true;
            }
        }

        public void UpdateDelete(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(UpdateDelete), message);
                return;
            }
            statusLabel.Text = message;
        }

        private void deleteBT_Click(object sender, EventArgs e)
        {
            // deleting is set before Delete is raised, so a handler that reports completion
            // synchronously still finds it true and re-enables Close.
            deleting = true;
            deleteBT.Enabled = false;
            closeBT.Enabled = false;
            statusLabel.Text = "Deleting, please wait...";
            if (Delete != null)
                Delete(this, e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = deleting;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.questionLabel = new Label();
            this.progressBar = new ProgressBar();
            this.statusLabel = new Label();
            this.deleteBT = new Button();
            this.closeBT = new Button();
            this.SuspendLayout();
            // 
            // questionLabel
            // 
            this.questionLabel.Location = new Point(12, 12);
            this.questionLabel.Name = "questionLabel";
            this.questionLabel.Size = new Size(440, 60);
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 78);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(440, 18);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new Point(12, 102);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(440, 18);
            // 
            // deleteBT
            // 
            this.deleteBT.Location = new Point(296, 128);
            this.deleteBT.Name = "deleteBT";
            this.deleteBT.Size = new Size(75, 23);
            this.deleteBT.TabIndex = 0;
            this.deleteBT.Text = "&Delete";
            this.deleteBT.Click += new EventHandler(this.deleteBT_Click);
            // 
            // closeBT
            // 
            this.closeBT.DialogResult = DialogResult.Cancel;
            this.closeBT.Location = new Point(377, 128);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new Size(75, 23);
            this.closeBT.TabIndex = 1;
            this.closeBT.Text = "Cancel";
            // 
            // DeleteSourceForm
            // 
            this.CancelButton = this.closeBT;
            this.ClientSize = new Size(464, 163);
            this.Controls.Add(this.questionLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.deleteBT);
            this.Controls.Add(this.closeBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteSourceForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Delete Source";
            this.ResumeLayout(false);
        }
    }
}
