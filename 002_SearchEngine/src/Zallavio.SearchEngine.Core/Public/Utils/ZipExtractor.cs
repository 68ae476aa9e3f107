using System;
using System.Collections;
using System.IO;
using System.IO.Compression;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>Extracts chosen entries of a zip archive into one stream.</summary>
    public class ZipExtractor
    {
        /// <summary>Whether the entry with this name (path inside the archive, '/' separated) is wanted.</summary>
        public delegate bool FileChooser(string entryName);

        private readonly Stream stream;

        public ZipExtractor(Stream stream)
        {
            this.stream = stream;
        }

        public Stream ExtractFiles(FileChooser chooser, ArrayList offsets)
        {
            return ExtractFiles(chooser, offsets, null);
        }

        /// <summary>
        /// Returns the wanted entries one after another in a stream positioned at 0. For each, offsets (if given)
        /// receives a long[] {start, end} in that stream and names (if given) its name; folders have start == end.
        /// </summary>
        public Stream ExtractFiles(FileChooser chooser, ArrayList offsets, ArrayList names)
        {
            MemoryStream output = new MemoryStream();
            try
            {
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        if (!chooser(entry.FullName))
                            continue;
                        long start = output.Position;
                        if (entry.Name.Length > 0)
                        {
                            using (Stream entryStream = entry.Open())
                                entryStream.CopyTo(output);
                        }
                        if (offsets != null)
                            offsets.Add(new long[] { start, output.Position });
                        if (names != null)
                            names.Add(entry.FullName);
                    }
                }
            }
            catch (InvalidDataException ex)
            {
                throw new ZipExtractionException("Cannot read the zip archive: " + ex.Message, ex);
            }
            output.Position = 0;
            return output;
        }
    }
}

namespace Zallavio.SearchEngine
{
    /// <summary>A zip archive could not be read.</summary>
    public class ZipExtractionException : Exception
    {
        public ZipExtractionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
