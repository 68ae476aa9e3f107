/*
 * A settings panel that controls a Windows service and edits its per-index schedule and email-log
 * options. When a model is set or the panel is activated, UpdateValues copies the model's
 * configuration into the controls under the initializingValues guard, so the change handlers don't
 * mark the panel dirty; later edits set dirty, and Save validates the input, writes the controls
 * back and persists them through the model. The list of index directories is kept apart: it is
 * read from and written to a separate service Configuration object, not the model. A one-second
 * timer, started in OnLoad, polls the service so that the start, stop and reimport buttons match
 * its state. Start and stop first offer an elevated restart when UAC is on and the process is not
 * elevated.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Diagnostics;
using System.Data.SqlTypes;
using Zallavio.SearchEngine.Utils;
using System.IO;
using System.Reflection;
using System.Security.Principal;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService
{
    public class WindowsService : ContentControl
    {
        /// <summary>
        /// Bound to the service by name in the constructor; every start, stop and status query in
        /// this panel goes through it.
        /// </summary>
        ServiceController serviceController1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox indexDirectoriesTB;
        private System.Windows.Forms.Button saveBT;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button stopBT;
        private System.Windows.Forms.Button startBT;
        private System.Windows.Forms.Label statusLbl;
        /// <summary>
        /// Fires once a second. Because its SynchronizingObject is this control, each Elapsed call
        /// runs on the UI thread, so UpdateStatus can touch controls directly.
        /// </summary>
        private System.Timers.Timer statusUpdater;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lb_about;
        private System.Windows.Forms.NumericUpDown tb_rebuildFreq;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cb_optimize;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp3;
        private System.Windows.Forms.Label label5;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp1;
        private System.Windows.Forms.NumericUpDown tb_rebuildHr;
        private System.Windows.Forms.Label label4;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox groupBox3;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp4;
        private System.Windows.Forms.Button bt_reimportNow;
        private System.Windows.Forms.TextBox tb_fromEmail;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox cb_sendEmail;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tb_username;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tb_server;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp8;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tb_toEmail;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tb_password;
        private Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp helpPopUp10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown tb_port;
        /// <summary>
        /// True while code, not the user, is filling the controls. Every change handler checks it
        /// before setting dirty, so loading values never counts as an edit.
        /// </summary>
        bool initializingValues = false;
        /// <summary>
        /// Holds the index-directory list, which is loaded in OnLoad and written in Save
        /// independently of model.Configuration.
        /// </summary>
        Zallavio.SearchEngine.WindowsService.Configuration serviceConfiguration = new Zallavio.SearchEngine.WindowsService.Configuration();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because the shield calls below need startBT and
        /// stopBT to exist.
        /// </summary>
        public WindowsService()
        {
            InitializeComponent();
            serviceController1 = new ServiceController();
            // The service name is a fixed prefix plus a number; the controller touches the service
            // only when it is refreshed or queried.
            serviceController1.ServiceName = "Zallavio_Search_Index_Service_" + 2021;
            // When the process is not admin, the buttons get the elevation shield, because
            // clicking them may lead to an elevated restart through CheckAdminUAC.
            if (!IndexLogic.IsAdmin())
            {
                IndexLogic.AddShieldToButton(startBT);
                IndexLogic.AddShieldToButton(stopBT);
            }
        }

        /// <summary>
        /// base.SetModel runs first; UpdateValues then reads model.Configuration to fill the
        /// controls, and the settings group caption shows the index directory.
        /// </summary>
        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            groupBox3.Text = "Settings specific to: " + model.Configuration.IndexDirectory;
            UpdateValues();
        }

        /// <summary>
        /// Reloads the controls from the stored configuration each time the panel is shown, which
        /// overwrites any values typed earlier that were not saved.
        /// </summary>
        public override void Activate()
        {
            UpdateValues();
            base.Activate();
        }

        /// <summary>
        /// Copies each stored setting into its control. The flag is raised first and cleared last,
        /// so the TextChanged and CheckedChanged events raised by these assignments don't set
        /// dirty.
        /// </summary>
        private void UpdateValues()
        {
            initializingValues = true;
            tb_rebuildFreq.Value = (decimal)model.Configuration.ServiceRebuildFrequency;
            tb_rebuildHr.Value = (decimal)model.Configuration.ServiceRebuildHour;
            cb_optimize.Checked = model.Configuration.ServiceWillOptimizeIndex;
            cb_sendEmail.Checked = model.Configuration.ServiceWillSendEmailLog;
            tb_fromEmail.Text = model.Configuration.SmtpEmailFrom;
            tb_toEmail.Text = model.Configuration.SmtpEmailTo;
            tb_server.Text = model.Configuration.SmtpMailServer;
            // The password is stored encrypted. A null or empty value gives a blank box without
            // calling Decrypt.
            if (model.Configuration.SmtpPassword != null && model.Configuration.SmtpPassword.Length > 0)
                tb_password.Text = SSTCryptographer.Decrypt(model.Configuration.SmtpPassword);
            else
                tb_password.Text = "";
            tb_port.Text = model.Configuration.SmtpServerPort.ToString() ?? "";
            tb_username.Text = model.Configuration.SmtpUsername;
            // Runs here as well as in the checkbox handler, because the handler's enabling step
            // depends on the checked state just loaded.
            EnableFieldsForEmail();
            initializingValues = false;
        }

        /// <summary>
        /// All six SMTP inputs follow the send-email checkbox: for example, unchecking it disables
        /// the from, to, server, port, password and username fields together.
        /// </summary>
        private void EnableFieldsForEmail()
        {
            tb_fromEmail.Enabled = cb_sendEmail.Checked;
            tb_toEmail.Enabled = cb_sendEmail.Checked;
            tb_server.Enabled = cb_sendEmail.Checked;
            tb_port.Enabled = cb_sendEmail.Checked;
            tb_password.Enabled = cb_sendEmail.Checked;
            tb_username.Enabled = cb_sendEmail.Checked;
        }

        /// <summary>
        /// Checks the three required email fields only when sending is enabled; port, username and
        /// password are not checked. The messages are collected so that one dialog lists every
        /// missing field, and false stops Save before anything is written.
        /// </summary>
        private bool ValidateData()
        {
            if (cb_sendEmail.Checked)
            {
                string err = "";
                if (tb_fromEmail.Text.Trim().Length == 0)
                {
                    err += "The from email address is not set, it should be set to an email address that the message should 'come from'.  Usually this is the email associated with the SMTP account.  Or uncheck the send email box.\r\n\r\n";
                }
                if (tb_toEmail.Text.Trim().Length == 0)
                {
                    err += "The to email address is not set, it should be set to an email address that the message should be sent to.  Usually this is your own email address.  Or uncheck the send email box.\r\n\r\n";
                }
                if (tb_server.Text.Trim().Length == 0)
                {
                    err += "The to SMTP server name is not set, it should be set to an SMTP server that you can use to send emails.  Or uncheck the send email box.\r\n\r\n";
                }
                if (err.Length > 0)
                {
                    MessageBox.Show(this, "Please correct the following:\r\n\r\n" + err, "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the current Windows identity name, lowercased, ends in "\system"; for example
        /// "NT AUTHORITY\SYSTEM" becomes "nt authority\system" and matches.
        /// </summary>
        internal static bool AmRunningAsSystem
        {
            get
            {
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(wi);
                return principal.Identity.Name.ToLower().EndsWith(@"\system");
            }
        }

        /// <summary>
        /// Shows the service status once at once and then hooks the timer for later updates. The
        /// directory text is loaded under the initializingValues guard so that filling it does not
        /// set dirty, and the caret is moved to the end of the text.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateStatus();
            statusUpdater.Elapsed += new System.Timers.ElapsedEventHandler(statusUpdater_Elapsed);
            statusUpdater.Start();

            initializingValues = true;
            string[] dirs = serviceConfiguration.GetIndexDirectories();
            if (dirs != null)
                indexDirectoriesTB.Text = String.Join("\r\n", dirs);
            indexDirectoriesTB.Select(indexDirectoriesTB.Text.Length, 0);
            initializingValues = false;
        }

        /// <summary>
        /// Refresh is needed because ServiceController caches Status. A missing service makes the
        /// status query throw InvalidOperationException, which switches the panel to its "Install
        /// Service" state.
        /// </summary>
        private void UpdateStatus()
        {
            try
            {
                serviceController1.Refresh();
                // Running enables stop and reimport. StartPending disables start and stop but
                // leaves reimport on. Any other state, such as Stopped or Paused, enables only
                // start.
                switch (serviceController1.Status)
                {
                    case ServiceControllerStatus.Running:
                        startBT.Enabled = false;
                        stopBT.Enabled = true;
                        bt_reimportNow.Enabled = true;
                        break;
                    case ServiceControllerStatus.StartPending:
                        startBT.Enabled = false;
                        stopBT.Enabled = false;
                        bt_reimportNow.Enabled = true;
                        break;
                    default:
                        startBT.Enabled = true;
                        stopBT.Enabled = false;
                        bt_reimportNow.Enabled = false;
                        break;
                }                
                statusLbl.Text = "Status: " + serviceController1.Status.ToString();
                button1.Text = "Uninstall Service";
                button1.Font = new System.Drawing.Font(button1.Font, System.Drawing.FontStyle.Regular);
            }
            catch (InvalidOperationException)
            {
                statusLbl.Text = "The Windows Service does not appear to be installed.";
                button1.Text = "Install Service";
                button1.Font = new System.Drawing.Font(button1.Font, System.Drawing.FontStyle.Bold);
                statusLbl.BackColor = System.Drawing.Color.FromArgb(224, 233, 246);
                statusLbl.Font = new System.Drawing.Font(statusLbl.Font, System.Drawing.FontStyle.Bold);
                bt_reimportNow.Enabled = false;
            }
        }

        /// <summary>
        /// CheckAdminUAC returns true only when a restart was requested; in that case the start is
        /// skipped. Otherwise a failed start is shown in a dialog and in the status label, and the
        /// status is then read again.
        /// </summary>
        private void startBT_Click(object sender, EventArgs e)
        {
            if (!CheckAdminUAC())
            {
                try
                {
                    serviceController1.Start();
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show(this, ex.Message);
                    statusLbl.Text = ex.Message;
                }
                UpdateStatus();
            }
        }

        /// <summary>
        /// Asks only when UAC is enabled and the process is not elevated. Choosing Yes restarts the
        /// manager for the current index directory. In every other case it returns false, and the
        /// caller goes ahead without elevation.
        /// </summary>
        private bool CheckAdminUAC()
        {
            bool relaunch = false;
            if (UacHelper.IsUacEnabled && !UacHelper.IsProcessElevated)
            {
                if (DialogResult.Yes == MessageBox.Show(this, "Elevated permissions are required to start/stop the Windows Service, would you like to restart this application with Administrator privilege?", "Elevation Required", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    IndexLogic.RestartIndexManager(true, this, model.Configuration.IndexDirectory);
                    relaunch = true;                    
                }
            }
            return relaunch;
        }

        /// <summary>
        /// Mirrors startBT_Click: stopping is skipped on a relaunch, errors are shown in a dialog
        /// and in the label, and the buttons are refreshed afterwards.
        /// </summary>
        private void stopBT_Click(object sender, EventArgs e)
        {
            if(!CheckAdminUAC())
            {
                try
                {
                    serviceController1.Stop();
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show(this, ex.Message);
                    statusLbl.Text = ex.Message;
                }
                UpdateStatus();
            }
        }

        void statusUpdater_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            UpdateStatus();
        }

        private void saveBT_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Nothing is written unless validation passes. The directory lines go to the service
        /// configuration, the rest to model.Configuration, and then SaveConfiguration persists the
        /// model.
        /// </summary>
        protected override bool Save()
        {
            if (!ValidateData())
                return false;

            serviceConfiguration.SetIndexDirectories(indexDirectoriesTB.Lines);

            model.Configuration.ServiceRebuildFrequency = (int)tb_rebuildFreq.Value; 
            model.Configuration.ServiceRebuildHour = (int)tb_rebuildHr.Value;
            model.Configuration.ServiceWillOptimizeIndex = cb_optimize.Checked;
            model.Configuration.ServiceWillSendEmailLog = cb_sendEmail.Checked;
            model.Configuration.SmtpEmailFrom = tb_fromEmail.Text;
            model.Configuration.SmtpEmailTo = tb_toEmail.Text;
            model.Configuration.SmtpMailServer = tb_server.Text;

            // The password is trimmed and encrypted before storage; a blank or all-space entry is
            // stored as an empty string, which UpdateValues reads back as an empty box.
            if (tb_password.Text.Trim().Length > 0)
                model.Configuration.SmtpPassword = Zallavio.SearchEngine.Utils.SSTCryptographer.Encrypt(tb_password.Text.Trim());
            else
                model.Configuration.SmtpPassword = "";
            model.Configuration.SmtpServerPort = Convert.ToInt32(tb_port.Text);
            model.Configuration.SmtpUsername = tb_username.Text.Trim();
            
            model.SaveConfiguration(model.Configuration);

            // "Saved." is cleared after two seconds by a pool thread. Invoke moves the clearing
            // back onto the UI thread, and the catch ignores the InvalidOperationException raised
            // when the label can no longer be invoked, for example after it is disposed.
            label6.Text = "Saved.";
            System.Threading.ThreadPool.QueueUserWorkItem(delegate 
            {
                if (label6.IsHandleCreated)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(2000);
                        label6.Invoke(new System.Threading.ThreadStart(delegate
                        {
                            label6.Text = "";
                        }));
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            });                            

            // dirty is cleared only after a successful save; the base class then finishes the
            // save.
            dirty = false;
            return base.Save();
        }

        private void indexDirectoriesTB_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_rebuildFreq_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_rebuildHr_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void cb_optimize_CheckedChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Install and uninstall are refused under the SYSTEM account; in any other case
                // the setup program is launched.
                if (AmRunningAsSystem)
                {
                    MessageBox.Show(this, "Sorry, cannot install/uninstall the Windows Service when this program is being run under the SYSTEM account (eg. when launched automatically after installation), please run the Index Management Tool from the Windows Start menu and try again.", "Cannot install as SYSTEM", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Takes the character just before the first '.' in the assembly full name, for
                    // example '2' from "Abc2.Core, Version=…", and maps 'i' to '1'. That character
                    // picks the setup folder and file name. If the name has no dot, the index
                    // becomes negative and the resulting exception is handled by the catch below.
                    int startIndex = Assembly.GetExecutingAssembly().FullName.IndexOf('.');
                    char netFramework = Assembly.GetExecutingAssembly().FullName[startIndex-1];
                    if (netFramework == 'i')
                        netFramework = '1';
                    Process.Start(Path.Combine(Zallavio.SearchEngine.Configuration.ReadGlobalConfigKey("InstallDir"), "NETCLR_v"+netFramework+"_AdminMSI\\ZallavioSearchAdministration-NET"+netFramework+"-Setup.exe"));
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this,"An error occurred.  Please run the admin MSI installer manually, it's located under the Search install folder.","Install Admin Web App. and Service");
            }
        }

        /// <summary>
        /// The parent form is closed before the service is triggered, matching the prompt's
        /// statement that this application holds a lock on the index directory.
        /// </summary>
        private void bt_reimportNow_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(this.ParentForm, "Running the Windows Service requires this application to be closed because it currently has a lock on the index directory - would you like to close it now and trigger the service?", "Close this application?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                this.ParentForm.Close();
                model.TriggerServiceNow();
            }
        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        /// <summary>
        /// Unlike the other handlers, this one also re-enables or disables the SMTP fields, even
        /// while values are being loaded.
        /// </summary>
        private void cb_sendEmail_CheckedChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
            EnableFieldsForEmail();
        }

        private void tb_toEmail_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_fromEmail_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_server_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_password_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        private void tb_port_TextChanged(object sender, EventArgs e)
        {
            if (!initializingValues)
                dirty = true;
        }

        /// <summary>
        /// Disposes the designer component container if it exists, then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the event handlers. The numeric limits are set here: rebuild
        /// frequency 1 to 99999, rebuild hour 0 to 23, port up to 999999. The status timer is set
        /// to a 1000 ms interval and marshalled to this control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowsService));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.statusLbl = new System.Windows.Forms.Label();
            this.stopBT = new System.Windows.Forms.Button();
            this.startBT = new System.Windows.Forms.Button();
            this.lb_about = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tb_port = new System.Windows.Forms.NumericUpDown();
            this.tb_password = new System.Windows.Forms.TextBox();
            this.helpPopUp10 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label12 = new System.Windows.Forms.Label();
            this.tb_username = new System.Windows.Forms.TextBox();
            this.helpPopUp9 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label11 = new System.Windows.Forms.Label();
            this.tb_server = new System.Windows.Forms.TextBox();
            this.helpPopUp8 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label10 = new System.Windows.Forms.Label();
            this.tb_toEmail = new System.Windows.Forms.TextBox();
            this.helpPopUp7 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label9 = new System.Windows.Forms.Label();
            this.tb_fromEmail = new System.Windows.Forms.TextBox();
            this.helpPopUp6 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label8 = new System.Windows.Forms.Label();
            this.cb_sendEmail = new System.Windows.Forms.CheckBox();
            this.helpPopUp5 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label7 = new System.Windows.Forms.Label();
            this.helpPopUp4 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label3 = new System.Windows.Forms.Label();
            this.bt_reimportNow = new System.Windows.Forms.Button();
            this.tb_rebuildFreq = new System.Windows.Forms.NumericUpDown();
            this.cb_optimize = new System.Windows.Forms.CheckBox();
            this.helpPopUp2 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.helpPopUp3 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tb_rebuildHr = new System.Windows.Forms.NumericUpDown();
            this.helpPopUp1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.saveBT = new System.Windows.Forms.Button();
            this.indexDirectoriesTB = new System.Windows.Forms.TextBox();
            this.statusUpdater = new System.Timers.Timer();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_port)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_rebuildFreq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_rebuildHr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusUpdater)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.statusLbl);
            this.groupBox2.Controls.Add(this.stopBT);
            this.groupBox2.Controls.Add(this.startBT);
            this.groupBox2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(11, 515);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(886, 80);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Service Status";
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.button1.Location = new System.Drawing.Point(758, 20);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(112, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Uninstall Service";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // statusLbl
            // 
            this.statusLbl.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.statusLbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.statusLbl.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.statusLbl.Location = new System.Drawing.Point(10, 20);
            this.statusLbl.Name = "statusLbl";
            this.statusLbl.Size = new System.Drawing.Size(554, 57);
            this.statusLbl.TabIndex = 4;
            this.statusLbl.Text = "Status: ";
            // 
            // stopBT
            // 
            this.stopBT.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.stopBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.stopBT.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.stopBT.Location = new System.Drawing.Point(758, 51);
            this.stopBT.Name = "stopBT";
            this.stopBT.Size = new System.Drawing.Size(114, 23);
            this.stopBT.TabIndex = 2;
            this.stopBT.Text = "Stop Service";
            this.stopBT.Click += new System.EventHandler(this.stopBT_Click);
            // 
            // startBT
            // 
            this.startBT.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.startBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.startBT.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.startBT.Location = new System.Drawing.Point(637, 51);
            this.startBT.Name = "startBT";
            this.startBT.Size = new System.Drawing.Size(113, 23);
            this.startBT.TabIndex = 1;
            this.startBT.Text = "Start Service";
            this.startBT.Click += new System.EventHandler(this.startBT_Click);
            // 
            // lb_about
            // 
            this.lb_about.AutoSize = true;
            this.lb_about.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.lb_about.Location = new System.Drawing.Point(3, 11);
            this.lb_about.Name = "lb_about";
            this.lb_about.Size = new System.Drawing.Size(798, 38);
            this.lb_about.TabIndex = 5;
            this.lb_about.Text = "The Windows Service can be used to perform automatic reindexing.\r\nThe Index Directories that the Windows Service will run on can be specified below (changes apply to all indexes on this computer).\r\n";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.saveBT);
            this.groupBox1.Controls.Add(this.indexDirectoriesTB);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox1.Location = new System.Drawing.Point(11, 79);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(886, 419);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Index Directories";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.label13);
            this.groupBox3.Controls.Add(this.tb_port);
            this.groupBox3.Controls.Add(this.tb_password);
            this.groupBox3.Controls.Add(this.helpPopUp10);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.tb_username);
            this.groupBox3.Controls.Add(this.helpPopUp9);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.tb_server);
            this.groupBox3.Controls.Add(this.helpPopUp8);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.tb_toEmail);
            this.groupBox3.Controls.Add(this.helpPopUp7);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.tb_fromEmail);
            this.groupBox3.Controls.Add(this.helpPopUp6);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.cb_sendEmail);
            this.groupBox3.Controls.Add(this.helpPopUp5);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.helpPopUp4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.bt_reimportNow);
            this.groupBox3.Controls.Add(this.tb_rebuildFreq);
            this.groupBox3.Controls.Add(this.cb_optimize);
            this.groupBox3.Controls.Add(this.helpPopUp2);
            this.groupBox3.Controls.Add(this.helpPopUp3);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.tb_rebuildHr);
            this.groupBox3.Controls.Add(this.helpPopUp1);
            this.groupBox3.Location = new System.Drawing.Point(8, 164);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(870, 217);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Settings for: ";
            // 
            // label13
            // 
            this.label13.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(634, 89);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(10, 13);
            this.label13.TabIndex = 67;
            this.label13.Text = ":";
            // 
            // tb_port
            // 
            this.tb_port.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_port.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_port.Location = new System.Drawing.Point(649, 84);
            this.tb_port.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this.tb_port.Name = "tb_port";
            this.tb_port.Size = new System.Drawing.Size(58, 22);
            this.tb_port.TabIndex = 9;
            this.tb_port.TextChanged += new System.EventHandler(this.tb_port_TextChanged);
            // 
            // tb_password
            // 
            this.tb_password.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_password.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_password.Location = new System.Drawing.Point(528, 143);
            this.tb_password.Name = "tb_password";
            this.tb_password.Size = new System.Drawing.Size(100, 22);
            this.tb_password.TabIndex = 11;
            this.tb_password.UseSystemPasswordChar = true;
            this.tb_password.TextChanged += new System.EventHandler(this.tb_password_TextChanged);
            // 
            // helpPopUp10
            // 
            this.helpPopUp10.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp10.HelpText = "If required, the password to log in to the SMTP server";
            this.helpPopUp10.Location = new System.Drawing.Point(334, 146);
            this.helpPopUp10.Name = "helpPopUp10";
            this.helpPopUp10.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp10.TabIndex = 64;
            this.helpPopUp10.TabStop = false;
            // 
            // label12
            // 
            this.label12.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label12.Location = new System.Drawing.Point(356, 148);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(119, 13);
            this.label12.TabIndex = 63;
            this.label12.Text = "Smtp Server Password";
            // 
            // tb_username
            // 
            this.tb_username.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_username.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_username.Location = new System.Drawing.Point(528, 115);
            this.tb_username.Name = "tb_username";
            this.tb_username.Size = new System.Drawing.Size(100, 22);
            this.tb_username.TabIndex = 10;
            this.tb_username.TextChanged += new System.EventHandler(this.textBox4_TextChanged);
            // 
            // helpPopUp9
            // 
            this.helpPopUp9.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp9.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp9.HelpText = "If required, the username to log in to the SMTP server";
            this.helpPopUp9.Location = new System.Drawing.Point(334, 118);
            this.helpPopUp9.Name = "helpPopUp9";
            this.helpPopUp9.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp9.TabIndex = 61;
            this.helpPopUp9.TabStop = false;
            // 
            // label11
            // 
            this.label11.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label11.Location = new System.Drawing.Point(356, 120);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(121, 13);
            this.label11.TabIndex = 60;
            this.label11.Text = "Smtp Server Username";
            // 
            // tb_server
            // 
            this.tb_server.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_server.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_server.Location = new System.Drawing.Point(528, 84);
            this.tb_server.Name = "tb_server";
            this.tb_server.Size = new System.Drawing.Size(100, 22);
            this.tb_server.TabIndex = 8;
            this.tb_server.TextChanged += new System.EventHandler(this.tb_server_TextChanged);
            // 
            // helpPopUp8
            // 
            this.helpPopUp8.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp8.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp8.HelpText = "The SMTP server name or IP and port number (after the colon).";
            this.helpPopUp8.Location = new System.Drawing.Point(334, 87);
            this.helpPopUp8.Name = "helpPopUp8";
            this.helpPopUp8.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp8.TabIndex = 58;
            this.helpPopUp8.TabStop = false;
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label10.Location = new System.Drawing.Point(356, 89);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(142, 13);
            this.label10.TabIndex = 57;
            this.label10.Text = "Smtp Server Name/IP : Port";
            // 
            // tb_toEmail
            // 
            this.tb_toEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_toEmail.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_toEmail.Location = new System.Drawing.Point(200, 143);
            this.tb_toEmail.Name = "tb_toEmail";
            this.tb_toEmail.Size = new System.Drawing.Size(100, 22);
            this.tb_toEmail.TabIndex = 7;
            this.tb_toEmail.TextChanged += new System.EventHandler(this.tb_toEmail_TextChanged);
            // 
            // helpPopUp7
            // 
            this.helpPopUp7.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp7.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp7.HelpText = "The email address the email will be sent to.";
            this.helpPopUp7.Location = new System.Drawing.Point(6, 146);
            this.helpPopUp7.Name = "helpPopUp7";
            this.helpPopUp7.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp7.TabIndex = 55;
            this.helpPopUp7.TabStop = false;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label9.Location = new System.Drawing.Point(28, 148);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(109, 13);
            this.label9.TabIndex = 54;
            this.label9.Text = "Smtp Email To Addr.";
            // 
            // tb_fromEmail
            // 
            this.tb_fromEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_fromEmail.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tb_fromEmail.Location = new System.Drawing.Point(200, 115);
            this.tb_fromEmail.Name = "tb_fromEmail";
            this.tb_fromEmail.Size = new System.Drawing.Size(100, 22);
            this.tb_fromEmail.TabIndex = 6;
            this.tb_fromEmail.TextChanged += new System.EventHandler(this.tb_fromEmail_TextChanged);
            // 
            // helpPopUp6
            // 
            this.helpPopUp6.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp6.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp6.HelpText = "The email address the email will be sent 'from'.";
            this.helpPopUp6.Location = new System.Drawing.Point(6, 118);
            this.helpPopUp6.Name = "helpPopUp6";
            this.helpPopUp6.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp6.TabIndex = 52;
            this.helpPopUp6.TabStop = false;
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label8.Location = new System.Drawing.Point(28, 120);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(123, 13);
            this.label8.TabIndex = 51;
            this.label8.Text = "Smtp Email From Addr.";
            // 
            // cb_sendEmail
            // 
            this.cb_sendEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cb_sendEmail.AutoSize = true;
            this.cb_sendEmail.Location = new System.Drawing.Point(200, 88);
            this.cb_sendEmail.Name = "cb_sendEmail";
            this.cb_sendEmail.Size = new System.Drawing.Size(15, 14);
            this.cb_sendEmail.TabIndex = 5;
            this.cb_sendEmail.UseVisualStyleBackColor = true;
            this.cb_sendEmail.CheckedChanged += new System.EventHandler(this.cb_sendEmail_CheckedChanged);
            // 
            // helpPopUp5
            // 
            this.helpPopUp5.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp5.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp5.HelpText = "Whether the Windows Service will send an email log after each reimport";
            this.helpPopUp5.Location = new System.Drawing.Point(6, 87);
            this.helpPopUp5.Name = "helpPopUp5";
            this.helpPopUp5.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp5.TabIndex = 49;
            this.helpPopUp5.TabStop = false;
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label7.Location = new System.Drawing.Point(28, 89);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(146, 13);
            this.label7.TabIndex = 48;
            this.label7.Text = "Service Will Send Email Log";
            // 
            // helpPopUp4
            // 
            this.helpPopUp4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.helpPopUp4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp4.HelpText = "Overrides the time settings and forces the service to reimport now.";
            this.helpPopUp4.Location = new System.Drawing.Point(714, 191);
            this.helpPopUp4.Name = "helpPopUp4";
            this.helpPopUp4.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp4.TabIndex = 45;
            this.helpPopUp4.TabStop = false;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label3.Location = new System.Drawing.Point(28, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(166, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Service Rebuild Frequency (hrs)";
            // 
            // bt_reimportNow
            // 
            this.bt_reimportNow.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bt_reimportNow.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bt_reimportNow.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.bt_reimportNow.Location = new System.Drawing.Point(736, 188);
            this.bt_reimportNow.Name = "bt_reimportNow";
            this.bt_reimportNow.Size = new System.Drawing.Size(128, 23);
            this.bt_reimportNow.TabIndex = 12;
            this.bt_reimportNow.Text = "Trigger Import Now";
            this.bt_reimportNow.Click += new System.EventHandler(this.bt_reimportNow_Click);
            // 
            // tb_rebuildFreq
            // 
            this.tb_rebuildFreq.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_rebuildFreq.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.tb_rebuildFreq.Location = new System.Drawing.Point(200, 21);
            this.tb_rebuildFreq.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.tb_rebuildFreq.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.tb_rebuildFreq.Name = "tb_rebuildFreq";
            this.tb_rebuildFreq.Size = new System.Drawing.Size(48, 22);
            this.tb_rebuildFreq.TabIndex = 2;
            this.tb_rebuildFreq.ThousandsSeparator = true;
            this.tb_rebuildFreq.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.tb_rebuildFreq.TextChanged += new System.EventHandler(this.tb_rebuildFreq_TextChanged);
            // 
            // cb_optimize
            // 
            this.cb_optimize.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cb_optimize.AutoSize = true;
            this.cb_optimize.Location = new System.Drawing.Point(200, 56);
            this.cb_optimize.Name = "cb_optimize";
            this.cb_optimize.Size = new System.Drawing.Size(15, 14);
            this.cb_optimize.TabIndex = 4;
            this.cb_optimize.UseVisualStyleBackColor = true;
            this.cb_optimize.CheckedChanged += new System.EventHandler(this.cb_optimize_CheckedChanged);
            // 
            // helpPopUp2
            // 
            this.helpPopUp2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp2.HelpText = resources.GetString("helpPopUp2.HelpText");
            this.helpPopUp2.Location = new System.Drawing.Point(6, 21);
            this.helpPopUp2.Name = "helpPopUp2";
            this.helpPopUp2.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp2.TabIndex = 37;
            this.helpPopUp2.TabStop = false;
            // 
            // helpPopUp3
            // 
            this.helpPopUp3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp3.HelpText = "Whether the Windows Service will optimize the index after it has reimported sources.";
            this.helpPopUp3.Location = new System.Drawing.Point(6, 54);
            this.helpPopUp3.Name = "helpPopUp3";
            this.helpPopUp3.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp3.TabIndex = 43;
            this.helpPopUp3.TabStop = false;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label4.Location = new System.Drawing.Point(356, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(172, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Service Rebuild Start Hour (0-23)";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label5.Location = new System.Drawing.Point(28, 57);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(145, 13);
            this.label5.TabIndex = 41;
            this.label5.Text = "Service Will Optimize Index";
            // 
            // tb_rebuildHr
            // 
            this.tb_rebuildHr.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.tb_rebuildHr.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.tb_rebuildHr.Location = new System.Drawing.Point(528, 21);
            this.tb_rebuildHr.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.tb_rebuildHr.Name = "tb_rebuildHr";
            this.tb_rebuildHr.Size = new System.Drawing.Size(48, 22);
            this.tb_rebuildHr.TabIndex = 3;
            this.tb_rebuildHr.TextChanged += new System.EventHandler(this.tb_rebuildHr_TextChanged);
            // 
            // helpPopUp1
            // 
            this.helpPopUp1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpPopUp1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp1.HelpText = resources.GetString("helpPopUp1.HelpText");
            this.helpPopUp1.Location = new System.Drawing.Point(334, 21);
            this.helpPopUp1.Name = "helpPopUp1";
            this.helpPopUp1.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp1.TabIndex = 40;
            this.helpPopUp1.TabStop = false;
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.label6.Location = new System.Drawing.Point(634, 387);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(134, 23);
            this.label6.TabIndex = 45;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label2.Location = new System.Drawing.Point(16, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(862, 40);
            this.label2.TabIndex = 3;
            this.label2.Text = "Enter the absolute path of each index directory that the service should work with, one per line.";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label1.Location = new System.Drawing.Point(8, 387);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(612, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "The Windows Service must be restarted for changes to take effect.";
            // 
            // saveBT
            // 
            this.saveBT.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.saveBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.saveBT.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.saveBT.Location = new System.Drawing.Point(782, 387);
            this.saveBT.Name = "saveBT";
            this.saveBT.Size = new System.Drawing.Size(88, 23);
            this.saveBT.TabIndex = 2;
            this.saveBT.Text = "Save Changes";
            this.saveBT.Click += new System.EventHandler(this.saveBT_Click);
            // 
            // indexDirectoriesTB
            // 
            this.indexDirectoriesTB.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.indexDirectoriesTB.Location = new System.Drawing.Point(8, 56);
            this.indexDirectoriesTB.Multiline = true;
            this.indexDirectoriesTB.Name = "indexDirectoriesTB";
            this.indexDirectoriesTB.Size = new System.Drawing.Size(870, 102);
            this.indexDirectoriesTB.TabIndex = 0;
            this.indexDirectoriesTB.TextChanged += new System.EventHandler(this.indexDirectoriesTB_TextChanged);
            // 
            // statusUpdater
            // 
            this.statusUpdater.Enabled = true;
            this.statusUpdater.Interval = 1000D;
            this.statusUpdater.SynchronizingObject = this;
            // 
            // WindowsService
            // 
            this.BackColor = System.Drawing.Color.FromArgb(243, 246, 251);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lb_about);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "WindowsService";
            this.Size = new System.Drawing.Size(913, 608);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_port)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_rebuildFreq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_rebuildHr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusUpdater)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
