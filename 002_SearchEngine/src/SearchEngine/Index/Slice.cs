using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// One part of the index: the files "&lt;Id&gt;.*" in a directory holding DocCount documents numbered 0 to DocCount-1.
    /// </summary>
    internal class Slice
    {
        private Directory directory;
        private Configuration configuration;
        private int id;
        private int docCount;
        private bool saved;

        /// <param name="saved">true: the slice exists in the directory, its document count is read from its ".sliceInfo" file</param>
        public Slice(Directory directory, Configuration configuration, int id, bool saved)
            : this(directory, configuration, id, 0, saved)
        {
            if (saved)
            {
                using (IndexInput input = directory.OpenInput(id + ".sliceInfo"))
                    docCount = input.ReadInt();
            }
        }

        public Slice(Directory directory, Configuration configuration, int id, int docCount, bool saved)
        {
            this.directory = directory;
            this.configuration = configuration;
            this.id = id;
            this.docCount = docCount;
            this.saved = saved;
        }

        public int Id
        {
            get { return id; }
        }

        public Directory Directory
        {
            get { return directory; }
        }

        public Configuration Configuration
        {
            get { return configuration; }
        }

        public int DocCount
        {
            get { return docCount; }
        }

        public string DelsFileName
        {
            get { return id + ".dels"; }
        }

        public int GetNewDocumentId()
        {
            return docCount++;
        }

        public bool HasDeletions()
        {
            return directory.FileExists(DelsFileName);
        }

        /// <summary>Writes this slice's entry in the slice collection file.</summary>
        public void WriteTo(IndexOutput output)
        {
            output.WriteInt(id);
        }

        /// <summary>Writes the ".sliceInfo" file once.</summary>
        public void MarkSaved()
        {
            if (saved)
                return;
            using (IndexOutput output = directory.CreateOutput(id + ".sliceInfo"))
                output.WriteInt(docCount);
            saved = true;
        }
    }
}
