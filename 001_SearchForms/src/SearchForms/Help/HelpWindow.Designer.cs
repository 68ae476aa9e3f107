namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
    partial class Help2
    {
        private LoadingControl loadingControl1;
        private System.Windows.Forms.Label label1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(101, 166);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(268, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "The online Help has been opened in your web browser.";
            // 
            // Help2
            // 
            this.Controls.Add(this.label1);
            this.Name = "Help2";
            this.Size = new System.Drawing.Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
