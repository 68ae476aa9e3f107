/*
 * Collects publish settings for either a folder or an FTP server, saves them through the model and
 * runs the publish on a thread-pool thread. SetModel restores saved settings from a string array
 * whose first entry names the mode. EnableFields keeps only the chosen mode's inputs editable.
 * While publishing, the button is disabled and blockTabChange raised; log lines and the final
 * re-enable are posted to the UI thread with BeginInvoke.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    /// <summary>
    /// Publishes the open index to a folder or to an FTP server (e.g. the web server's index folder) and keeps
    /// the publish settings with the index.
    /// </summary>
    public class Publisher : ContentControl
    {
        private RadioButton rb_folder;
        private RadioButton rb_ftp;
        private TextBox tb_folder;
        private TextBox tb_server;
        private NumericUpDown nud_port;
        private TextBox tb_remoteFolder;
        private TextBox tb_user;
        private TextBox tb_password;
        private CheckBox cb_sendEmail;
        private TextBox tb_testURL;
        private Button bt_publish;
        private TextBox tb_log;

        public Publisher()
        {
            InitializeComponent();
        }

        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            // The FILESYS layout is folder, e-mail flag, test URL. The FTP layout is server, port,
            // remote folder, user, password, e-mail flag, test URL. Any other or shorter array
            // leaves folder mode with empty fields.
            string[] cfg = model.GetPublishConfigInfo();
            rb_folder.Checked = true;
            if (cfg != null && cfg[0] == "FILESYS" && cfg.Length >= 4)
            {
                tb_folder.Text = cfg[1];
                cb_sendEmail.Checked = cfg[2] == "TRUE";
                tb_testURL.Text = cfg[3];
            }
            else if (cfg != null && cfg[0] == "FTP" && cfg.Length >= 8)
            {
                rb_ftp.Checked = true;
                tb_server.Text = cfg[1];
                nud_port.Value = Convert.ToInt32(cfg[2]);
                tb_remoteFolder.Text = cfg[3];
                tb_user.Text = cfg[4];
                tb_password.Text = cfg[5];
                cb_sendEmail.Checked = cfg[6] == "TRUE";
                tb_testURL.Text = cfg[7];
            }
            // Called directly because CheckedChanged does not fire when a radio button keeps its
            // value, as when folder mode was already checked.
            EnableFields(null, EventArgs.Empty);
        }

        private void EnableFields(object sender, EventArgs e)
        {
            tb_folder.Enabled = rb_folder.Checked;
            tb_server.Enabled = nud_port.Enabled = tb_remoteFolder.Enabled = tb_user.Enabled = tb_password.Enabled = rb_ftp.Checked;
        }

        private void bt_publish_Click(object sender, EventArgs e)
        {
            // All control values are read here on the UI thread, and the worker below uses only
            // these locals. Folder and server are trimmed; user name and password are not.
            bool ftp = rb_ftp.Checked, sendEmail = cb_sendEmail.Checked;
            string folder = tb_folder.Text.Trim(), server = tb_server.Text.Trim(), remoteFolder = tb_remoteFolder.Text.Trim();
            string user = tb_user.Text, pass = tb_password.Text;
            int port = (int)nud_port.Value;
            // Settings are saved before publishing, so they persist even if the publish then
            // fails.
            if (ftp)
                model.SavePublishCfgInfo(server, port, remoteFolder, user, pass, sendEmail, tb_testURL.Text);
            else
                model.SavePublishCfgInfo(folder, sendEmail, tb_testURL.Text);

            tb_log.Clear();
            bt_publish.Enabled = false;
            blockTabChange = true;
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (ftp)
                        model.Publish(server, port, remoteFolder, user, pass, Log, sendEmail, null);
                    else
                    {
                        Directory.CreateDirectory(folder);
                        model.Publish(folder, Log, sendEmail, null);
                    }
                    Log("Publish finished.");
                }
                catch (Exception ex)
                {
                    Log("Publish failed: " + ex.Message);
                }
                // Runs after both success and failure, so the button and flag are restored either
                // way.
                BeginInvoke(new MethodInvoker(delegate
                {
                    bt_publish.Enabled = true;
                    blockTabChange = false;
                }));
            });
        }

        private void Log(string line)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                // Each line gets its own new line, in the order the calls were posted.
                tb_log.AppendText(line + Environment.NewLine);
            }));
        }

        private static void AddLabel(Control parent, string text, int x, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            // Shifted 3 pixels down so the text lines up with a text box at the same y; for
            // example, the Server label sits at 65 beside its box at 62.
            label.Location = new Point(x, y + 3);
            label.Text = text;
            parent.Controls.Add(label);
        }

        private void InitializeComponent()
        {
            this.rb_folder = new RadioButton();
            this.rb_ftp = new RadioButton();
            this.tb_folder = new TextBox();
            this.tb_server = new TextBox();
            this.nud_port = new NumericUpDown();
            this.tb_remoteFolder = new TextBox();
            this.tb_user = new TextBox();
            this.tb_password = new TextBox();
            this.cb_sendEmail = new CheckBox();
            this.tb_testURL = new TextBox();
            this.bt_publish = new Button();
            this.tb_log = new TextBox();
            this.SuspendLayout();
            this.rb_folder.AutoSize = true;
            this.rb_folder.Location = new Point(7, 10);
            this.rb_folder.Text = "Publish to a &folder";
            this.rb_folder.CheckedChanged += new EventHandler(this.EnableFields);
            this.tb_folder.Location = new Point(150, 9);
            this.tb_folder.Size = new Size(370, 20);
            this.rb_ftp.AutoSize = true;
            this.rb_ftp.Location = new Point(7, 38);
            this.rb_ftp.Text = "Publish to an F&TP server";
            this.rb_ftp.CheckedChanged += new EventHandler(this.EnableFields);
            AddLabel(this, "Server", 25, 62);
            this.tb_server.Location = new Point(150, 62);
            this.tb_server.Size = new Size(230, 20);
            AddLabel(this, "Port", 390, 62);
            this.nud_port.Location = new Point(430, 62);
            this.nud_port.Size = new Size(90, 20);
            this.nud_port.Maximum = 65535;
            this.nud_port.Value = 21;
            AddLabel(this, "Remote folder", 25, 88);
            this.tb_remoteFolder.Location = new Point(150, 88);
            this.tb_remoteFolder.Size = new Size(370, 20);
            AddLabel(this, "User name", 25, 114);
            this.tb_user.Location = new Point(150, 114);
            this.tb_user.Size = new Size(150, 20);
            AddLabel(this, "Password", 310, 114);
            this.tb_password.Location = new Point(370, 114);
            this.tb_password.Size = new Size(150, 20);
            this.tb_password.UseSystemPasswordChar = true;
            this.cb_sendEmail.AutoSize = true;
            this.cb_sendEmail.Location = new Point(7, 144);
            this.cb_sendEmail.Text = "Send the publish log by e-mail (the Windows Service's e-mail settings)";
            AddLabel(this, "Search page to test", 7, 170);
            this.tb_testURL.Location = new Point(150, 170);
            this.tb_testURL.Size = new Size(370, 20);
            this.bt_publish.Location = new Point(7, 200);
            this.bt_publish.Size = new Size(110, 26);
            this.bt_publish.Text = "&Publish Now";
            this.bt_publish.Click += new EventHandler(this.bt_publish_Click);
            this.tb_log.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tb_log.Location = new Point(7, 235);
            this.tb_log.Multiline = true;
            this.tb_log.ReadOnly = true;
            this.tb_log.ScrollBars = ScrollBars.Vertical;
            this.tb_log.Size = new Size(513, 145);
            this.Controls.Add(this.rb_folder);
            this.Controls.Add(this.tb_folder);
            this.Controls.Add(this.rb_ftp);
            this.Controls.Add(this.tb_server);
            this.Controls.Add(this.nud_port);
            this.Controls.Add(this.tb_remoteFolder);
            this.Controls.Add(this.tb_user);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.cb_sendEmail);
            this.Controls.Add(this.tb_testURL);
            this.Controls.Add(this.bt_publish);
            this.Controls.Add(this.tb_log);
            this.Name = "Publisher";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
