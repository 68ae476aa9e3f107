/*
 * Hosts two separate jobs. On activation it asks the model whether plug-ins loaded and shows any
 * problem text. On request it creates the target folder and has the model write a project there,
 * where language index 0 maps to "CSharp" and anything else to "VB". Failures while creating are
 * shown in a label rather than thrown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Plugin
{
    /// <summary>
    /// Shows whether the plug-ins of the open index loaded, and creates a new plug-in project (C# or VB.NET)
    /// from the templates shipped with the tool.
    /// </summary>
    public class Plugin : ContentControl
    {
        private Label label1;
        private Label lb_status;
        private Label label2;
        private ComboBox cb_language;
        private TextBox tb_path;
        private Button bt_browse;
        private Button bt_create;
        private Label lb_created;

        public Plugin()
        {
            InitializeComponent();
            // Set after InitializeComponent, since the two language items exist only once it has
            // run.
            cb_language.SelectedIndex = 0;
        }

        public override void Activate()
        {
            base.Activate();
            string problem = "";
            // IsPluginOK reports the failure text through the ref parameter, which is shown only
            // when it returns false.
            if (model.IsPluginOK(ref problem))
                lb_status.Text = "Plug-in status: OK (plug-in assemblies are loaded from the \"plugins\" folder of the index directory).";
            else
                lb_status.Text = "Plug-in status: there was a problem loading the plug-ins:\r\n" + problem;
        }

        private void bt_browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = tb_path.Text;
                // Only an OK result replaces the path; cancelling keeps the typed text.
                if (dialog.ShowDialog(ParentForm) == DialogResult.OK)
                    tb_path.Text = dialog.SelectedPath;
            }
        }

        private void bt_create_Click(object sender, EventArgs e)
        {
            try
            {
                // Also creates missing parent folders, and does nothing if the folder already
                // exists.
                Directory.CreateDirectory(tb_path.Text);
                model.CreatePluginProject(tb_path.Text, cb_language.SelectedIndex == 0 ? "CSharp" : "VB");
                lb_created.Text = "The plug-in project has been created in " + tb_path.Text;
            }
            catch (Exception ex)
            {
                lb_created.Text = "The plug-in project could not be created: " + ex.Message;
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.lb_status = new Label();
            this.label2 = new Label();
            this.cb_language = new ComboBox();
            this.tb_path = new TextBox();
            this.bt_browse = new Button();
            this.bt_create = new Button();
            this.lb_created = new Label();
            this.SuspendLayout();
            this.label1.Font = new Font("Segoe UI", 10F);
            this.label1.Location = new Point(3, 11);
            this.label1.Size = new Size(515, 40);
            this.label1.Text = "A plug-in is told of the engine's actions (a document is to be indexed, was indexed, ...) and can change what happens.";
            this.lb_status.Location = new Point(5, 55);
            this.lb_status.Size = new Size(515, 45);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(5, 113);
            this.label2.Text = "Create a new plug-in project in:";
            this.cb_language.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_language.Items.AddRange(new object[] { "C#", "VB.NET" });
            this.cb_language.Location = new Point(7, 135);
            this.cb_language.Size = new Size(80, 21);
            this.tb_path.Location = new Point(95, 135);
            this.tb_path.Size = new Size(335, 20);
            this.tb_path.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SearchPlugin");
            this.bt_browse.Location = new Point(435, 133);
            this.bt_browse.Size = new Size(85, 24);
            this.bt_browse.Text = "&Browse...";
            this.bt_browse.Click += new EventHandler(this.bt_browse_Click);
            this.bt_create.Location = new Point(7, 165);
            this.bt_create.Size = new Size(110, 26);
            this.bt_create.Text = "&Create Project";
            this.bt_create.Click += new EventHandler(this.bt_create_Click);
            this.lb_created.Location = new Point(5, 200);
            this.lb_created.Size = new Size(515, 45);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lb_status);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_language);
            this.Controls.Add(this.tb_path);
            this.Controls.Add(this.bt_browse);
            this.Controls.Add(this.bt_create);
            this.Controls.Add(this.lb_created);
            this.Name = "Plugin";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
