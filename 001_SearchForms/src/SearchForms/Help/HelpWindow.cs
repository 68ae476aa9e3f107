/*
 * A content page that opens the online help address from the resources every time it is activated,
 * while its label tells the user the help went to the browser.
 */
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
            // On Unix the address is handed to xdg-open as one quoted argument instead of through
            // shell execute, so spaces or ampersands in it do not split it.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix) // Mono's shell execute does not hand addresses to xdg-open
                firefox.StartInfo = new ProcessStartInfo("xdg-open", "\"" + Properties.Resources.OnlineHelpURL + "\"");
            // This runs on every activation, so each return to this page opens the help again.
            firefox.Start();
        }
    }
}
