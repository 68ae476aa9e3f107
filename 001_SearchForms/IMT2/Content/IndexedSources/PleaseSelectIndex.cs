/*
 * Fills itself with one centred message. It starts hidden, so the host must set Visible to show
 * it, and its transparent background lets the parent show through around the text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Shown over the source list while no index directory is open.
    /// </summary>
    [ToolboxItem(false)]
    public class PleaseSelectIndex : UserControl
    {
        public PleaseSelectIndex()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Font = new Font("Segoe UI", 11F);
            label.ForeColor = Color.FromArgb(48, 72, 112);
            label.Text = "Please choose an index directory above (type a folder and press Open, or Browse).";
            this.Controls.Add(label);
            this.BackColor = Color.Transparent;
            // Starts hidden; the host shows it only while no index is open.
            this.Visible = false;
        }
    }
}
