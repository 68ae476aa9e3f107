namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Logs
{
    partial class LogViewer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lb_filelist = new System.Windows.Forms.ListBox();
            this.tb_content = new System.Windows.Forms.TextBox();
            this.bt_delete = new System.Windows.Forms.Button();
            this.loggingCB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.label1.Location = new System.Drawing.Point(3, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(579, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "Logs generated during operations while Logging is enabled are written to the ind" +
    "ex directory.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(162, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Please select a log file to view:";
            // 
            // lb_filelist
            // 
            this.lb_filelist.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lb_filelist.FormattingEnabled = true;
            this.lb_filelist.Location = new System.Drawing.Point(7, 105);
            this.lb_filelist.Name = "lb_filelist";
            this.lb_filelist.Size = new System.Drawing.Size(1166, 108);
            this.lb_filelist.TabIndex = 3;
            this.lb_filelist.SelectedIndexChanged += new System.EventHandler(this.lb_filelist_SelectedIndexChanged);
            // 
            // tb_content
            // 
            this.tb_content.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tb_content.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tb_content.Location = new System.Drawing.Point(7, 248);
            this.tb_content.Multiline = true;
            this.tb_content.Name = "tb_content";
            this.tb_content.ReadOnly = true;
            this.tb_content.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_content.Size = new System.Drawing.Size(1166, 415);
            this.tb_content.TabIndex = 4;
            // 
            // bt_delete
            // 
            this.bt_delete.Enabled = false;
            this.bt_delete.Location = new System.Drawing.Point(7, 219);
            this.bt_delete.Name = "bt_delete";
            this.bt_delete.Size = new System.Drawing.Size(75, 23);
            this.bt_delete.TabIndex = 5;
            this.bt_delete.Text = "Delete file";
            this.bt_delete.UseVisualStyleBackColor = true;
            this.bt_delete.Click += new System.EventHandler(this.bt_delete_Click);
            // 
            // loggingCB
            // 
            this.loggingCB.AutoSize = true;
            this.loggingCB.Location = new System.Drawing.Point(7, 82);
            this.loggingCB.Name = "loggingCB";
            this.loggingCB.Size = new System.Drawing.Size(179, 17);
            this.loggingCB.TabIndex = 6;
            this.loggingCB.Text = "Log search engine operations";
            this.loggingCB.UseVisualStyleBackColor = true;
            this.loggingCB.CheckedChanged += new System.EventHandler(this.loggingCB_CheckedChanged);
            // 
            // LogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.loggingCB);
            this.Controls.Add(this.bt_delete);
            this.Controls.Add(this.tb_content);
            this.Controls.Add(this.lb_filelist);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "LogViewer";
            this.Size = new System.Drawing.Size(1176, 666);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox lb_filelist;
        private System.Windows.Forms.TextBox tb_content;
        private System.Windows.Forms.Button bt_delete;
        private System.Windows.Forms.CheckBox loggingCB;
        private string noFilesText = "No log files found, please enable logging and perform some operations.";
    }
}
