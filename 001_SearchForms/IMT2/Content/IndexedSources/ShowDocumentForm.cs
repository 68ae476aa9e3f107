/*
 * Displays one indexed document in a dialog. The constructor fills a two-column name/value list
 * from the document's record. The Shown handler then asks the model for the indexed text, so the
 * window is already on screen before that read runs. A null document skips both steps and leaves
 * only a notice in the text box. Errors while reading the text are shown in the same box instead
 * of escaping the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Shows an indexed document's fields and the text the index holds for it.
    /// </summary>
    internal class ShowDocumentForm : Form
    {
        private Document doc;
        private IndexModel model;

        private ListView fieldList;
        private Label textLabel;
        private TextBox textTB;
        private Button closeBT;

        public ShowDocumentForm(Document doc, IndexModel model)
        {
            this.doc = doc;
            this.model = model;
            InitializeComponent();

            // With no document, the field list stays empty and the title keeps its default
            // "Document"; the Shown handler returns early on the same check.
            if (doc == null)
            {
                textTB.Text = "The document is no longer in the index.";
                return;
            }
            DocumentRecord record = doc.DocumentRecord;
            AddField("URI", doc.Uri.AbsoluteUri);
            AddField("Title", record.Title);
            AddField("Description", record.Description);
            AddField("Custom Data", record.CustomData);
            AddField("Location Category", record.LocationCategory == null ? "" : record.LocationCategory.Name);
            string contents = "";
            // Names are joined with ", " only between items: News and Sports give "News, Sports",
            // and no categories give an empty value.
            foreach (ContentCategoryRecord content in record.ContentCategories)
                contents += (contents.Length > 0 ? ", " : "") + content.Name;
            AddField("Content Categories", contents);
            string groups = "";
            foreach (SecurityGroupRecord group in record.SecurityGroups)
                groups += (groups.Length > 0 ? ", " : "") + group.Name;
            AddField("Security Groups", groups);
            AddField("Date Indexed", record.LastDateIndexed.ToString());
            this.Text = "Document - " + doc.Uri.AbsoluteUri;
        }

        private void AddField(string name, string value)
        {
            ListViewItem item = new ListViewItem(name);
            // Null values become empty sub-items, so every row still has a Value column.
            item.SubItems.Add(value == null ? "" : value);
            fieldList.Items.Add(item);
        }

        private void ShowDocumentForm_Shown(object sender, EventArgs e)
        {
            if (doc == null)
                return;
            Cursor = Cursors.WaitCursor;
            try
            {
                textTB.Text = model.GetDocumentText(doc);
            }
            catch (Exception ex)
            {
                textTB.Text = "The document's text could not be read: " + ex.Message;
            }
            Cursor = Cursors.Default;
        }

        private void InitializeComponent()
        {
            this.fieldList = new ListView();
            this.textLabel = new Label();
            this.textTB = new TextBox();
            this.closeBT = new Button();
            this.SuspendLayout();
            // 
            // fieldList
            // 
            this.fieldList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fieldList.Columns.Add("Field", 130);
            this.fieldList.Columns.Add("Value", 580);
            this.fieldList.FullRowSelect = true;
            this.fieldList.HeaderStyle = ColumnHeaderStyle.None;
            this.fieldList.Location = new Point(12, 12);
            this.fieldList.Name = "fieldList";
            this.fieldList.Size = new Size(720, 150);
            this.fieldList.TabIndex = 0;
            this.fieldList.View = View.Details;
            // 
            // textLabel
            // 
            this.textLabel.AutoSize = true;
            this.textLabel.Location = new Point(12, 170);
            this.textLabel.Name = "textLabel";
            this.textLabel.Text = "Indexed text:";
            // 
            // textTB
            // 
            this.textTB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textTB.Location = new Point(12, 190);
            this.textTB.Multiline = true;
            this.textTB.Name = "textTB";
            this.textTB.ReadOnly = true;
            this.textTB.ScrollBars = ScrollBars.Vertical;
            this.textTB.Size = new Size(720, 300);
            this.textTB.TabIndex = 1;
            // 
            // closeBT
            // 
            this.closeBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeBT.DialogResult = DialogResult.OK;
            this.closeBT.Location = new Point(657, 500);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new Size(75, 23);
            this.closeBT.TabIndex = 2;
            this.closeBT.Text = "Close";
            // 
            // ShowDocumentForm
            // 
            this.AcceptButton = this.closeBT;
            this.CancelButton = this.closeBT;
            this.ClientSize = new Size(744, 535);
            this.Controls.Add(this.fieldList);
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.textTB);
            this.Controls.Add(this.closeBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.MinimizeBox = false;
            this.Name = "ShowDocumentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Document";
            this.Shown += new EventHandler(this.ShowDocumentForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
