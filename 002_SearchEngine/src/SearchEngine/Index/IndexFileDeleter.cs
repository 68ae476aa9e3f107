using System;
using System.Collections;
using System.IO;
using Directory = Zallavio.SearchEngine.DA3.FS.Directory;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>Deletes the files of slices that are no longer part of the index.</summary>
    internal class IndexFileDeleter
    {
        private SliceCollection slices;
        private Directory directory;
        private ArrayList deletable = new ArrayList();

        public IndexFileDeleter(SliceCollection slices, Directory directory)
        {
            this.slices = slices;
            this.directory = directory;
        }

        /// <summary>Notes every slice file ("&lt;id&gt;.&lt;extension&gt;") whose slice is not in the collection.</summary>
        public void FindDeletableFiles()
        {
            Hashtable current = new Hashtable();
            foreach (Slice slice in slices)
                current[slice.Id] = slice;
            foreach (string file in directory.ListFiles())
            {
                int dot = file.IndexOf('.');
                int id;
                if (dot > 0 && int.TryParse(file.Substring(0, dot), out id) && !current.ContainsKey(id)
                    && Array.IndexOf(Indexer.FileExtensions, file.Substring(dot + 1)) >= 0)
                    deletable.Add(file);
            }
        }

        /// <summary>Deletes the noted files; those that cannot be deleted yet are kept for the next call.</summary>
        public void DeleteFiles()
        {
            ArrayList failed = new ArrayList();
            foreach (string file in deletable)
            {
                try
                {
                    directory.DeleteFile(file);
                }
                catch (IOException)
                {
                    failed.Add(file);
                }
            }
            deletable = failed;
        }

        /// <summary>Deletes the files of the (closed) slice readers.</summary>
        public void DeleteSlices(ArrayList readers)
        {
            foreach (SliceReader reader in readers)
            {
                foreach (string file in reader.GetExistingFiles())
                {
                    if (reader.GetStorage() == directory)
                        deletable.Add(file);
                    else
                        reader.GetStorage().DeleteFile(file);
                }
            }
            DeleteFiles();
        }
    }
}
