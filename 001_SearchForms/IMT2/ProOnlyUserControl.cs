using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Shown in place of a screen that the current licence level does not include.
    /// </summary>
    public class ProOnlyUserControl : UserControl
    {
        private System.Windows.Forms.Label lb_proOnly;

        public ProOnlyUserControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lb_proOnly = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_proOnly
            // 
            this.lb_proOnly.AutoSize = true;
            this.lb_proOnly.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.lb_proOnly.Location = new System.Drawing.Point(40, 40);
            this.lb_proOnly.Name = "lb_proOnly";
            this.lb_proOnly.TabIndex = 0;
            this.lb_proOnly.Text = "This feature is available in the Pro edition only.";
            // 
            // ProOnlyUserControl
            // 
            this.Controls.Add(this.lb_proOnly);
            this.Name = "ProOnlyUserControl";
            this.Size = new System.Drawing.Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
