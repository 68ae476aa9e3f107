/*
 * Converts a v2010 index in place, one slice at a time. Each slice's document records are read
 * with the old settings and written again with settings marked as the current version. The
 * rewritten files then replace the originals, and the configuration is saved last, after all
 * streams are closed.
 */
using System.IO;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.DataAccess
{
    public static partial class IndexConvertor
    {
        /// <summary>
        /// Rewrites the document records of every slice of a v2010 index with the security group slots of the
        /// current format (no groups assigned) and marks the configuration with the current index version.
        /// </summary>
        public static void Convertv2010(string indexDirectory)
        {
            // Two configurations are loaded from the same file. This one keeps the 2010 version
            // for the reader, while current is moved to the current version for the writer and for
            // the final save.
            Configuration configuration = new Configuration();
            ConfigurationManager manager = new ConfigurationManager(indexDirectory);
            manager.RetrieveConfiguration(configuration);
            Configuration current = new Configuration();
            manager.RetrieveConfiguration(current);
            current.indexVersion = Configuration.CurrentIndexVersion;

            XmlDataAccess dataAccess = new XmlDataAccess(configuration);
            FSDirectory directory = FSDirectory.GetDirectory(indexDirectory, Configuration.indexingIOBufferSize);
            foreach (Slice slice in new SliceCollection(directory, configuration))
            {
                DeletedDocuments deleted = new DeletedDocuments(slice);
                deleted.Load();
                using (DReader reader = new DReader(slice.Id, directory, deleted, configuration,
                    dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
                using (DWriter writer = new DWriter(slice.Id, directory, current, true))
                {
                    DocumentRecord record;
                    while ((record = reader.GetNextDocument()) != null)
                        writer.AddDocument(record);
                }
                // Runs after the using blocks have closed the reader and writer. The old file is
                // deleted first because File.Move fails when the target exists.
                foreach (string extension in new string[] { ".dind", ".dindx", ".dindi" })
                {
                    string target = Path.Combine(indexDirectory, slice.Id + extension);
                    if (File.Exists(target))
                        File.Delete(target);
                    File.Move(Path.Combine(indexDirectory, "_" + slice.Id + extension), target);
                }
            }
            directory.CloseOpenStreams();
            // Saved only after every slice is converted, so if a slice fails the index still
            // reports version 2010.
            manager.SaveSettings(current);
        }
    }
}
