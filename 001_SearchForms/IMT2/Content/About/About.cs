/*
 * Shows the product name, this program's assembly version together with the search engine
 * assembly's version, and the licence level reported by LicenseLevel.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.About
{
    /// <summary>
    /// The product, its version and the licence level it runs at.
    /// </summary>
    public class About : ContentControl
    {
        private Label lb_product;
        private Label lb_version;
        private Label lb_licence;

        public About()
        {
            InitializeComponent();
            // Two versions are read: this executing assembly's, and the one holding
            // Zallavio.SearchEngine.Configuration.
            lb_version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version
                + " (search engine " + typeof(Zallavio.SearchEngine.Configuration).Assembly.GetName().Version + ")";
            lb_licence.Text = "Licence: " + new LicenseLevel().Level;
        }

        private void InitializeComponent()
        {
            this.lb_product = new Label();
            this.lb_version = new Label();
            this.lb_licence = new Label();
            this.SuspendLayout();
            this.lb_product.AutoSize = true;
            this.lb_product.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            this.lb_product.Location = new Point(3, 11);
            this.lb_product.Text = "Zallavio Search Index Manager";
            this.lb_version.AutoSize = true;
            this.lb_version.Location = new Point(5, 50);
            this.lb_licence.AutoSize = true;
            this.lb_licence.Location = new Point(5, 72);
            this.Controls.Add(this.lb_product);
            this.Controls.Add(this.lb_version);
            this.Controls.Add(this.lb_licence);
            this.Name = "About";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
