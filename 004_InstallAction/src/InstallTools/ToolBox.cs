/*
 * Registers or removes a control assembly for one Visual Studio version under HKLM, using a key
 * named after the DLL's file name without its extension. Install and uninstall must get the same
 * file name and version to reach the same key.
 */
using System.IO;
using Microsoft.Win32;

namespace Zallavio.SearchEngine.InstallTools
{
    /// <summary>
    /// Adds and removes an assembly's controls in a Visual Studio version's toolbox through its ToolboxControlsInstaller key.
    /// </summary>
    public class ToolBox
    {
        public void InstallControls(string dllPath, string vsVersion)
        {
            string name = Path.GetFileNameWithoutExtension(dllPath);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath(vsVersion) + name))
            {
                key.SetValue("", name);
                key.SetValue("Codebase", dllPath);
            }
        }

        public void UninstallControls(string dllPath, string vsVersion)
        {
            // Passing false means a missing key is ignored instead of raising an error.
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath(vsVersion) + Path.GetFileNameWithoutExtension(dllPath), false);
        }

        private static string KeyPath(string vsVersion)
        {
            return @"SOFTWARE\Microsoft\VisualStudio\" + vsVersion + @"\ToolboxControlsInstaller\";
        }
    }
}
