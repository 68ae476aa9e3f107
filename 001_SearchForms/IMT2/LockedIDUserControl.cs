/*
 * Presents a lock notice and an Unlock button. The owner sets LockedDirectory to fill in the
 * message and subscribes to UnlockRequest to act on the click. The control itself only raises the
 * event and does no unlocking.
 */
using System;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Shown over the main window when the index directory is locked; its Unlock button asks to unlock it.
    /// </summary>
    public class LockedIDUserControl : UserControl
    {
        private string lockedDirectory;
        private System.Windows.Forms.Label lb_locked;
        private System.Windows.Forms.Button bt_unlock;

        public event EventHandler UnlockRequest;

        public LockedIDUserControl()
        {
            InitializeComponent();
        }

        public string LockedDirectory
        {
            get { return lockedDirectory; }
            set
            {
                lockedDirectory = value;
                // The label stays empty until this property is set, and each set rebuilds the
                // whole message around the new path.
                this.lb_locked.Text = "The index directory '" + value + "' is locked: another program is using it, " +
                    "or a program that used it did not close properly.\r\n\r\n" +
                    "If no other program (such as the Windows Service or the search web application) is working on this index, " +
                    "click Unlock to remove the lock and open it.";
            }
        }

        private void bt_unlock_Click(object sender, EventArgs e)
        {
            // Without subscribers the click does nothing; the check avoids invoking a null
            // delegate.
            if (UnlockRequest != null)
                UnlockRequest(this, e);
        }

        private void InitializeComponent()
        {
            this.lb_locked = new System.Windows.Forms.Label();
            this.bt_unlock = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_locked
            // 
            this.lb_locked.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lb_locked.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.lb_locked.Location = new System.Drawing.Point(40, 40);
            this.lb_locked.Name = "lb_locked";
            this.lb_locked.Size = new System.Drawing.Size(700, 120);
            this.lb_locked.TabIndex = 0;
            // 
            // bt_unlock
            // 
            this.bt_unlock.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.bt_unlock.Location = new System.Drawing.Point(40, 170);
            this.bt_unlock.Name = "bt_unlock";
            this.bt_unlock.Size = new System.Drawing.Size(107, 33);
            this.bt_unlock.TabIndex = 1;
            this.bt_unlock.Text = "Unlock";
            this.bt_unlock.UseVisualStyleBackColor = true;
            this.bt_unlock.Click += new System.EventHandler(this.bt_unlock_Click);
            // 
            // LockedIDUserControl
            // 
            this.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(233)))), ((int)(((byte)(246)))));
            this.Controls.Add(this.lb_locked);
            this.Controls.Add(this.bt_unlock);
            this.Name = "LockedIDUserControl";
            this.Size = new System.Drawing.Size(780, 400);
            this.ResumeLayout(false);
        }
    }
}
