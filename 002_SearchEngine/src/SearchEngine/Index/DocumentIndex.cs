using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using IndexLocking;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The index of an index directory: imports documents from indexable sources, adds, updates and removes documents,
    /// assigns their categories and security groups, optimizes and deletes the index. It holds the index lock while open.
    /// </summary>
    public class DocumentIndex
    {
        private Configuration configuration;
        private XmlDataAccess dataAccess;
        private IndexLockKeeper lockKeeper;
        private DA3.FS.Directory directory;
        private SliceCollection hardSlices;
        private SliceCollection bufferedSlices;
        private Indexer indexer;
        private IndexableSourceFactory indexableSourceFactory = new IndexableSourceFactory();
        private ManualResetEvent resumed = new ManualResetEvent(true);
        private Hashtable importRecords;
        private volatile bool cancelled;
        private volatile bool paused;
        private int itemsImported;
        private int itemsToImportTotal;
        private string currentAddingDocumentUrl = "";
        private int percentItemsDeleted;

        public event ReaderExceptionOccurredEventHandler ReaderExceptionOccurred;

        /// <summary>Raised by GetImportSample once the columns of the sample table are set, before its rows are added.</summary>
        public event EventHandler ImportSampleDataTableColumnsFinalized;

        /// <exception cref="IndexLockedException">when another DocumentIndex holds the index lock</exception>
        public DocumentIndex(Configuration configuration)
        {
            this.configuration = configuration;
            dataAccess = new XmlDataAccess(configuration);
            lockKeeper = new IndexLockKeeper(dataAccess);
            if (lockKeeper.IsLockHeld())
                throw new IndexLockedException("The index in " + configuration.IndexDirectory + " is locked by another process; if it is not, unlock it.");
            lockKeeper.AcquireLock();
            directory = FSDirectory.GetDirectory(configuration.IndexDirectory, Configuration.indexingIOBufferSize);
            hardSlices = new SliceCollection(directory, configuration);
            bufferedSlices = new SliceCollection(null, configuration);
            CreateIndexer();
        }

        private void CreateIndexer()
        {
            indexer = new Indexer(configuration, this, hardSlices, bufferedSlices, dataAccess);
            indexer.ReaderExceptionOccurred += delegate(object sender, ReaderExceptionOccurredEventArgs e)
            {
                if (ReaderExceptionOccurred != null)
                    ReaderExceptionOccurred(this, e);
            };
        }

        public Configuration Configuration
        {
            get { return configuration; }
        }

        public XmlDataAccess DataAccess
        {
            get { return dataAccess; }
        }

        #region Import

        public int ItemsImported
        {
            get { return itemsImported; }
        }

        public int ItemsToImportTotal
        {
            get { return itemsToImportTotal; }
            internal set { itemsToImportTotal = value; }
        }

        public string CurrentAddingDocumentUrl
        {
            get { return currentAddingDocumentUrl; }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }

        public bool IsPaused
        {
            get { return paused; }
        }

        /// <summary>Stops the import (or import sample) under way after the document being read.</summary>
        public void Cancel()
        {
            cancelled = true;
            Resume();
        }

        public void Pause()
        {
            paused = true;
            resumed.Reset();
        }

        public void Resume()
        {
            paused = false;
            resumed.Set();
        }

        /// <summary>The start URL of the web site being imported (the Indexer does not treat its redirect as a move).</summary>
        internal string StartUri
        {
            get { return indexer.StartUri; }
            set { indexer.StartUri = value; }
        }

        /// <summary>
        /// Saves the source (new, or changed under its ID) and imports its documents: those not indexed yet and those
        /// changed since they were indexed. Returns the documents indexed.
        /// </summary>
        public ArrayList Import(IndexableSourceRecord record)
        {
            cancelled = false;
            itemsImported = 0;
            itemsToImportTotal = 0;
            if (dataAccess.GetIndexableSourceRecord(record.ID) == null)
                dataAccess.AddIndexableSourceRecord(record);
            else
                dataAccess.UpdateIndexableSourceRecord(record);
            importRecords = new Hashtable();
            foreach (DocumentRecord indexed in GetDocumentRecords(null))
                importRecords[UriTools.GetCaseAdjustedAbsoluteURIString(indexed.Uri, configuration.URLCaseSensitive)] = indexed;
            try
            {
                ArrayList imported = indexableSourceFactory.CreateIndexableSource(configuration, record).Import(this);
                indexer.FlushMemorySlices();
                dataAccess.MarkIndexValid(true);
                return imported;
            }
            finally
            {
                importRecords = null;
                currentAddingDocumentUrl = "";
            }
        }

        /// <summary>Imports every source of the index again: documents changed since they were indexed are indexed again.</summary>
        public void ReimportIndexableSources()
        {
            foreach (IndexableSourceRecord record in dataAccess.GetIndexableSourceRecords())
            {
                if (cancelled)
                    break;
                Import(record);
            }
        }

        /// <summary>
        /// The record a source's document is imported with: the one in the index (so a change can be told), else a new one.
        /// </summary>
        internal DocumentRecord GetImportRecord(string uri, int indexableSourceId)
        {
            DocumentRecord record = importRecords == null ? null
                : importRecords[UriTools.GetCaseAdjustedAbsoluteURIString(uri, configuration.URLCaseSensitive)] as DocumentRecord;
            if (record == null)
                record = new DocumentRecord(uri);
            record.IndexableSourceId = indexableSourceId;
            return record;
        }

        /// <summary>Indexes a document of the source being imported if it is new or changed; returns whether it was indexed.</summary>
        internal bool ImportDocument(Document document)
        {
            resumed.WaitOne();
            if (cancelled)
                return false;
            currentAddingDocumentUrl = document.Uri.AbsoluteUri;
            bool indexed = indexer.IndexDocument(document, false, new Indexer.IsDocumentToBeIndexedDecider(indexer.IsDocumentToBeIndexed), true, null);
            itemsImported++;
            return indexed;
        }

        /// <summary>
        /// Fills the DataSet with the first rows a source would import (database rows, or the URI, title and description of
        /// web pages and files) without indexing them.
        /// </summary>
        public void GetImportSample(IndexableSourceRecord record, DataSet dataSet, int rows, LinkBasedImportSampler.InvokeMethod invokeMethod)
        {
            cancelled = false;
            IIndexableSource source = indexableSourceFactory.CreateIndexableSource(configuration, record);
            if (source is DataSetBasedSource)
                ((DataSetBasedSource)source).GetImportSample(this, dataSet, rows, invokeMethod);
            else
                new LinkBasedImportSampler(this, (LinkBasedSource)source, dataSet, rows, invokeMethod).GetImportSample();
        }

        /// <summary>Reports a document of an import sample that could not be read (as the Indexer does while importing).</summary>
        internal void OnReaderExceptionOccurred(ReaderException e, Uri uri)
        {
            if (ReaderExceptionOccurred != null && e.InnerException is WebException)
                ReaderExceptionOccurred(this, new ReaderExceptionOccurredEventArgs((WebException)e.InnerException, uri));
        }

        internal void OnImportSampleDataTableColumnsFinalized()
        {
            if (ImportSampleDataTableColumnsFinalized != null)
                ImportSampleDataTableColumnsFinalized(this, EventArgs.Empty);
        }

        public ArrayList GetIndexableSourceRecords()
        {
            return dataAccess.GetIndexableSourceRecords();
        }

        public void UpdateIndexableSourceRecord(IndexableSourceRecord record)
        {
            dataAccess.UpdateIndexableSourceRecord(record);
        }

        #endregion

        #region Documents

        /// <summary>Indexes the document (again, if it is indexed).</summary>
        public void AddDocument(Document document)
        {
            indexer.IndexDocument(document, true, null, true, null);
        }

        public void RemoveDocument(Document document)
        {
            RemoveDocument(document.Uri.AbsoluteUri);
        }

        public void RemoveDocument(string uri)
        {
            indexer.RemoveDocument(uri);
        }

        /// <summary>Removes the documents of the source from the index, then the source (PercentItemsDeleted tells the progress).</summary>
        public void RemoveSource(IndexableSourceRecord record)
        {
            percentItemsDeleted = 0;
            ArrayList records = GetDocumentRecords(record);
            for (int i = 0; i < records.Count; i++)
            {
                RemoveDocument(((DocumentRecord)records[i]).Uri.AbsoluteUri);
                percentItemsDeleted = (i + 1) * 100 / records.Count;
            }
            indexer.FlushMemorySlices();
            dataAccess.RemoveIndexableSourceRecord(record);
            percentItemsDeleted = 100;
        }

        public int PercentItemsDeleted
        {
            get { return percentItemsDeleted; }
        }

        public ArrayList GetIndexedDocuments()
        {
            return ToDocuments(GetDocumentRecords(null));
        }

        public ArrayList GetDocumentsFromIndexableSource(IndexableSourceRecord record)
        {
            return ToDocuments(GetDocumentRecords(record));
        }

        public int GetNumberOfDocumentsFromIndexableSource(IndexableSourceRecord record)
        {
            return GetDocumentRecords(record).Count;
        }

        /// <summary>The indexed document with the URI, or null.</summary>
        public Document GetDocument(Uri uri)
        {
            long indexPointer;
            int sliceId;
            DocumentRecord record = GetDocument_Slow(uri.AbsoluteUri, out indexPointer, out sliceId);
            return record == null ? null : new Document(record, configuration);
        }

        /// <summary>
        /// The indexed record of the document, with where it starts in its slice's ".dind" file (for updates in place).
        /// </summary>
        internal DocumentRecord GetDocument_Slow(string uri, out long indexPointer, out int sliceId)
        {
            indexPointer = -1;
            sliceId = -1;
            indexer.FlushMemorySlices();
            if (hardSlices.Count == 0)
                return null;
            using (IndexReader reader = new MultipleSliceReader(hardSlices, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
                return reader.GetDocument(UriTools.GetCaseAdjustedAbsoluteURIString(uri, configuration.URLCaseSensitive), out indexPointer, out sliceId);
        }

        /// <summary>As GetDocument_Slow, by the DocumentId of a record read from the index.</summary>
        internal DocumentRecord GetDocument_Fast(int documentId, out long indexPointer, out int sliceId)
        {
            indexPointer = -1;
            sliceId = -1;
            indexer.FlushMemorySlices();
            if (hardSlices.Count == 0)
                return null;
            using (IndexReader reader = new MultipleSliceReader(hardSlices, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
                return reader.GetDocument(documentId, out indexPointer, out sliceId);
        }

        /// <summary>The records of the indexed documents of a source (all documents for null or the "All" source).</summary>
        private ArrayList GetDocumentRecords(IndexableSourceRecord source)
        {
            ArrayList records = new ArrayList();
            indexer.FlushMemorySlices();
            if (hardSlices.Count == 0)
                return records;
            Hashtable sourceIds = new Hashtable();
            if (source is UnassignedDocuments)
                foreach (IndexableSourceRecord record in dataAccess.GetIndexableSourceRecords())
                    sourceIds[record.ID] = record;
            using (IndexReader reader = new MultipleSliceReader(hardSlices, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
            using (DocumentEnumerator documents = reader.GetDocumentEnumerator())
            {
                while (documents.MoveNext())
                {
                    DocumentRecord record = (DocumentRecord)documents.Current;
                    if (source == null || source is AllIndexableSourceRecords
                        || (source is UnassignedDocuments ? !sourceIds.ContainsKey(record.IndexableSourceId) : record.IndexableSourceId == source.ID))
                        records.Add(record);
                }
            }
            return records;
        }

        private ArrayList ToDocuments(ArrayList records)
        {
            ArrayList documents = new ArrayList(records.Count);
            foreach (DocumentRecord record in records)
                documents.Add(new Document(record, configuration));
            return documents;
        }

        #endregion

        #region Categories and security groups

        /// <summary>Writes the document's location and content categories into the index.</summary>
        public void UpdateDocumentCategories(Document document)
        {
            indexer.FlushMemorySlices();
            indexer.UpdateDocument(document.DocumentRecord);
        }

        /// <summary>Writes the document's security groups into the index.</summary>
        public void UpdateDocumentSecurityGroups(Document document)
        {
            indexer.FlushMemorySlices();
            indexer.UpdateDocumentSecurity(document.DocumentRecord);
        }

        public LocationCategoryRecord[] GetLocationCategoryRecords()
        {
            return (LocationCategoryRecord[])dataAccess.GetLocationCategories().ToArray(typeof(LocationCategoryRecord));
        }

        public ContentCategoryRecord[] GetContentCategoryRecords()
        {
            return (ContentCategoryRecord[])dataAccess.GetContentCategories().ToArray(typeof(ContentCategoryRecord));
        }

        public SecurityGroupRecordList GetSecurityGroupRecords()
        {
            SecurityGroupRecordList list = new SecurityGroupRecordList();
            foreach (SecurityGroupRecord record in dataAccess.GetSecurityGroups())
                list.Add(record, true);
            return list;
        }

        public SecurityGroupRecord GetSecurityGroupRecord(string name)
        {
            return dataAccess.GetSecurityGroupRecord(name);
        }

        public void AddLocation(LocationCategoryRecord record)
        {
            dataAccess.AddLocation(record);
        }

        public void AddContent(ContentCategoryRecord record)
        {
            dataAccess.AddContent(record);
        }

        public void AddSecurityGroup(SecurityGroupRecord record)
        {
            dataAccess.AddSecurityGroup(record);
        }

        public void RemoveLocation(string name)
        {
            dataAccess.RemoveLocation(name);
        }

        public void RemoveContent(string name)
        {
            dataAccess.RemoveContent(name);
        }

        public void RemoveSecurityGroup(string name)
        {
            dataAccess.RemoveSecurityGroup(name);
        }

        public bool IsLocationUsed(string name)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                if (record.LocationCategory != null && record.LocationCategory.Name == name)
                    return true;
            return false;
        }

        public bool IsContentUsed(string name)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                foreach (ContentCategoryRecord content in record.ContentCategories)
                    if (content.Name == name)
                        return true;
            return false;
        }

        public bool IsSecurityGroupUsed(string name)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                for (int i = 0; i < record.SecurityGroups.Count; i++)
                    if (record.SecurityGroups[i] != null && record.SecurityGroups[i].Name == name)
                        return true;
            return false;
        }

        /// <summary>Assigns each document the location whose root its URL starts with (onlyUnassigned: documents in the default location only).</summary>
        public void AutoAssignDocumentLocation(bool onlyUnassigned)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                if (dataAccess.AutoAssignLocationCategory(record, onlyUnassigned))
                    indexer.UpdateDocument(record);
        }

        public void AutoAssignDocumentContent(bool onlyUnassigned)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                if (dataAccess.AutoAssignContentCategory(record, onlyUnassigned))
                    indexer.UpdateDocument(record);
        }

        public void AutoAssignDocumentSecurityGroup(bool onlyUnassigned)
        {
            foreach (DocumentRecord record in GetDocumentRecords(null))
                if (dataAccess.AutoAssignSecurityGroup(record, onlyUnassigned))
                    indexer.UpdateDocumentSecurity(record);
        }

        #endregion

        #region Index

        /// <summary>Merges the index into one slice without deleted documents (OptimizeProgress tells the progress).</summary>
        public void Optimize()
        {
            indexer.Optimize();
        }

        public int OptimizeProgress
        {
            get { return indexer.OptimizeProgress; }
        }

        /// <summary>Deletes the index files, and with deleteConfiguration the configuration, sources and category tables too.</summary>
        public void DeleteIndex(bool deleteConfiguration)
        {
            indexer.Close();
            hardSlices.Clear();
            bufferedSlices.Clear();
            hardSlices.Write();
            if (deleteConfiguration)
            {
                foreach (string name in Indexer.ConfigFiles)
                    if (name != XmlDataAccess.stateFileName && File.Exists(Path.Combine(configuration.IndexDirectory, name)))
                        File.Delete(Path.Combine(configuration.IndexDirectory, name));
                dataAccess = new XmlDataAccess(configuration);
            }
            // a new Indexer deletes the files of the slices no longer in the index
            CreateIndexer();
        }

        /// <summary>Writes what is buffered and lets go of the index and its lock.</summary>
        public void Close()
        {
            indexer.Close();
            directory.CloseOpenStreams();
            lockKeeper.ReleaseLock();
        }

        /// <summary>Clears the lock mark of an index left locked (e.g. by a process that ended without closing it).</summary>
        public static void UnlockIndexDirectory(string indexDirectory)
        {
            Configuration configuration = new Configuration();
            configuration.IndexDirectory = indexDirectory;
            new XmlDataAccess(configuration).MarkIndexLocked(false);
        }

        #endregion
    }
}
