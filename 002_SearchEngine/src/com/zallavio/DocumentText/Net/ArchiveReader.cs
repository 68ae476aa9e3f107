using System.Collections;
using System.IO;
using System.IO.Compression;

namespace uoFF9Pqv4NhEJBfVWqg
{
    /// <summary>
    /// Reads the entries of a zip archive (an Office Open XML package) through System.IO.Compression.
    /// </summary>
    class ArchiveReader : IEnumerable
    {
        private ZipArchive archive;

        public ArchiveReader(string path)
        {
            archive = ZipFile.OpenRead(path);
        }

        /// <summary>Doesn't take ownership of the stream.</summary>
        public ArchiveReader(Stream stream)
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
                yield return new e5gEFSiWbVdxxhJX6Y.ArchiveEntry(entry);
        }

        public Stream OpenEntryStream(e5gEFSiWbVdxxhJX6Y.ArchiveEntry entry)
        {
            return entry.Entry.Open();
        }

        public void Close()
        {
            archive.Dispose();
        }
    }
}

namespace e5gEFSiWbVdxxhJX6Y
{
    /// <summary>
    /// An entry of an <see cref="uoFF9Pqv4NhEJBfVWqg.ArchiveReader"/>.
    /// </summary>
    class ArchiveEntry
    {
        internal readonly ZipArchiveEntry Entry;

        internal ArchiveEntry(ZipArchiveEntry entry)
        {
            Entry = entry;
        }

        public string GetName()
        {
            return Entry.FullName;
        }
    }
}
