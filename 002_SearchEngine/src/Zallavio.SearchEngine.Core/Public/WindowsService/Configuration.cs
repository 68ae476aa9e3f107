using System.IO;

namespace Zallavio.SearchEngine.WindowsService
{
    /// <summary>
    /// The Windows Service's own, machine-wide settings: the index directories it rebuilds on their schedule.
    /// Kept in the install folder (globalconfig's "InstallDir"), one directory a line.
    /// </summary>
    public class Configuration
    {
        private const string IndexDirectoriesFileName = "ServiceIndexDirectories.txt";

        private static string IndexDirectoriesFile
        {
            get { return Path.Combine(Zallavio.SearchEngine.Configuration.ReadGlobalConfigKey("InstallDir"), IndexDirectoriesFileName); }
        }

        public string[] GetIndexDirectories()
        {
            return File.Exists(IndexDirectoriesFile) ? File.ReadAllLines(IndexDirectoriesFile) : null;
        }

        public void SetIndexDirectories(string[] indexDirectories)
        {
            File.WriteAllLines(IndexDirectoriesFile, indexDirectories);
        }
    }
}
