using System.Diagnostics;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
    public partial class Help2 : ContentControl
    {
        private string pathToHelp = null;
        public Help2()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            base.Activate();

            System.Diagnostics.Process firefox = new System.Diagnostics.Process();
            firefox.StartInfo = new ProcessStartInfo
            {
                FileName = Properties.Resources.OnlineHelpURL
                ,
                UseShellExecute = true
            };
            firefox.Start();
        }
    }
}
