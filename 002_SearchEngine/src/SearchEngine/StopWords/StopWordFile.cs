/*
 * Saves stop words to a file in an index directory, one per line, and loads them back into the
 * configuration's StopWords collection. The file name for both methods comes from the string
 * table. Save logs after a successful write; both methods log the message and stack trace of any
 * exception and then rethrow it.
 */
using System;
using System.IO;
using System.Text;
using Zallavio.SearchEngine.DataAccess;
namespace SearchEngine.StopWords
{
    internal class StopWordFile
    {

        internal static void SaveStopWords(string indexdir, Zallavio.SearchEngine.Configuration config)
        {
            try
            {
                // File.Create creates the file or truncates an existing one, so each save replaces
                // the whole list.
                using (StreamWriter streamWriter = new StreamWriter(File.Create(Path.Combine(indexdir, StringTable.StringLookup.oCI5palCjwQ(-626712829 ^ 1850975598 ^ -1258935499)))))
                {
                    // Words are read from config.hMLgWooRWo, while loading fills config.StopWords.
                    foreach (string text in config.hMLgWooRWo)
                    {
                        streamWriter.WriteLine(text);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLogEntry(StringTable.StringLookup.oCI5palCjwQ(-1480388985 ^ -1480328105), StringTable.StringLookup.oCI5palCjwQ(~-87914692 ^ 87919151) + ex.Message + StringTable.StringLookup.oCI5palCjwQ(unchecked(-(843182139)) ^ -843172223) + ex.StackTrace, config);
                throw;
            }
            // This is reached only after a successful write, because the catch block rethrows.
            Log.WriteLogEntry(StringTable.StringLookup.oCI5palCjwQ(unchecked(-(432335029)) ^ -432282213), StringTable.StringLookup.oCI5palCjwQ(-269475929 ^ -269423427), config);
        }

        public static void LoadStopWords(Zallavio.SearchEngine.Configuration config)
        {
            try
            {
                // Clearing first means a null directory or a missing file leaves the list empty
                // instead of stale.
                config.StopWords.Clear();
                bool flag = config.IndexDirectory != null;
                if (flag)
                {
                    bool flag2 = File.Exists(Path.Combine(config.IndexDirectory, StringTable.StringLookup.oCI5palCjwQ(-1694753037 << 6 ^ -1090048616)));
                    if (flag2)
                    {
                        // FileShare.ReadWrite lets the file open even while another handle has it
                        // open for writing.
                        using (FileStream fileStream = new FileStream(Path.Combine(config.IndexDirectory, StringTable.StringLookup.oCI5palCjwQ(unchecked(-1934022256 + -1290970895) ^ 1069945817)), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            StreamReader streamReader = new StreamReader(fileStream, Encoding.UTF8);
                            string text;
                            while ((text = streamReader.ReadLine()) != null)
                            {
                                // Every line is added as read, including blank lines.
                                config.StopWords.Add(text);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure partway through, StopWords may hold only some of the words.
                Log.WriteLogEntry(StringTable.StringLookup.oCI5palCjwQ(-1020070531 ^ -447788755 ^ 645746304), StringTable.StringLookup.oCI5palCjwQ(320404693 << 3 ^ -1731783230) + ex.Message + StringTable.StringLookup.oCI5palCjwQ(-1239532123 ^ -1239546655) + ex.StackTrace, config);
                throw;
            }
        }
    }
}
