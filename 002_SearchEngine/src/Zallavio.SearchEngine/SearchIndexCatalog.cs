using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.IndexAccess;
using Zallavio.SearchEngine.DocumentEnumeration;
using hLrQ5D7WQJRBu1uX4ax;
using WEEeDQm2jvshDvRaFeP;
using WdYborVk8bQCf4PAKCY;
using bskgFXVhVOFuD6YS2oP;
using rLfQtQmkPLVjwgppBE5;
using bNmm15VbFNC892NxXmA;
using prQWBBE1Rhdhu0NePV5;
using PostingLists;
using Postings;
using Blocks;

namespace SearchIndexAccess
{
    /// <summary>
    /// Gives access to a search index that is stored in files.
    /// </summary>
    internal class SearchIndexCatalog : DocumentAccess.DocumentAccessBase
    {
        internal CatalogInfo Catalog;
        internal DeletedSet Cache;
        internal WordSearcher Searcher;
        internal IndexFileReader PrimaryIndexFile;
        internal IndexFileReader SecondaryIndexFile;
        private IndexReader reader;

        private XmlLocationTable locationTable;
        private XmlContentTable contentTable;
        private XmlSecurityGroupTable securityGroupTable;

        internal override void Close()
        {
            base.Close();

            if (reader != null)
                reader.Close();

            reader = null;
        }

        internal override DocumentAccess.DocumentAccessBase Clone()
        {
            SearchIndexCatalog ret = new SearchIndexCatalog(
                Catalog,
                this.locationTable,
                this.contentTable,
                this.securityGroupTable,
                false /*don't open*/);

            if (Cache != null)
                ret.Cache = (object)Cache.gPBtzRP0ms() as DeletedSet;

            ret.Searcher = Searcher;
            ret.PrimaryIndexFile = PrimaryIndexFile.Clone() as IndexFileReader;
            ret.SecondaryIndexFile = SecondaryIndexFile.Clone() as IndexFileReader;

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

        internal override DocumentRecord GetDocument(string id, out long foundMask, out int index)
        {
            IndexReader s = GetReader();

            DocumentRecord d = s.GetDocument(id);

            index = s.GetIndexId();
            foundMask = s.GetLastDocumentOffset();

            return d;
        }

        internal override DocumentRecord GetDocumentById(int id)
        {
            return GetReader().GetDocumentSummary(id);
        }

        internal override DocumentRecord GetDocument(int id, out long foundMask, out int index)
        {
            IndexReader s = GetReader();

            DocumentRecord d = s.GetDocument(id);

            index = s.GetIndexId();
            foundMask = s.GetLastDocumentOffset();

            return d;
        }

        /// <summary>
        /// Creates an instance and opens it
        /// </summary>
        /// <param name="config"></param>
        public SearchIndexCatalog(CatalogInfo config,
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
        private SearchIndexCatalog(CatalogInfo config,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable, bool open)
        {
            reader = null;
            this.locationTable = locationTable;
            this.contentTable = contentTable;
            this.securityGroupTable = securityGroupTable;

            this.Catalog = config;
            this.Storage = config.IlG7XcQ3hL(); 

            if (open)
                Open();
        }

        /// <summary>
        /// Marks the document as deleted
        /// </summary>
        /// <param name="documentId"></param>
        protected internal override void DeleteDocument(int documentId)
        {
            Cache.H8lm4n99VY(true);
            Cache.jWpmDIQjWZ(documentId);
        }

        /// <summary>
        /// To find documents containing a Word.
        /// </summary>
        /// <param name="s">string s - is a word to search for</param>
        /// <returns>returns matches for the specified word</returns>
        internal override PostingOffsets[] LookupExact(string s)
        {
            PostingOffsets list = Searcher.FcmV3EiS0g(new Word(s));
            if (list != null)
                return new PostingOffsets[] { list};
            else
                return null;
        }

        /// <summary>
        /// To find documents containing a Word (handles prefixes)
        /// </summary>
        /// <param name="s">string s - is a word to search for</param>
        /// <returns>returns matches for words starting with specified word</returns>
        internal override PostingOffsets[] LookupPrefix(string s)
        {
            return Searcher.fdoVcN0Tsa(new Word(s));
        }

        private void Open()
        {
            bool ok = false;
            try
            {
                IndexLocation dbStorage = Storage;
                Searcher = new WordSearcher(dbStorage, Catalog.q1T7BWKtAn()); 
                Cache = new DeletedSet(Catalog);
                Cache.mStmxsIsV7();
                PrimaryIndexFile = dbStorage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(990768164 ^ 990733794));
                SecondaryIndexFile = dbStorage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(~1654322138 ^ -1654290953));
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
            Cache.n5umbBsKY0();
            CloseFiles();
        }

        private void CloseFiles()
        {
            if (Searcher != null)
            {
                Searcher.ItPVFgUNmf();
            }
            if (PrimaryIndexFile != null)
                PrimaryIndexFile.Close();

            if (SecondaryIndexFile != null)
                SecondaryIndexFile.Close();
        }


        internal override knPgiAVwleBA8HayUag.IPostingIterator CreateSeeker()
        {
            return new BlockPostingsCursor(this);
        }

        internal override DocumentId CreateLocator()
        {
            return Searcher.knRV1ZSepQ();
        } 

        internal override IPostingList CreateWordSeeker()
        {
            return new PostingsCursor(this);
        }

        internal bool CheckCatalogFlag(CatalogInfo config)
        {
            return config.cV87JcZZCd();
        }

        internal override bool HasDeletedDocuments()
        {
            return Cache != null && Cache.Count > 0;
        }

        internal override bool IsDocumentDeleted(int docId)
        {
            lock (this)
            {
                return Cache != null && Cache.waimJe0O1i(docId);
            }
        }

        public override DocumentEnumerator CreateEnumerator()
        {
            return new DocumentEnumerator(GetReader());
        }

        private IndexReader GetReader()
        {
            // Create a new instance if necessary.
            if (reader == null || reader.IsClosed())
                reader = new IndexReader(
                    Catalog.q1T7BWKtAn(),
                    Catalog.IlG7XcQ3hL(),
                    Cache, //may be null during database creataion
                    Catalog.qTW7jwWZxE(),
                    this.locationTable,
                    this.contentTable,
                    this.securityGroupTable);

            return reader;
        }

        public override int GetDocumentCount()
        {
            int count = GetDocumentIdLimit();
            if (Cache != null)
                count -= Cache.Count;
            return count;
        }

        public override int GetDocumentIdLimit()
        {
            return Catalog.bBC7Ti43lD();
        }

        public static DocumentAccess.DocumentAccessBase Create(CatalogInfo config,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            return CreateAndOpen(
                config.IlG7XcQ3hL(),
                config, 
                false,
                false,
                locationTable,
                contentTable,
                securityGroupTable);
        }

        private static DocumentAccess.DocumentAccessBase CreateAndOpen(
            IndexLocation dbStorage, CatalogInfo config,
            bool empty, bool silent,
            XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            SearchIndexCatalog db = new SearchIndexCatalog(
                config,
                locationTable, contentTable, securityGroupTable);
            db.Initialize(dbStorage, empty, silent);
            db.Open();
            return db;
        }

        internal System.Collections.ArrayList GetExistingFiles()
        {
            System.Collections.ArrayList FilesDatabasesRoot = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(16));

            for (int i = 0; i < Indexing.Pipeline.DocumentIndexer.LookupTerms.Length; i++)
            {
                string currRootDir = 
                    Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(1239194461 ^ 1239218169)
                    + Indexing.Pipeline.DocumentIndexer.LookupTerms[i];

                if (Catalog.IlG7XcQ3hL().mFZ5U3Fqnmq(currRootDir))
                    FilesDatabasesRoot.Add(currRootDir);
            }

            if (Catalog.cV87JcZZCd())
            {
                FilesDatabasesRoot.Add(Catalog.A3m76gFkCf()); 
            }

            return FilesDatabasesRoot;
        }

