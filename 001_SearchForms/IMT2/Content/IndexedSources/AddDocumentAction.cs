/*
 * Runs the dialog for adding one document. Start shows AddDocumentForm modally, and its Add button
 * raises AddDocument. This action handles that event by checking the URL, locking the form and
 * calling the model's AddDocument with the form's OnAddEnd as the completion callback. While the
 * dialog is open, the model's reader exceptions go to the shared log. After it closes, a warning
 * and the log viewer appear if an add was attempted and the log holds entries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions
{
    /// <summary>
    /// Adds one document, given by its URL, to the index (it is listed under the Unassigned documents).
    /// </summary>
    internal class AddDocumentAction : IIndexAction
    {
        private ReaderExceptionLog readerLog;
        private IndexModel model;
        private Form callerForm;
        private AddDocumentForm addForm;

        /// <summary>
        /// Becomes true only once a well-formed URL has been handed to the model; a rejected URL or
        /// a plain Cancel leaves it false.
        /// </summary>
        private bool didAction = false;
        public bool DidAction
        {
            get { return didAction; }
        }

        public AddDocumentAction(Form callerForm, IndexModel model, ReaderExceptionLog readerLog)
        {
            this.callerForm = callerForm;
            this.model = model;
            this.readerLog = readerLog;
        }

        public void Start()
        {
            addForm = new AddDocumentForm();
            addForm.AddDocument += addForm_AddDocument;
            // Both handlers are attached only for the dialog's lifetime and detached once
            // ShowDialog returns, so later model events do not reach this action.
            model.ReaderExceptionOccurred += model_ReaderExceptionOccurred;
            addForm.ShowDialog(callerForm);
            model.ReaderExceptionOccurred -= model_ReaderExceptionOccurred;
            addForm.AddDocument -= addForm_AddDocument;
            addForm.Dispose();

            if (didAction && readerLog.ReaderExceptionList.Length > 0)
            {
                MessageBox.Show(callerForm, "The server did not deliver the document; see the error log.", "Add New Document",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                readerLog.ShowLogViewerReaderExceptions(callerForm);
            }
        }

        void model_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            readerLog.ReaderExceptionHandler(sender, e);
        }

        private void addForm_AddDocument(object sender, EventArgs e)
        {
            // Only absolute, well-formed URIs pass. Text without a scheme gets the error box, and
            // the dialog stays open for correction.
            if (!Uri.IsWellFormedUriString(addForm.Url, UriKind.Absolute))
            {
                MessageBox.Show(addForm,
                    "Please correct the URL (eg. it should start with http://, file:/// or https://).",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            didAction = true;
            addForm.OnAddStart();
            model.AddDocument(addForm.Url, new IndexModel.FinishedDelegate(addForm.OnAddEnd));
        }
    }

    /// <summary>
    /// Asks for the URL of the document to add and waits while it is added.
    /// </summary>
    internal class AddDocumentForm : Form
    {
        public event EventHandler AddDocument;

        private Label urlLabel;
        private TextBox urlTB;
        private Label statusLabel;
        private Button addBT;
        private Button closeBT;
        private bool adding = false;

        public AddDocumentForm()
        {
            InitializeComponent();
        }

        public string Url
        {
            get { return urlTB.Text.Trim(); }
        }

        public void OnAddStart()
        {
            adding = true;
            urlTB.ReadOnly = true;
            addBT.Enabled = false;
            closeBT.Enabled = false;
            statusLabel.Text = "Adding the document, please wait...";
        }

        public void OnAddEnd()
        {
            // As the model's completion callback this can arrive off the UI thread; Invoke re-runs
            // it on the form's thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(OnAddEnd));
                return;
            }
            adding = false;
            // adding is cleared first because setting DialogResult closes the modal form, and
            // OnFormClosing would cancel that close while adding is true.
            DialogResult = DialogResult.OK;
        }

        private void addBT_Click(object sender, EventArgs e)
        {
            if (AddDocument != null)
                AddDocument(this, e);
        }

        private void urlTB_TextChanged(object sender, EventArgs e)
        {
            addBT.Enabled = urlTB.Text.Trim().Length > 0;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Blocks every close while an add is running, including Cancel, Escape and the
            // window's close box.
            e.Cancel = adding;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.urlLabel = new Label();
            this.urlTB = new TextBox();
            this.statusLabel = new Label();
            this.addBT = new Button();
            this.closeBT = new Button();
            this.SuspendLayout();
            // 
            // urlLabel
            // 
            this.urlLabel.AutoSize = true;
            this.urlLabel.Location = new Point(12, 15);
            this.urlLabel.Name = "urlLabel";
            this.urlLabel.Text = "Document URL (http://, https:// or file:///):";
            // 
            // urlTB
            // 
            this.urlTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.urlTB.Location = new Point(12, 36);
            this.urlTB.Name = "urlTB";
            this.urlTB.Size = new Size(500, 22);
            this.urlTB.TabIndex = 0;
            this.urlTB.TextChanged += new EventHandler(this.urlTB_TextChanged);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new Point(12, 66);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(340, 20);
            // 
            // addBT
            // 
            this.addBT.Enabled = false;
            this.addBT.Location = new Point(356, 66);
            this.addBT.Name = "addBT";
            this.addBT.Size = new Size(75, 23);
            this.addBT.TabIndex = 1;
            this.addBT.Text = "&Add";
            this.addBT.Click += new EventHandler(this.addBT_Click);
            // 
            // closeBT
            // 
            this.closeBT.DialogResult = DialogResult.Cancel;
            this.closeBT.Location = new Point(437, 66);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new Size(75, 23);
            this.closeBT.TabIndex = 2;
            this.closeBT.Text = "Cancel";
            // 
            // AddDocumentForm
            // 
            this.AcceptButton = this.addBT;
            this.CancelButton = this.closeBT;
            this.ClientSize = new Size(524, 101);
            this.Controls.Add(this.urlLabel);
            this.Controls.Add(this.urlTB);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.addBT);
            this.Controls.Add(this.closeBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddDocumentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add New Document";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
