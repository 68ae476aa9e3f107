/*
 * Screen that deletes the open index. After a Yes to a warning naming the index directory, it asks
 * the model to delete the index files, passing whether the configuration checkbox is ticked, and
 * reports completion in a status label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DeleteIndex
{
    /// <summary>
    /// Deletes the open index's files, and on request its configuration too.
    /// </summary>
    public class DeleteIndex : ContentControl
    {
        private Label label1;
        private CheckBox cb_deleteConfiguration;
        private Button bt_delete;
        private Label lb_status;

        public DeleteIndex()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            base.Activate();
            // Cleared on each activation so a message from an earlier deletion is not shown again.
            lb_status.Text = "";
        }

        private void bt_delete_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes != MessageBox.Show(ParentForm, "Delete the index in " + model.Configuration.IndexDirectory + "? This cannot be undone.", "Delete Index", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                return;
            model.DeleteIndexFiles(cb_deleteConfiguration.Checked);
            lb_status.Text = "The index has been deleted.";
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cb_deleteConfiguration = new CheckBox();
            this.bt_delete = new Button();
            this.lb_status = new Label();
            this.SuspendLayout();
            this.label1.Font = new Font("Segoe UI", 10F);
            this.label1.Location = new Point(3, 11);
            this.label1.Size = new Size(515, 60);
            this.label1.Text = "Deletes every indexed document of this index. Its sources stay listed, so they can be re-imported, unless the configuration is deleted too.";
            this.cb_deleteConfiguration.AutoSize = true;
            this.cb_deleteConfiguration.Location = new Point(7, 80);
            this.cb_deleteConfiguration.Text = "Also delete the configuration (settings, sources, locations, contents, security groups and stop words)";
            this.bt_delete.Location = new Point(7, 110);
            this.bt_delete.Size = new Size(110, 26);
            this.bt_delete.Text = "&Delete Index";
            this.bt_delete.Click += new EventHandler(this.bt_delete_Click);
            this.lb_status.AutoSize = true;
            this.lb_status.Location = new Point(4, 150);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_deleteConfiguration);
            this.Controls.Add(this.bt_delete);
            this.Controls.Add(this.lb_status);
            this.Name = "DeleteIndex";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
