/*
 * Lets the user browse the log files the model reports, read one in a read-only box, delete it,
 * and switch logging on or off. When there are no files, a placeholder line is listed instead, and
 * the selection handler treats it as no file.
 */
using Zallavio.SearchEngine.Web.Design;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Logs
{
    public partial class LogViewer : ContentControl
    {
        public LogViewer()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            base.Activate();
            // Setting Checked raises loggingCB_CheckedChanged only when the value differs, and
            // that handler saves the configuration again.
            PopulateFileList();
            loggingCB.Checked = model.Configuration.Logging;
        }

        private void PopulateFileList()
        {
            lb_filelist.Items.Clear();
            var files = model.GetLogFilenames();
            
            if(files.Count == 0)
                files.Add(noFilesText);

            lb_filelist.Items.AddRange(files.ToArray());
        }

        private void lb_filelist_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The placeholder is recognised by its text, and the delete button stays enabled only
            // while a real file's content is loaded.
            if (lb_filelist.SelectedItem != null && lb_filelist.SelectedItem.ToString() != noFilesText)
            {
                try
                {
                    tb_content.Text = model.GetLogContent(lb_filelist.SelectedItem.ToString());
                    bt_delete.Enabled = true;
                }
                catch (IOException)
                {
                    bt_delete.Enabled = false;
                    MessageBox.Show(ParentForm, "Cannot open the file, please ensure it is not in use.", "Cannot open file.");
                }
            }else
                bt_delete.Enabled = false;
        }

        private void bt_delete_Click(object sender, EventArgs e)
        {
            try {
                int selected = lb_filelist.SelectedIndex;
                model.DeleteLogFile(lb_filelist.SelectedItem.ToString());
                tb_content.Text = "";
                PopulateFileList();
                // Keeps the same index, or the last item if the list shrank: deleting index 2 of 3
                // files selects index 1, and deleting the only file selects the placeholder, which
                // disables delete.
                if (selected < lb_filelist.Items.Count && lb_filelist.Items.Count > 0)
                    lb_filelist.SelectedIndex = selected;
                else if (lb_filelist.Items.Count > 0)
                    lb_filelist.SelectedIndex = lb_filelist.Items.Count - 1;
            }catch (IOException)
            {
                MessageBox.Show(ParentForm, "Cannot open the file, please ensure it is not in use.", "Cannot open file.");
            }
        }

        private void loggingCB_CheckedChanged(object sender, EventArgs e)
        {
            model.Configuration.Logging = loggingCB.Checked;
            model.SaveConfiguration(model.Configuration);
        }
    }
}
