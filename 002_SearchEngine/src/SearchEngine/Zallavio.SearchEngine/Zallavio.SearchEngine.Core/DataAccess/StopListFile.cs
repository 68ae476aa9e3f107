using System;
using System.Text;
using System.IO;
namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// StopListFile is a file containing a list of ignored words, useful for speeding up
    /// query evaluation times. Words such as "the" and "an" are normally in this file to
    /// reduce I/O requirements of the index.
    /// </summary>
    class StopListFile
    {
        /// <summary>
        /// File name of stop list file, typically stoplist.txt
        /// </summary>
        internal const string fileName = "stoplist.txt";
        private const string moduleName = "StopListFile";

        /// <summary>
        /// Creates stoplist file if not found.
        /// </summary>
        internal static void CreateDefault(string fullPath, Configuration configuration)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(File.Create(Path.Combine(fullPath, fileName))))
                {
                    foreach (string line in configuration.defaultEnglishStopList)
                    {
                        sw.WriteLine(line);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLogEntry(moduleName, "CreateDefault error: " + ex.Message + " " + ex.StackTrace, configuration);
                throw;
            }
            Log.WriteLogEntry(moduleName, "Created default stoplist successfully.", configuration);
        }


        /// <summary>
        /// Loads the stop list file.
        /// </summary>
        public static void LoadList(Configuration config)
        {
            try
            {
                config.StopWords.Clear();
                //read file into list if it is there
                if (config.IndexDirectory != null && File.Exists(Path.Combine(config.IndexDirectory, fileName)))
                {
                    using (FileStream stream = new FileStream(Path.Combine(config.IndexDirectory, fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader file = new StreamReader(stream, Encoding.UTF8))
                        {
                            string line;
                            while ((line = file.ReadLine()) != null)
                                config.StopWords.Add(line.Trim().ToLowerInvariant());
                        }
                        config.StopWords.Sort();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLogEntry(moduleName, "LoadList error: " + ex.Message + " " + ex.StackTrace, config);
                throw;
            }
        }
    }
}
