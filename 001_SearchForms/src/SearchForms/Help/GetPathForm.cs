/*
 * Shows a modal dialog asking for the folder of the help HTML files; OK copies the text box into
 * the public path field and closes with DialogResult.OK, while Cancel closes with
 * DialogResult.Cancel and leaves path unset.
 */
using System;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
    public partial class GetPathForm : Form
    {
        public string path;
        public GetPathForm()
        {
            InitializeComponent();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            path = textBox1.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