        internal override Hashtable ResolveEntries(int index, IntList entries)
        {
            Hashtable ret = new Hashtable();

            // Make a copy of entries so as not to mess up callers data!
            IntList list = entries.gPBtzRP0ms();
            list.Sort();

            int last = -1;

            //make file access more efficient by reading all the filepaths in one go and
            //keeping track of file access
            IndexFileReader fs = Storage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(-1153479366 ^ -1153490440));

            try
            {
                foreach (int locId in list)
                {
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

        internal override Hashtable ResolveDocuments(Hashtable positionsByIndex, ICollection indexes, int indexOffset, string missingValue)
        {
            ArrayList documentIds = GetDocumentIds();
            IntList allEntries = new IntList();
            Hashtable results = new Hashtable();
            int[] groupEnds = new int[indexes.Count];
            int group = 0;

            foreach (int index in indexes)
            {
                int previous = -1;
                IntList positions = positionsByIndex[index] as IntList;
                IntList entries = FilterDocumentIds(index - indexOffset, documentIds);
                foreach (int position in positions)
                {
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

            IntList sorted = allEntries.gPBtzRP0ms();
            sorted.Sort();

            Hashtable paths = new Hashtable();
            paths[-1] = missingValue;
            int last = -1;
            IndexFileReader fs = Storage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(~61438926 ^ -61413133));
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
                int start = group == 0 ? 0 : groupEnds[group - 1];
                for (int i = start; i < groupEnds[group]; i++)
                    resolved.Add(paths[allEntries[i]]);
                group++;
            }

            return results;
        }

        private string ReadPath(IndexFileReader fs, int locId)
        {
            fs.Seek(locId);
            return fs.oFP5gy48kfn();
        }

        internal override ArrayList GetDocumentIds()
        {
            IndexFileReader fs = Storage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(~-1652855125 ^ 1652824254));
            if (fs == null)
                return null;
            ArrayList list = new ArrayList(); //total positions in doc, pointer to positions
            try
            {
                while (true)
                {
                    long[] p = new long[] { fs.c1C5g859UYL(), fs.c1C5g859UYL() };
                    list.Add(p);
                }
            }
            catch { }//keep reading until none left
            finally { fs.Close(); }
            return list;
        }

        internal override IntList FilterDocumentIds(int index, ArrayList l)
        {
            long[] p = (long[])l[index];
            IndexFileReader fs = Storage.wTI5U1WOPqh(Catalog.q1T7BWKtAn().ToString() + StringTable.StringLookup.oCI5palCjwQ(639614834 ^ 639579820));
            if (fs == null)
                return null;
            fs.Seek(p[0] * 4); //go to the appropriate filepointer location
            IntList list = new IntList((int)p[1]);
            try
            {
                for (int i = 0; i < p[1]; i++)
                {
                    int filepath = fs.Yhk5gSwM5hv();
                    list.Add(filepath);
                }
            }
            finally { fs.Close(); }
            return list;
        }
    }
}
