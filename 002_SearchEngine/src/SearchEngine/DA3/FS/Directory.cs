/*
 * Names a flat set of index files and opens them as IndexInput and IndexOutput streams. There are
 * two backings: a folder on disk (FSDirectory) and an in-memory table (MemDirectory). Every stream
 * opened through CreateOutput or OpenInput is recorded in a synchronized list. Closing an input or
 * output goes back through Release, which drops the stream from that list. CloseOpenStreams
 * disposes whatever is still recorded.
 */
using System.Collections;
using System.IO;

namespace Zallavio.SearchEngine.DA3.FS
{
    /// <summary>
    /// A flat set of named index files. Tracks the streams it opens so they can be closed together.
    /// </summary>
    internal abstract class Directory
    {
        /// <summary>
        /// Synchronized because streams may be added and released from different threads.
        /// CloseOpenStreams also locks its SyncRoot while it walks the list.
        /// </summary>
        private ArrayList openStreams = ArrayList.Synchronized(new ArrayList());

        protected abstract Stream OpenStream(string name, bool write);

        public abstract bool FileExists(string name);

        public abstract void DeleteFile(string name);

        public abstract string[] ListFiles();

        public IndexOutput CreateOutput(string name)
        {
            return new IndexOutput(this, Track(OpenStream(name, true)));
        }

        public IndexInput OpenInput(string name)
        {
            return new IndexInput(this, name, Track(OpenStream(name, false)));
        }

        /// <summary>The directory holds no resources of its own; open streams stay until <see cref="CloseOpenStreams"/>.</summary>
        public virtual void Close()
        {
        }

        public void CloseOpenStreams()
        {
            lock (openStreams.SyncRoot)
            {
                foreach (Stream s in openStreams)
                    s.Dispose();
                openStreams.Clear();
            }
        }

        private Stream Track(Stream s)
        {
            openStreams.Add(s);
            return s;
        }

        /// <summary>
        /// The release path for IndexInput.Close and IndexOutput.Close. It also disposes the
        /// stream.
        /// </summary>
        internal void Release(Stream s)
        {
            openStreams.Remove(s);
            s.Dispose();
        }
    }

    /// <summary>Index files kept in a folder on disk.</summary>
    internal class FSDirectory : Directory
    {
        private string path;
        private int bufferSize;

        private FSDirectory(string path, int bufferSize)
        {
            this.path = path;
            this.bufferSize = bufferSize;
            // Creates the folder if it is missing, so a new index directory needs no setup.
            System.IO.Directory.CreateDirectory(path);
        }

        public static FSDirectory GetDirectory(string path, int bufferSize)
        {
            return new FSDirectory(path, bufferSize);
        }

        protected override Stream OpenStream(string name, bool write)
        {
            string file = Path.Combine(path, name);
            // FileMode.Create truncates an existing file. The share flags let other readers,
            // writers and deletes work on the file while this stream is open.
            if (write)
                return new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete, bufferSize);
            return new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, bufferSize);
        }

        public override bool FileExists(string name)
        {
            return File.Exists(Path.Combine(path, name));
        }

        public override void DeleteFile(string name)
        {
            File.Delete(Path.Combine(path, name));
        }

        public override string[] ListFiles()
        {
            // Returns bare file names, the same names OpenStream and FileExists take.
            string[] files = System.IO.Directory.GetFiles(path);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            return files;
        }
    }

    /// <summary>Index files kept in memory (the buffered one-document slices).</summary>
    internal class MemDirectory : Directory
    {
        /// <summary>
        /// Maps each file name to the MemoryStream last written under it.
        /// </summary>
        private Hashtable files = Hashtable.Synchronized(new Hashtable());

        protected override Stream OpenStream(string name, bool write)
        {
            if (write)
            {
                MemoryStream ms = new MemoryStream();
                // The stream is stored as soon as it is opened, replacing any earlier file of the
                // same name. Readers see whatever has been written so far.
                files[name] = ms;
                return ms;
            }
            MemoryStream stored = files[name] as MemoryStream;
            if (stored == null)
                throw new FileNotFoundException(name);
            // Each reader gets a read-only copy of the bytes as they are at open time, so later
            // writes do not reach it. ToArray still works after Release has disposed the writer's
            // stream.
            return new MemoryStream(stored.ToArray(), false);
        }

        public override bool FileExists(string name)
        {
            return files.ContainsKey(name);
        }

        public override void DeleteFile(string name)
        {
            files.Remove(name);
        }

        public override string[] ListFiles()
        {
            // Locks the table so its count and keys are copied from the same state.
            lock (files.SyncRoot)
            {
                string[] names = new string[files.Count];
                files.Keys.CopyTo(names, 0);
                return names;
            }
        }
    }
}
