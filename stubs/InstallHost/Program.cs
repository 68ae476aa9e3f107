// Stand-in for the installer host (installutil or an MSI) that runs the InstallAction.Installer custom action,
// since Mono's installutil gives the installer no parameters (and Mono's InstallContext lowercases the values
// of the ones it parses, so NAME=value arguments go in as they are). Like installutil, it keeps the saved state
// in InstallAction.InstallState beside InstallAction.dll between installing and uninstalling.
//   mono InstallHost.exe PROGRAMFILES=<folder>    installs and commits
//   mono InstallHost.exe /u                       uninstalls
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace InstallHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string stateFile = Path.ChangeExtension(typeof(InstallAction.Installer).Assembly.Location, ".InstallState");
            InstallAction.Installer installer = new InstallAction.Installer();
            installer.Context = new InstallContext();
            foreach (string arg in args)
            {
                int i = arg.IndexOf('=');
                if (i > 0)
                {
                    installer.Context.Parameters[arg.Substring(0, i)] = arg.Substring(i + 1);
                }
            }
            BinaryFormatter formatter = new BinaryFormatter();
            if (Array.IndexOf(args, "/u") < 0)
            {
                Hashtable state = new Hashtable();
                installer.Install(state);
                using (FileStream file = File.Create(stateFile))
                {
                    formatter.Serialize(file, state);
                }
                installer.Commit(state);
            }
            else
            {
                using (FileStream file = File.OpenRead(stateFile))
                {
                    installer.Uninstall((IDictionary)formatter.Deserialize(file));
                }
                File.Delete(stateFile);
            }
        }
    }
}
