/*
 * Writes registry keys that list a folder of assemblies for a Silverlight or Windows Phone SDK.
 * Each public overload maps its version enum to an SDK path, and the private overload stores the
 * folder as the default value of a key named after the entry under HKLM.
 */
using Microsoft.Win32;

namespace Zallavio.SearchEngine.InstallTools
{
    public enum SilverlightVersions { SL3, SL4 }

    public enum PhoneVersions { WP4 }

    /// <summary>
    /// Registers an assembly folder under the SDK's AssemblyFoldersEx key, so Visual Studio's "Add Reference" lists its assemblies.
    /// </summary>
    public static class AssemblyFoldersRegister
    {
        public static void Register(string name, string folder, SilverlightVersions version)
        {
            // Any value other than SL3 maps to the v4.0 SDK.
            Register(@"Silverlight\" + (version == SilverlightVersions.SL3 ? "v3.0" : "v4.0"), name, folder);
        }

        public static void Register(string name, string folder, PhoneVersions version)
        {
            Register(@"Silverlight for Phone\v4.0", name, folder);
        }

        private static void Register(string sdk, string name, string folder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\" + sdk + @"\AssemblyFoldersEx\" + name))
            {
                key.SetValue("", folder);
            }
        }
    }
}
