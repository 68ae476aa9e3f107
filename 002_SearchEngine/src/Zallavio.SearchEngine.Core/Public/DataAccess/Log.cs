using System;
using System.IO;
using System.Text;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// Writes the engine's log: one text file per day (logyyyyMMdd.txt) in the index directory.
    /// </summary>
    public static class Log
    {
        private static readonly object fileLock = new object();

        /// <summary>Writes an entry when the configuration has logging on.</summary>
        public static void WriteLogEntry(string module, string message, Configuration configuration)
        {
            if (configuration != null && configuration.Logging && configuration.IndexDirectory != null)
                WriteLogEntry(module, message, configuration.IndexDirectory, configuration.MaxLogSize);
        }

        /// <summary>Writes an entry; when the file grows beyond maxSize bytes its older half is dropped.</summary>
        public static void WriteLogEntry(string module, string message, string indexDirectory, int maxSize)
        {
            try
            {
                if (!Directory.Exists(indexDirectory))
                    return;
                string file = Path.Combine(indexDirectory, "log" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + module + "] " + message + Environment.NewLine;
                lock (fileLock)
                {
                    if (maxSize > 0 && File.Exists(file) && new FileInfo(file).Length + line.Length > maxSize)
                    {
                        string old = File.ReadAllText(file, Encoding.UTF8);
                        File.WriteAllText(file, old.Substring(old.Length / 2), Encoding.UTF8);
                    }
                    File.AppendAllText(file, line, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
                //logging never stops the caller
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
