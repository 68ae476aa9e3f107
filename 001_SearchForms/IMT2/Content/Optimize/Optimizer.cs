/*
 * Starts an index optimization through the model and shows its progress. The click disables the
 * button, raises blockTabChange and resets the bar, and the model then reports back through two
 * callbacks. Both callbacks post their work with BeginInvoke, so they may be called from any
 * thread. Finished restores the button and the flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Optimize
{
    /// <summary>
    /// Optimizes the open index (merges it into one slice without deleted documents) and shows the progress.
    /// </summary>
    public class Optimizer : ContentControl
    {
        private Label label1;
        private Button bt_optimize;
        private ProgressBar progressBar1;
        private Label lb_status;

        public Optimizer()
        {
            InitializeComponent();
        }

        private void bt_optimize_Click(object sender, EventArgs e)
        {
            bt_optimize.Enabled = false;
            blockTabChange = true;
            lb_status.Text = "Optimizing, please wait...";
            progressBar1.Value = 0;
            model.Optimize(UpdateProgress, Finished);
        }

        private void UpdateProgress(int percent, int totalItems, string progress)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                // Clamps to the bar's 0-100 range, so 120 shows as 100 and -5 as 0 instead of
                // throwing.
                progressBar1.Value = Math.Max(0, Math.Min(100, percent));
            }));
        }

        private void Finished(string message)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                lb_status.Text = message;
                bt_optimize.Enabled = true;
                blockTabChange = false;
            }));
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.bt_optimize = new Button();
            this.progressBar1 = new ProgressBar();
            this.lb_status = new Label();
            this.SuspendLayout();
            this.label1.Font = new Font("Segoe UI", 10F);
            this.label1.Location = new Point(3, 11);
            this.label1.Size = new Size(515, 60);
            this.label1.Text = "Optimizing merges the index into one slice and drops deleted documents, so searches run faster. Optimize after large imports.";
            this.bt_optimize.Location = new Point(7, 80);
            this.bt_optimize.Size = new Size(110, 26);
            this.bt_optimize.Text = "&Optimize Now";
            this.bt_optimize.Click += new EventHandler(this.bt_optimize_Click);
            this.progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new Point(7, 120);
            this.progressBar1.Size = new Size(513, 20);
            this.lb_status.AutoSize = true;
            this.lb_status.Location = new Point(4, 150);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bt_optimize);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lb_status);
            this.Name = "Optimizer";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
