using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// The notice shown at start while the licence level is Trial.
    /// </summary>
    public class NagForm : Form
    {
        private System.Windows.Forms.Label lb_trial;
        private System.Windows.Forms.Button bt_ok;

        public NagForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lb_trial = new System.Windows.Forms.Label();
            this.bt_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_trial
            // 
            this.lb_trial.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.lb_trial.Location = new System.Drawing.Point(20, 20);
            this.lb_trial.Name = "lb_trial";
            this.lb_trial.Size = new System.Drawing.Size(420, 110);
            this.lb_trial.TabIndex = 0;
            this.lb_trial.Text = "This is a Trial (evaluation) copy of Zallavio Search.\r\n\r\n" +
                "A licence is needed to use it beyond the evaluation.";
            // 
            // bt_ok
            // 
            this.bt_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_ok.Location = new System.Drawing.Point(345, 140);
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.Size = new System.Drawing.Size(95, 28);
            this.bt_ok.TabIndex = 1;
            this.bt_ok.Text = "OK";
            this.bt_ok.UseVisualStyleBackColor = true;
            // 
            // NagForm
            // 
            this.AcceptButton = this.bt_ok;
            this.CancelButton = this.bt_ok;
            this.ClientSize = new System.Drawing.Size(460, 185);
            this.Controls.Add(this.lb_trial);
            this.Controls.Add(this.bt_ok);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NagForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zallavio Search - Trial";
            this.ResumeLayout(false);
        }
    }
}
