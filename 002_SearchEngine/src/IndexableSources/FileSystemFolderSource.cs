using System;
using System.IO;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// The documents in a folder (the Location) and its sub folders, each named by the virtual path (the URL the folder
    /// is published at) followed by its path in the folder; by its file: URI when there is no virtual path. Each is read from its file.
    /// </summary>
    internal class FileSystemFolderSource : LinkBasedSource
    {
        public FileSystemFolderSource(Configuration configuration, IndexableSourceRecord record) : base(configuration, record)
        {
        }

        internal override void Walk(DocumentIndex index, DocumentHandler handler)
        {
            string folder = Path.GetFullPath(record.Location);
            string virtualPath = ((FileSystemFolderBasedSourceRecord)record).GetVirtualPath();
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            index.ItemsToImportTotal += files.Length;
            foreach (string file in files)
            {
                if (index.Cancelled)
                    break;
                string uri = new Uri(file).AbsoluteUri;
                if (virtualPath != null && virtualPath.Length > 0)
                {
                    string[] names = file.Substring(folder.Length).Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < names.Length; i++)
                        names[i] = Uri.EscapeDataString(names[i]);
                    uri = virtualPath.TrimEnd('/') + "/" + string.Join("/", names);
                }
                if (!handler(new Document(index.GetImportRecord(uri, record.ID), configuration) { ReadUri = new Uri(file) }))
                    break;
            }
        }
    }
}
