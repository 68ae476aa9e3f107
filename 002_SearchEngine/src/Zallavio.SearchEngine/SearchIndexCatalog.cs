/*
 * SliceReader gives read access to one on-disk slice of the search index: word lookups, document
 * retrieval, deletion tracking, and turning location ids into path strings. Open creates the
 * lexicon reader and the deleted-document cache and opens the ".dty" and ".lps" inputs; if any
 * step throws, whatever was already opened is closed again. Document records come from a DReader
 * that is created lazily and created again after it is closed. ResolveDocuments chains
 * GetDocumentIds (".oci"), FilterDocumentIds (".ocl") and ReadPath (".lex") to map positions
 * within each index to path strings.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Gives access to a search index that is stored in files.
    /// </summary>
    internal class SliceReader : IndexReader
    {
        /// <summary>
        /// Slice description for this reader. Its Id is the prefix of every file name opened here,
        /// and it also supplies Directory, DocCount and deletion information.
        /// </summary>
        internal Slice Catalog;
        /// <summary>
        /// Set of deleted document ids. It stays null until Open or Clone assigns it, and several
        /// members check it for null.
        /// </summary>
        internal DeletedDocuments Cache;
        internal LexiconReader Searcher;
        internal IndexInput PrimaryIndexFile;
        internal IndexInput SecondaryIndexFile;
        /// <summary>
        /// Created on demand by GetReader. Close sets it back to null so the next request builds a
        /// fresh DReader.
        /// </summary>
        private DReader reader;

        private XmlLocationTable locationTable;
        private XmlContentTable contentTable;
        private XmlSecurityGroupTable securityGroupTable;

        /// <summary>
        /// Closes the base reader, then the cached DReader. The lexicon and index inputs are not
        /// closed here; CloseFiles, called from Flush, closes them.
        /// </summary>
        internal override void Close()
        {
            base.Close();

            if (reader != null)
                reader.Close();

            reader = null;
        }

        /// <summary>
        /// Builds an unopened instance that shares Catalog and the three tables. The clone gets
        /// Cache.Clone() and clones of both index inputs, but uses the same Searcher object. Its
        /// reader field starts null, so it creates its own DReader on first use.
        /// </summary>
        internal override IndexReader Clone()
        {
            SliceReader ret = new SliceReader(
                Catalog,
                this.locationTable,
                this.contentTable,
                this.securityGroupTable,
                false /*don't open*/);

            if (Cache != null)
                ret.Cache = Cache.Clone();

            ret.Searcher = Searcher;
            ret.PrimaryIndexFile = PrimaryIndexFile.Clone() as IndexInput;
            ret.SecondaryIndexFile = SecondaryIndexFile.Clone() as IndexInput;

            return ret;
        }

        internal override DocumentRecord GetDocument(int id)
        {
            return GetReader().GetDocument(id);
        }

        /// <summary>
        /// Gets the document with the specified id
        /// </summary>
        /// <param name="id">the id to look for</param>
        /// <returns>document with specific id</returns>
        internal override DocumentRecord GetDocument(string id)
        {
            long foundMask;
            int index;

            return GetDocument(id, out foundMask, out index);
        }

        /// <summary>
        /// Besides the record, this returns the reader's SliceId and its PriorDocStreamPosition,
        /// both read from the DReader after the lookup.
        /// </summary>
        internal override DocumentRecord GetDocument(string id, out long foundMask, out int index)
        {
            DReader s = GetReader();

            DocumentRecord d = s.GetDocument(id);

            index = s.SliceId;
            foundMask = s.PriorDocStreamPosition;

            return d;
        }

        /// <summary>
        /// Uses DReader.GetDocumentLocCat rather than GetDocument, unlike the other lookups by id.
        /// </summary>
        internal override DocumentRecord GetDocumentById(int id)
        {
            return GetReader().GetDocumentLocCat(id);
        }

        internal override DocumentRecord GetDocument(int id, out long foundMask, out int index)
        {
            DReader s = GetReader();

            DocumentRecord d = s.GetDocument(id);

            index = s.SliceId;
            foundMask = s.PriorDocStreamPosition;

            return d;
        }

        /// <summary>
        /// Creates an instance and opens it
        /// </summary>
        /// <param name="config"></param>
        public SliceReader(Slice config,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable):this(
                config,
                locationTable,
                contentTable,
                securityGroupTable,
            true /*open*/)
        { 
        }

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="config"></param>
        /// <param name="open">whether to open the index files or not</param>
        private SliceReader(Slice config,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable, bool open)
        {
            // With open false nothing touches the disk. Clone and CreateAndOpen use this form and
            // set up the files themselves.
            reader = null;
            this.locationTable = locationTable;
            this.contentTable = contentTable;
            this.securityGroupTable = securityGroupTable;

            this.Catalog = config;
            // Storage is the base-class directory that Open and the path-resolving methods read
            // from.
            this.Storage = config.Directory;

            if (open)
                Open();
        }

        /// <summary>
        /// Marks the document as deleted
        /// </summary>
        /// <param name="documentId"></param>
        protected internal override void DeleteDocument(int documentId)
        {
            // The cache is marked dirty before the id is added, and Flush later calls Cache.Flush.
            // Cache must already exist, so this requires an opened or cloned instance.
            Cache.SetDirty(true);
            Cache.Add(documentId);
        }

        /// <summary>
        /// To find documents containing a Word.
        /// </summary>
        /// <param name="s">string s - is a word to search for</param>
        /// <returns>returns matches for the specified word</returns>
        internal override LexiconEntry[] LookupExact(string s)
        {
            // Returns a one-element array when the word is found and null when it is not, never an
            // empty array.
            LexiconEntry list = Searcher.GetPostingOffsets(new Word(s));
            if (list != null)
                return new LexiconEntry[] { list};
            else
                return null;
        }

        /// <summary>
        /// To find documents containing a Word (handles prefixes)
        /// </summary>
        /// <param name="s">string s - is a word to search for</param>
        /// <returns>returns matches for words starting with specified word</returns>
        internal override LexiconEntry[] LookupPrefix(string s)
        {
            return Searcher.GetPrefixPostingOffsets(new Word(s));
        }

        private void Open()
        {
            // ok becomes true only after every resource is opened. The finally block then releases
            // the partial set only when an exception is escaping.
            bool ok = false;
            try
            {
                Directory dbStorage = Storage;
                Searcher = new LexiconReader(dbStorage, Catalog.Id);
                Cache = new DeletedDocuments(Catalog);
                Cache.Load();
                // File names are the slice Id followed by an extension, so a slice with Id 5 opens
                // "5.dty" and "5.lps".
                PrimaryIndexFile = dbStorage.OpenInput(Catalog.Id.ToString() + ".dty");
                SecondaryIndexFile = dbStorage.OpenInput(Catalog.Id.ToString() + ".lps");
                ok = true;
            }
            finally
            {
                if (!ok)
                {
                    CloseFiles();
                }
            }
        }

        internal override void Flush()
        {
            Cache.Flush();
            CloseFiles();
        }

        /// <summary>
        /// Each field is null-checked, so this also works after an Open that failed partway. The
        /// fields are not cleared afterwards.
        /// </summary>
        private void CloseFiles()
        {
            if (Searcher != null)
            {
                Searcher.Close();
            }
            if (PrimaryIndexFile != null)
                PrimaryIndexFile.Close();

            if (SecondaryIndexFile != null)
                SecondaryIndexFile.Close();
        }


        internal override IWordPositions CreateSeeker()
        {
            return new BlockPostingsCursor(this);
        }

        internal override WordCursor CreateLocator()
        {
            return Searcher.GetWordCursor();
        } 

        internal override IPostingList CreateWordSeeker()
        {
            return new PostingsCursor(this);
        }

        internal bool CheckCatalogFlag(Slice config)
        {
            // Reads only the Slice passed in, not this instance's Catalog.
            return config.HasDeletions();
        }

        internal override bool HasDeletedDocuments()
        {
            return Cache != null && Cache.Count > 0;
        }

        internal override bool IsDocumentDeleted(int docId)
        {
            // Only this check takes the lock on the instance.
            lock (this)
            {
                return Cache != null && Cache.Contains(docId);
            }
        }

        public override DocumentEnumerator GetDocumentEnumerator()
        {
            return new DocumentEnumerator(GetReader());
        }

        /// <summary>
        /// DReader receives the current Cache reference, which may still be null.
        /// </summary>
        private DReader GetReader()
        {
            // Create a new instance if necessary.
            if (reader == null || reader.IsClosed)
                reader = new DReader(
                    Catalog.Id,
                    Catalog.Directory,
                    Cache, //may be null during database creataion
                    Catalog.Configuration,
                    this.locationTable,
                    this.contentTable,
                    this.securityGroupTable);

            return reader;
        }

        public override int NumDocs()
        {
            // For example, DocCount 100 with 3 cached deletions gives 97.
            int count = GetDocumentIdLimit();
            if (Cache != null)
                count -= Cache.Count;
            return count;
        }

        public override int GetDocumentIdLimit()
        {
            return Catalog.DocCount;
        }

        /// <summary>
        /// Opens with empty and silent both false, using the directory stored in the Slice.
        /// </summary>
        public static IndexReader Get(Slice config,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            return CreateAndOpen(
                config.Directory,
                config, 
                false,
                false,
                locationTable,
                contentTable,
                securityGroupTable);
        }

        private static IndexReader CreateAndOpen(
            Directory dbStorage, Slice config,
            bool empty, bool silent,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            // The instance starts unopened so that Initialize can run on it before Open reads any
            // files.
            SliceReader db = new SliceReader(
                config,
                locationTable, contentTable, securityGroupTable, false);
            db.Initialize(dbStorage, empty, silent);
            db.Open();
            return db;
        }

        internal System.Collections.ArrayList GetExistingFiles()
        {
            // Collects the names of this slice's files that exist: Id + "." + each extension in
            // Indexer.FileExtensions, plus the deletions file when the slice reports deletions.
            System.Collections.ArrayList FilesDatabasesRoot = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(16));

            for (int i = 0; i < Indexer.FileExtensions.Length; i++)
            {
                string currRootDir = 
                    Catalog.Id.ToString() + "."
                    + Indexer.FileExtensions[i];

                if (Catalog.Directory.FileExists(currRootDir))
                    FilesDatabasesRoot.Add(currRootDir);
            }

            if (Catalog.HasDeletions())
            {
                FilesDatabasesRoot.Add(Catalog.DelsFileName);
            }

            return FilesDatabasesRoot;
        }

        /// <summary>
        /// Maps each location id in entries to the string stored at that offset in the ".lex" file.
        /// Sorting lets the reads seek forward, and duplicates are read once: entries [40, 12, 40]
        /// sort to [12, 40, 40] and cause two reads. Each value comes from ReadPath.
        /// </summary>
        internal override Hashtable ResolveEntries(int index, IntList entries)
        {
            Hashtable ret = new Hashtable();

            // Make a copy of entries so as not to mess up callers data!
            IntList list = entries.Clone();
            list.Sort();

            int last = -1;

            //make file access more efficient by reading all the filepaths in one go and
            //keeping track of file access
            IndexInput fs = Storage.OpenInput(Catalog.Id.ToString() + ".lex");

            try
            {
                foreach (int locId in list)
                {
                    // Because the list is sorted, locId equals last exactly for a repeat, and the
                    // read is skipped.
                    if (last < locId)
                    {
                        string pathName = ReadPath(fs, locId);
                        ret[locId] = pathName;
                    }
                    // Do not read the same path id more than once.
                    last = locId;
                }
            }
            finally
            {
                if (fs != null)
                    ((IDisposable)fs).Dispose();
            }

            return ret;
        }

        /// <summary>
        /// For each index in indexes, positionsByIndex[index] holds positions into that index's
        /// location-id list, fetched with index - indexOffset. All ids are gathered into one list
        /// with group boundaries recorded, every distinct id is resolved in a single pass over
        /// ".lex", and the results are handed back per index. The returned table maps each index to
        /// an ArrayList of paths.
        /// </summary>
        internal override Hashtable ResolveDocuments(Hashtable positionsByIndex, ICollection indexes, int indexOffset, string missingValue)
        {
            ArrayList documentIds = GetDocumentIds();
            IntList allEntries = new IntList();
            Hashtable results = new Hashtable();
            // groupEnds[g] holds the length of allEntries after group g, so group g covers the
            // range from groupEnds[g-1] up to groupEnds[g].
            int[] groupEnds = new int[indexes.Count];
            int group = 0;

            foreach (int index in indexes)
            {
                int previous = -1;
                IntList positions = positionsByIndex[index] as IntList;
                IntList entries = FilterDocumentIds(index - indexOffset, documentIds);
                foreach (int position in positions)
                {
                    // Positions past the end of the list are dropped, but previous still advances,
                    // so the next accepted position can still count as consecutive.
                    if (position < entries.Count)
                    {
                        //separate runs of positions that are not consecutive
                        if (previous != -1 && previous + 1 != position)
                            allEntries.Add(-1);
                        allEntries.Add(entries[position]);
                    }
                    previous = position;
                }
                groupEnds[group] = allEntries.Count;
                group++;
            }

            IntList sorted = allEntries.Clone();
            sorted.Sort();

            Hashtable paths = new Hashtable();
            // -1 is never read from the file: after sorting, all -1 markers come first, and last
            // starts at -1, so last < locId is false for them.
            paths[-1] = missingValue;
            int last = -1;
            IndexInput fs = Storage.OpenInput(Catalog.Id.ToString() + ".lex");
            try
            {
                foreach (int locId in sorted)
                {
                    if (last < locId)
                        paths[locId] = ReadPath(fs, locId);
                    last = locId;
                }
            }
            finally
            {
                if (fs != null)
                    ((IDisposable)fs).Dispose();
            }

            group = 0;
            foreach (int index in indexes)
            {
                ArrayList resolved = new ArrayList();
                results[index] = resolved;
                // For example, with groupEnds [4, 6] the second index takes allEntries[4] and
                // allEntries[5].
                int start = group == 0 ? 0 : groupEnds[group - 1];
                for (int i = start; i < groupEnds[group]; i++)
                    resolved.Add(paths[allEntries[i]]);
                group++;
            }

            return results;
        }

        /// <summary>
        /// locId is used directly as the position in the ".lex" input, and the string stored there
        /// is read.
        /// </summary>
        private string ReadPath(IndexInput fs, int locId)
        {
            fs.Seek(locId);
            return fs.ReadString();
        }

        internal override ArrayList GetDocumentIds()
        {
            IndexInput fs = Storage.OpenInput(Catalog.Id.ToString() + ".oci");
            if (fs == null)
                return null;
            ArrayList list = new ArrayList(); //total positions in doc, pointer to positions
            try
            {
                // The loop ends only when a read throws at end of input. A trailing incomplete
                // pair is never added, because the array is built only after both reads succeed.
                while (true)
                {
                    long[] p = new long[] { fs.ReadVLong(), fs.ReadVLong() };
                    list.Add(p);
                }
            }
            catch { }//keep reading until none left
            finally { fs.Close(); }
            return list;
        }

        /// <summary>
        /// Reads p[1] ints starting at offset p[0] * 4 in ".ocl". For example, p = {10, 3} seeks to
        /// offset 40 and reads three ints.
        /// </summary>
        internal override IntList FilterDocumentIds(int index, ArrayList l)
        {
            long[] p = (long[])l[index];
            IndexInput fs = Storage.OpenInput(Catalog.Id.ToString() + ".ocl");
            // A null input makes this return null instead of a list.
            if (fs == null)
                return null;
            fs.Seek(p[0] * 4); //go to the appropriate filepointer location
            IntList list = new IntList((int)p[1]);
            try
            {
                for (int i = 0; i < p[1]; i++)
                {
                    int filepath = fs.ReadInt();
                    list.Add(filepath);
                }
            }
            finally { fs.Close(); }
            return list;
        }
    }
}
