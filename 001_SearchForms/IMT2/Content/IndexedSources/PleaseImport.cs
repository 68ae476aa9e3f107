using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Shown in place of the source list while the open index holds no sources and no documents.
    /// </summary>
    [ToolboxItem(false)]
    public class PleaseImport : UserControl
    {
        public PleaseImport()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Font = new Font("Segoe UI", 11F);
            label.ForeColor = Color.FromArgb(48, 72, 112);
            label.Text = "This index is empty.\r\n\r\nUse 'Import New Source' to import a web site, a folder of documents, a database or your own DataSet,\r\nor 'Add New Document' to add a single document.";
            this.Controls.Add(label);
            this.BackColor = Color.Transparent;
            this.Visible = false;
        }
    }
}
