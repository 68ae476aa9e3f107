/*
 * Logs documents the server failed to deliver so that they can be shown after an import.
 * ReaderExceptionHandler is meant to be subscribed to the engine's event and may run on import
 * threads, so every access to the list holds its lock. ReaderExceptionList returns a snapshot
 * array, and the viewer is built from that snapshot, so errors added later do not appear in a
 * viewer that is already open. Init empties the log before each job.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Collects the documents the server failed to deliver during an import (the engine's ReaderExceptionOccurred)
    /// and shows them as the "Server Error Log".
    /// </summary>
    public class ReaderExceptionLog
    {
        /// <summary>
        /// Holds ReaderExceptionOccurredEventArgs and is also the lock object.
        /// </summary>
        private ArrayList exceptions = new ArrayList();

        /// <summary>Empties the log before a new job.</summary>
        public void Init()
        {
            lock (exceptions)
                exceptions.Clear();
        }

        public void ReaderExceptionHandler(object sender, ReaderExceptionOccurredEventArgs e)
        {
            lock (exceptions)
                exceptions.Add(e);
        }

        public ReaderExceptionOccurredEventArgs[] ReaderExceptionList
        {
            get
            {
                // ToArray with the element type returns a typed array; an empty log gives a
                // zero-length array and an empty viewer.
                lock (exceptions)
                    return (ReaderExceptionOccurredEventArgs[])exceptions.ToArray(typeof(ReaderExceptionOccurredEventArgs));
            }
        }

        public void ShowLogViewerReaderExceptions(Form parent)
        {
            ReaderExceptionLogViewer viewer = new ReaderExceptionLogViewer(ReaderExceptionList);
            viewer.ShowDialog(parent);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            viewer.Dispose();
        }
    }

    /// <summary>
    /// Lists the logged documents with the server's answer.
    /// </summary>
    internal class ReaderExceptionLogViewer : Form
    {
        private ListView list;
        private Button closeBT;

        public ReaderExceptionLogViewer(ReaderExceptionOccurredEventArgs[] errors)
        {
            InitializeComponent();
            foreach (ReaderExceptionOccurredEventArgs error in errors)
            {
                // Only an HTTP failure carries a response with a status, so other errors leave
                // that column blank; a 404 reply shows 404 followed by the server's description.
                HttpWebResponse response = error.Exception == null ? null : error.Exception.Response as HttpWebResponse;
                // A null Uri or a null exception gives an empty cell instead of throwing.
                ListViewItem item = new ListViewItem(error.Uri == null ? "" : error.Uri.ToString());
                item.SubItems.Add(response != null ? ((int)response.StatusCode).ToString() + " " + response.StatusDescription : "");
                item.SubItems.Add(error.Exception == null ? "" : error.Exception.Message);
                list.Items.Add(item);
            }
        }

        private void InitializeComponent()
        {
            this.list = new ListView();
            this.closeBT = new Button();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.list.Columns.Add("Document", 330);
            this.list.Columns.Add("Server response", 150);
            this.list.Columns.Add("Error", 260);
            this.list.FullRowSelect = true;
            this.list.Location = new Point(12, 12);
            this.list.Name = "list";
            this.list.Size = new Size(760, 380);
            this.list.TabIndex = 0;
            this.list.View = View.Details;
            // 
            // closeBT
            // 
            this.closeBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeBT.DialogResult = DialogResult.OK;
            this.closeBT.Location = new Point(697, 402);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new Size(75, 23);
            this.closeBT.TabIndex = 1;
            this.closeBT.Text = "Close";
            // 
            // ReaderExceptionLogViewer
            // 
            this.AcceptButton = this.closeBT;
            this.CancelButton = this.closeBT;
            this.ClientSize = new Size(784, 437);
            this.Controls.Add(this.list);
            this.Controls.Add(this.closeBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.MinimizeBox = false;
            this.Name = "ReaderExceptionLogViewer";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Server Error Log";
            this.ResumeLayout(false);
        }
    }
}
