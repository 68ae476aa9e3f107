using System.Diagnostics;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// Administrator rights for the Windows Service screen: whether this process has them, marking the buttons
    /// that need them, and restarting the tool with them.
    /// </summary>
    internal static class IndexLogic
    {
        public static bool IsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static void AddShieldToButton(Button button)
        {
            button.Image = new Bitmap(SystemIcons.Shield.ToBitmap(), 16, 16);
            button.ImageAlign = ContentAlignment.MiddleLeft;
            button.TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        public static void RestartIndexManager(bool elevate, Control owner, string indexDir)
        {
            ProcessStartInfo info = new ProcessStartInfo(Application.ExecutablePath, "\"" + indexDir + "\"");
            info.UseShellExecute = true;
            if (elevate)
                info.Verb = "runas";
            Process.Start(info);
            owner.FindForm().Close();
        }
    }

    /// <summary>User Account Control: whether it is on and whether this process runs elevated.</summary>
    internal static class UacHelper
    {
        public static bool IsUacEnabled
        {
            get
            {
                object enableLUA = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", 0);
                return enableLUA is int && (int)enableLUA != 0;
            }
        }

        public static bool IsProcessElevated
        {
            get { return IndexLogic.IsAdmin(); }
        }
    }
}
