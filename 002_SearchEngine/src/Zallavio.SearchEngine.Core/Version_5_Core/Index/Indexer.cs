using System;
using System.Collections;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.DA3.FS;
using System.IO;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using System.Net;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Events;
using IndexableSourceRecords = Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Index
{
    internal class Indexer
    {
        #region Fields

        private const string MODULE_NAME = "Indexer";

        XmlDataAccess dataAccess;

        internal const int maximumCommunityIndexedDocuments = 150;

        // count of buffered delete terms
        private int numBufferedDeleteTerms = 0;

        private Configuration _configuration;
        public Configuration Configuration
        {
            get { return _configuration; }
        }

        /* Note that as soon as we add a Document, it will be stored in
        this slice and used by newest searchers. However, it will
        not be written to the filesystem until we call Close on the
        associate and flush is called on the space*/
        private SliceCollection bufferedSlices;
        private SliceCollection hardSlices;

        private DA3.FS.MemDirectory sliceMemDir = new DA3.FS.MemDirectory();

        /* the directory used for indexing */
        private DA3.FS.Directory indexDirectory;

        /* for managing slice merges */
        private SliceMerger merger = null;

        private IndexFileDeleter deleter;

        private DocumentIndex parent;
        bool haveCreatedDataBasedSources = false;

        Events.CentralizedInternalEventNotifier _CentralizedInternalEventNotifier = new Events.CentralizedInternalEventNotifier(); 
        /* count of buffered doc Deletes */
        private int deletedDocumentsBufferCount = 0;

        private long countOcc = 0; // indexed occurrences count

        private IndexableSourceFactory _IndexableSourceFactory = new IndexableSourceFactory();

        #endregion

        public Indexer(Configuration configuration, DocumentIndex parent,
                        SliceCollection hardSlices, SliceCollection bufferedSlices, XmlDataAccess da)
        {
            _CentralizedInternalEventNotifier.Register(configuration.CentralEventDispatcher);

            dataAccess = da;

            this.parent = parent;
            this._configuration = configuration;

            indexDirectory = FSDirectory.GetDirectory(configuration.IndexDirectory, Configuration.indexingIOBufferSize);

            this.hardSlices = hardSlices;
            this.bufferedSlices = bufferedSlices;

            // start with previously indexed slices
            deleter = new IndexFileDeleter(hardSlices, indexDirectory);
            deleter.FindDeletableFiles();
            deleter.DeleteFiles();
        }

        /// <summary>Returns a SliceCollection containing all the hardslices, and all the bufferedslices. </summary>
        private SliceCollection GetAllSlices()
        {
            SliceCollection localCopySlices = new SliceCollection(null, this.Configuration);
            localCopySlices.AddRange(hardSlices);
            localCopySlices.AddRange(bufferedSlices);
            return localCopySlices;
        }

        /// <summary>
        /// Returns the number of documents which are currently indexed in this associate.
        /// Deleted documents are included. 
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfIndexedDocuments()
        {
            FlushMemorySlices();

            SliceCollection localCopySlices = GetAllSlices();
            if (localCopySlices.Count == 0) return 0;

            using (IndexReader localCopyReader = new MultipleSliceReader(localCopySlices, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
            {
                return localCopyReader.NumDocs();
            }
        }

        /// <summary>
        /// Stop IndexWriter, and give up all resources.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                FlushMemorySlices();
                sliceMemDir.Close();
                indexDirectory.Close();
                indexDirectory.CloseOpenStreams();
            }
            finally { }
        }
        /// <summary>
        /// Returns total progress of an Optimization, 0% to 100%
        /// </summary>
        public virtual int OptimizeProgress
        {
            get
            {
                if (merger != null) return merger.mergeProgress;
                else return 0;
            }
        }

        public virtual int OccurrenceCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>Flushes the buffered slices to the index and
        /// clears the buffered deletes.
        /// </summary>
        internal void FlushMemorySlices()
        {
            FlushBufferedSlices();
            bufferedDeleteDocs.Clear();
        }

        internal void RemoveDocument(string documentUri)
        {
            lock (this)
            {
                BufferDeleteDoc(documentUri);
                if (bufferedSlices.Count >= Configuration.indexedDocBufferSize ||
                    this.deletedDocumentsBufferCount >= Configuration.deletedDocBufferSize)
                {

                    FlushBufferedSlices();
                }
            }
        }
        Hashtable bufferedDeleteDocs = new Hashtable();
        private void BufferDeleteDoc(string uri)
        {
            uri = UriTools.GetCaseAdjustedAbsoluteURIString(uri, Configuration.URLCaseSensitive);
            Num num = (Num)bufferedDeleteDocs[uri];
            if (num == null)
            {
                bufferedDeleteDocs[uri] = new Num(this,bufferedSlices.Count);
            }
            else
            {
                num.SetNum(bufferedSlices.Count);
            }
            numBufferedDeleteTerms++;
        }

        protected internal delegate bool IsDocumentToBeIndexedDecider(Document document);
        protected internal virtual bool IsDocumentToBeIndexed(Document document)
        {
            TimeSpan tSince2PreviousIndexing = System.DateTime.Now - document.LastDateIndexed;
            if (LicenseLevel.Instance().Level == LicenseType.Community
                && document.Uri.AbsoluteUri.ToLower().Contains(".pdf"))
            {
                Log.WriteLogEntry(MODULE_NAME, "Sorry, the Community/Free Edition cannot index PDF documents, please use the Lite/Pro Edition.", this.Configuration);
                return false;
            }
            else if (document.DontIndex)
                return false;
            else if (document.IsLargerThanMaxIndexThreshold(Configuration.MaxDocumentSizeToIndex))
                return false;
                      
            else if (tSince2PreviousIndexing.Days >= Configuration.IndexingInterval)
            {
                return (document.IsDocumentChanged());
            }
            return false;
        }

        internal bool IndexDocument(Document document, bool markIndexValid, IsDocumentToBeIndexedDecider isDocumentToBeIndexedDeciderDelegate
            , bool removeDocumentBeforeAdding, string additionTextToIndex)
        {
            bool indexedResult = IndexDocument(document, isDocumentToBeIndexedDeciderDelegate, removeDocumentBeforeAdding, additionTextToIndex);
            if (markIndexValid)
                dataAccess.MarkIndexValid(markIndexValid);
            return indexedResult;
        }
        /// <summary> 
        ///	Indexes a document and adds it to this slice
        /// </summary>
        /// <param name="additionTextToIndex">Extra text to index which will be appended to the document after it is read (so if cached, it won't change the cached version)</param>
        protected virtual bool IndexDocument(Document document, IsDocumentToBeIndexedDecider toIndexDelegate,
            bool removeDocumentBeforeAdding, string additionTextToIndex)
        {
            if (LicenseLevel.Instance().Level == LicenseType.Community
                && this.GetNumberOfIndexedDocuments() >= maximumCommunityIndexedDocuments)
            {
                throw new CommunityIndexLimitExceededException("Sorry, this is the Community/Free License Edition, and you have reached the maximum document limit ("+maximumCommunityIndexedDocuments.ToString()+
                    ") please purchase a license to SearchUnit at https://www.vendor.example to go beyond this limitation.");
            }

            bool indexed = false;
            try
            {
                try
                {
                    //the following call is here because at the beginning of the secion on decoding the text, the datasets
                    //may be accessed, and we would catch them here in non-concurency conditions, rather than having to catch
                    //dataset errors inside.
                    CreateDataSetBasedSources();

                    if (!document.IsOnlineDocumentDataLoaded)
                        document.LoadResponseStream();

                    IsDocumentToBeIndexedEventData eventData = new IsDocumentToBeIndexedEventData(true, document);
                    if (toIndexDelegate != null)
                        eventData.WillIndex = toIndexDelegate(document);

                    _CentralizedInternalEventNotifier.OnAction(parent, new ActionEventArgs( new ActionData(eventData, ActionName.IsDocumentToBeIndexed), this.Configuration));

                    Log.WriteLogEntry(
                        MODULE_NAME,
                        (eventData.WillIndex ? "Indexing: " : "NOT Indexing: ") + document.Uri.AbsoluteUri,this.Configuration);

                    if (!eventData.WillIndex)
                    {
                        document.docText = new DocumentText(document.Uri, "", "",null,null,null,null,null,null);
                    }
                    else
                    {
                        document.ReadText();

                        if (additionTextToIndex != null && additionTextToIndex.Length > 0)
                        {
                            if (!char.IsWhiteSpace(additionTextToIndex[0]))
                                additionTextToIndex = " " + additionTextToIndex; //first char MUST be whitespace

                            document.docText.AppendText(additionTextToIndex, this.Configuration);
                        }
                        dataAccess.AutoAssignLocationCategory(document.DocumentRecord, true);
                        dataAccess.AutoAssignContentCategory(document.DocumentRecord, true);
                        dataAccess.AutoAssignSecurityGroup(document.DocumentRecord, true);
                        if (removeDocumentBeforeAdding)
                        {
                            RemoveDocument(document.Uri.AbsoluteUri);
                            if (WasRedirected(document))
                            {
                                //remove again when redirected, in case there'd exist an older version of the redirected (final) document
                                RemoveDocument(document.LastResponseUri.AbsoluteUri);
                            }
                        }
                        if (WasRedirected(document))
                        {
                            Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry(MODULE_NAME, "For requested URL=" + document.Uri.AbsoluteUri + " the server returns document at " + document.LastResponseUri.AbsoluteUri + ", so using that URL", this.Configuration);
                            document.Uri = document.LastResponseUri;
                        }
                        if (document.docText != null)
                        {
                            if (document.docText.MetaLocationName != null)
                                AssignDocumentLocation(document.DocumentRecord, document.docText.MetaLocationName);
                            else if(document.LocationCategory != null)
                                AssignDocumentLocation(document.DocumentRecord, document.LocationCategory.Name);

                            if (document.docText.MetaSecurityGroupNames != null)
                                AssignDocumentSecurity(document.DocumentRecord, document.docText.MetaSecurityGroupNames);
                            else if (document.SecurityGroups != null && document.SecurityGroups.Count > 0)
                                AssignDocumentSecurity(document.DocumentRecord, document.SecurityGroups);

                            if (document.docText.MetaContentNames != null)
                                AssignDocumentContents(document.DocumentRecord, document.docText.MetaContentNames);
                            else if (document.ContentCategories != null && document.ContentCategories.Count>0)
                            {
                                AssignDocumentContents(document.DocumentRecord, document.ContentCategories);
                            }

                            if (document.docText.MetaCustomData != null)
                                document.CustomData = document.docText.MetaCustomData;

                            document.FinalizeIndexing();
                        }

                        Slice localSlice = CreateSlice(document);

                        indexed = true;

                        lock (this)
                        {
                            bufferedSlices.Add(localSlice);
                            if (bufferedSlices.Count >= Configuration.indexedDocBufferSize ||
                            this.deletedDocumentsBufferCount >= Configuration.deletedDocBufferSize)
                            {
                                FlushBufferedSlices();
                            }
                        }
                        // Update countOcc to keep the index occurrence count
                        this.countOcc += document.NumberOfOccurrencesIndexed;

                        if (document.docText != null && document.docText.Words != null)
                            document.docText.Words.Clear();
                        _CentralizedInternalEventNotifier.OnAction(this, new ActionEventArgs(new ActionData(document, ActionName.DocumentIndexed), this.Configuration));
                    }
                }
                catch (ReaderException e)
                {
                    FireReaderExceptionOccurredEvent(e, document.Uri);
                    Log.WriteLogEntry(MODULE_NAME, "IndexDocument; Processing words in the document " + document.Uri.ToString() + " failure. Exception: ZallavioReaderException " + e.Message + e.StackTrace, this.Configuration);
                    CountedException.incrementCountReader(e, this.Configuration);
                }
                catch (Exception e)
                {
                    Log.WriteLogEntry(MODULE_NAME, "IndexDocument; Processing words in the document " + document.Uri.ToString() + " failure: Exception:" + e.Message + e.StackTrace, this.Configuration);
                    throw;
                }
            }
            finally
            {
                document.CloseResponseStream();
            }
            document.Dispose();
            return indexed;
        }

        
        private bool WasRedirected(Document document)
        {
            if (StartUri != null && document.Uri.AbsoluteUri == StartUri)
                return false;
            return document.LastResponseUri != null && !document.Uri.Equals(document.LastResponseUri);
        }

        public event ReaderExceptionOccurredEventHandler ReaderExceptionOccurred;

        private void FireReaderExceptionOccurredEvent(ReaderException ex, Uri uri)
        {
            if (ReaderExceptionOccurred != null)
            {
                if (ex.InnerException is WebException)
                {
                    ReaderExceptionOccurredEventArgs e = new ReaderExceptionOccurredEventArgs((WebException)ex.InnerException, uri);
                    ReaderExceptionOccurred(this, e);
                }
            }
        }

        /// <summary>
        /// Assign the document location for assiging document to location domain
        /// </summary>
        /// <param name="document">Indexing document</param>
        private void AssignDocumentLocation(DocumentRecord document, String metaLocationName)
        {
            if (metaLocationName == null || metaLocationName.Length == 0)
                metaLocationName = LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name;

            LocationCategoryRecord localLocationCategory = this.dataAccess.GetLocationCategoryRecord(metaLocationName);
            if (localLocationCategory == null && metaLocationName != null && metaLocationName.Length > 0)
            {
                localLocationCategory = LocationCategoryRecord.CreateLocationCategoryRecord(metaLocationName, "");
                dataAccess.AddLocation(localLocationCategory);
            }
            document.LocationCategory = localLocationCategory;
        }

        private void AssignDocumentSecurity(DocumentRecord document, string[] metaSecurityGroupNames)
        {
            SecurityGroupRecord defaultSecurityGroup = SecurityGroupRecord.CreateDefaultSecurityGroupRecord();
            if (metaSecurityGroupNames != null && metaSecurityGroupNames.Length > 0)
            {
                for(int i=0;i<document.SecurityGroups.Count;i++)
                    if (document.SecurityGroups[i] == null || document.SecurityGroups[i].createdToNonDefault)
                        document.SecurityGroups.RemoveAt(i--);

                foreach (string sgName in metaSecurityGroupNames)
                {
                    SecurityGroupRecord securityGroup = this.dataAccess.GetSecurityGroupRecord(sgName);
                    if (securityGroup == null && sgName != null && sgName.Length > 0)
                    {
                        securityGroup = SecurityGroupRecord.CreateSecurityGroupRecord(sgName, "");
                        dataAccess.AddSecurityGroup(securityGroup);
                    }
                    if (!defaultSecurityGroup.Equals(securityGroup))
                        document.SecurityGroups.Add(securityGroup,true);
                }
            }
        }

        private void AssignDocumentSecurity(DocumentRecord document, SecurityGroupRecordList securityGroups)
        {
            if (securityGroups == null)
                return;

            int count = securityGroups.Count;
            for (int i = 0; i < securityGroups.Count; i++)
                if (securityGroups[i] == null)
                    count--;

            string[] securityGroupNames = new string[count];
            count = 0;
            for (int i = 0; i < securityGroups.Count; i++)
                if (securityGroups[i] != null)
                    securityGroupNames[count++] = securityGroups[i].Name;

            AssignDocumentSecurity(document, securityGroupNames);
        }

        private void AssignDocumentContents(DocumentRecord document, ArrayList contentCategories)
        {
            if (contentCategories == null)
                return;

            int count = contentCategories.Count;
            for (int i = 0; i < contentCategories.Count; i++)
                if (contentCategories[i] == null)
                    count--;

            string[] contentNames = new string[count];
            count = 0;
            for (int i = 0; i < contentCategories.Count; i++)
                if (contentCategories[i] != null)
                    contentNames[count++] = (contentCategories[i] as ContentCategoryRecord).Name;

            AssignDocumentContents(document, contentNames);
        }
        /// <summary>
        /// Assign the document content for assiging document to content domain
        /// </summary>
        /// <param name="document">Indexing document</param>
        private void AssignDocumentContents(DocumentRecord document, string[] metaContentNames)
        {
            ContentCategoryRecord defaultContent = ContentCategoryRecord.CreateDefaultContentCategoryRecord();
            if (metaContentNames != null && metaContentNames.Length > 0)
            {
                for(int i=0;i<document.ContentCategories.Count;i++)
                    if (document.ContentCategories[i] == null || (document.ContentCategories[i] as ContentCategoryRecord).createdToNonDefault)
                        document.ContentCategories.RemoveAt(i--);

                foreach (string contentName in metaContentNames)
                {
                    ContentCategoryRecord content = dataAccess.GetContentCategoryRecord(contentName);
                    if (content == null && contentName != null && contentName.Length > 0)
                    {
                        content = ContentCategoryRecord.CreateContentCategoryRecord(contentName);
                        dataAccess.AddContent(content);
                    }
                    if (!defaultContent.Equals(content))
                        document.ContentCategories.Add(content);
                }
            }
        }

        internal void FlushBufferedSlices()
        {
            lock (this)
            {
                if (bufferedSlices.Count > 0 || bufferedDeleteDocs.Count > 0)
                {
                    MergeSlices(bufferedSlices, 0, bufferedSlices.Count, bufferedSlices.Count > 0);
                    MaybeMergeSlices(Configuration.indexedDocBufferSize);
                }
            }
        }
       

        /** Merges the delta slices if necessary.
         * This is called periodically, so to absorb the delta slices into the
         * larger ones.
         */
        private void MaybeMergeSlices(int maxUnmergedSlices)
        {
                for (long lowerBound = -1, upperBound = maxUnmergedSlices;
                    upperBound < Configuration.maxMergeDocs;
                    lowerBound = upperBound, upperBound *= Configuration.mergeFactor)
                {
                    /*
                   Find smallest boundary index such that(lowerDoc is a power of mergefactor):
                   lowerDoc > lowerBound       &&
                   upperDoc >= upperBound;
                   */
                    int minSliceIdx = hardSlices.Count;
                    int maxSliceIdx = -1;
                    int k = minSliceIdx;
                    bool breakflag = false;

                    Slice localSlice;
                    while (!breakflag && ((k = k - 1) >= 0)) // goes backward
                    {
                        localSlice = hardSlices[k] as Slice;
                        if (maxSliceIdx == -1 &&
                           localSlice.DocCount > lowerBound &&
                           localSlice.DocCount <= upperBound)
                        {
                            maxSliceIdx = k;
                        }
                        else if (localSlice.DocCount > upperBound)
                        {
                            breakflag = true;
                        }
                    }
                    minSliceIdx = k + 1;
                    maxSliceIdx += 1;
                    int numSlices = maxSliceIdx - minSliceIdx;

                    if (numSlices < Configuration.mergeFactor)
                    {
                        return;
                    }

                    // Merging mergeFactor adjacent hardslices
                    bool mergeDone = false;
                    while (numSlices >= Configuration.mergeFactor)
                    {
                            int thisResultLength = MergeSlices(hardSlices, minSliceIdx, minSliceIdx + Configuration.mergeFactor, true);
                            numSlices -= Configuration.mergeFactor;
                            if (thisResultLength > upperBound)
                            {
                                minSliceIdx++;
                                mergeDone = true;
                            }
                            else
                                numSlices++;
                    }
                    if (!mergeDone)
                    {
                        return;
                    }
                }
        }

        /// <summary>
        /// Merges the buffered slice and flushes to the hard slice
        /// </summary>
        private int MergeSlices(SliceCollection slices, int startSlice, int endSlice, bool doMerge)
        {
            ArrayList hardSlicesToDelete = ArrayList.Synchronized(new ArrayList(10));
            Slice mergedSlice = null;
            int mergedDocCount = 0;
            bool success = false;

            try
            {
                if (doMerge)
                {
                    Log.WriteLogEntry(MODULE_NAME, "Joining slices.", this.Configuration);

                    merger = new SliceMerger(indexDirectory, this.Configuration, hardSlices.IncrementSliceCounter());
                    for (int i = startSlice; i < endSlice; i++)
                    {
                        Slice localSlice = (slices[i]) as Slice;
                        Log.WriteLogEntry(MODULE_NAME, "Slice: " + localSlice.Id.ToString(), this.Configuration);

                        IndexReader reader = new SliceReader(localSlice, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
                        merger.Add(reader);
                        hardSlicesToDelete.Add(reader);
                    }
                }

                if (doMerge)
                {
                    mergedDocCount = merger.Merge();
                    mergedSlice = new Slice(indexDirectory, this.Configuration, hardSlices.LastSliceNumber, mergedDocCount, false);
                }
                if (doMerge)
                {
                    if (slices == bufferedSlices)
                    {
                        hardSlices.Add(mergedSlice);
                    }
                    else
                    {
                        for (int i = endSlice - 1; i >= startSlice; i--)
                            hardSlices.RemoveAt(i);
                        hardSlices.Add(mergedSlice);
                    }
                }

                MaybeApplyDeletes(doMerge);

                hardSlices.Write();
                success = true;
            }
            finally
            {
                if (doMerge && merger != null)
                {
                    merger.Close();
                }
                if (success)
                {
                    if (slices == bufferedSlices)
                    {
                        bufferedSlices.Clear();
                    }
                }
            }
            deleter.DeleteSlices(hardSlicesToDelete);

            return mergedDocCount;
        }

        /**
        * Optimize the associate to a single segment.
        */
        public virtual void Optimize()
        {
            lock (this)
            {
                FlushBufferedSlices();
                while (hardSlices.Count > 1 || (hardSlices.Count == 1 && (hardSlices[0] as Slice).HasDeletions()))
                {
                    int minSegment = hardSlices.Count - this.Configuration.mergeFactor;
                    MergeSlices(hardSlices, minSegment < 0 ? 0 : minSegment, hardSlices.Count, true);
                }
            }
        }

        /// <summary>
        /// Apply buffered delete terms to the hard slices
        /// </summary>
        /// <param name="merging"></param>
        void MaybeApplyDeletes(bool merging)
        {
            if (bufferedDeleteDocs.Count > 0)
            {      
                int infosEnd;

                // Apply delete terms to the last slice first
                if (merging)
                {
                    IndexReader reader = null;
                    try
                    {
                        reader = SliceReader.Get(hardSlices[hardSlices.Count - 1] as Slice, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
                        reader.SetDeleter(deleter);
                        ApplyDeletesSelectively(bufferedDeleteDocs, reader);
                    }
                    finally 
                    {
                        if (reader != null)
                            reader.Close();
                    }
                }

                infosEnd = hardSlices.Count;
                if (merging)
                {
                    infosEnd--;
                }

                for (int i = 0; i < infosEnd; i++)
                {
                    IndexReader reader = null;
                    try
                    {
                        reader = SliceReader.Get(hardSlices[i] as Slice, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
                        reader.SetDeleter(deleter);
                        ApplyDeletes(bufferedDeleteDocs, reader);
                    }finally 
                    {
                        if(reader!=null)
                            reader.Close();
                    }
                }

                bufferedDeleteDocs.Clear();
                numBufferedDeleteTerms = 0;
            }
        }

        /** Go through each hard slice(except the last) and delete documents in bufferedDeleteDocs */
        void ApplyDeletes(Hashtable deleteTerms, IndexReader reader)
        {
            IDictionaryEnumerator enumerator = new Hashtable(deleteTerms).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                reader.DeleteDocument((string)entry.Key);
            }

        }

        /** Go through each hard slice(last) and Selectively deletes docs in bufferedDeleteDocs*/
        void ApplyDeletesSelectively(Hashtable bufferedDeleteTerms, IndexReader reader)
        {
            IDictionaryEnumerator iter = new Hashtable(bufferedDeleteTerms).GetEnumerator();
            ArrayList docEnumerators = new ArrayList(10);
            while (iter.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)iter.Current;

                string uri = (string)entry.Key;

                int limit = (entry.Value as Num).GetNum();
                DocumentRecord document;

                DocumentEnumerator docEnum = reader.GetDocumentEnumerator();
                try
                {
                    while (docEnum.MoveNext())
                    {
                        document = docEnum.Current as DocumentRecord;
                        if (document.Uri.AbsoluteUri == uri)
                        {
                            if (document.DocumentId >= limit)
                            {
                                break;
                            }
                            reader.DeleteDocument(document.DocumentId);
                        }
                    }
                }
                finally
                {
                    docEnumerators.Add(docEnum);
                }
            }
            foreach (IDisposable docEnum in docEnumerators)
                docEnum.Dispose();
         
        }

        /// <summary>Processes a document into a single-document slice</summary>
        Slice CreateSlice(Document doc)
        {
            Slice localSlice = new Slice(sliceMemDir, this.Configuration, hardSlices.IncrementSliceCounter(), false);
            DocumentProcessor localProcessor = new DocumentProcessor(localSlice, this.Configuration);
            localProcessor.IndexDocument(doc);
            return localSlice;
        }

        protected virtual void CreateDataSetBasedSources()
        {
            if (haveCreatedDataBasedSources == false)
            {
                //create DataSetBasedSources
                ArrayList indexableSourceInfoCollection = dataAccess.GetIndexableSourceRecords();

                foreach (IndexableSourceRecords.IndexableSourceRecord record in indexableSourceInfoCollection)
                {
                    IIndexableSource indexableSource = this._IndexableSourceFactory.CreateIndexableSource(this.Configuration, record);
                    if (indexableSource is DataSetBasedSource)
                    {
                        DataSetBasedSource src = (DataSetBasedSource)indexableSource;
                        this.RegisterDataSetBasedSource(record.ID, src);
                    }
                }
                haveCreatedDataBasedSources = true;
            }
        }

        public virtual void RegisterDataSetBasedSource(int id, DataSetBasedSource dataSetBasedSource)
        {
            this.Configuration.dataSetBasedSource[id] = dataSetBasedSource;
        }

        internal bool HasDeleted(string uri)
        {
            return bufferedDeleteDocs.ContainsKey(UriTools.GetCaseAdjustedAbsoluteURIString(uri, this.Configuration.URLCaseSensitive));
        }

        public string StartUri
        {
            get
            {
                return _StartUri;
            }
            set
            {
                _StartUri = value;
            }
        }

        string _StartUri = null;

        internal void UpdateDocumentSecurity(DocumentRecord docRecord)
        {
            int sliceId;
            long indexPointer;
            DocumentRecord docRecord_temp;

            if (!docRecord.loadedFromIndex)
                docRecord_temp = parent.GetDocument_Slow(docRecord.Uri.AbsoluteUri, out indexPointer, out sliceId);
            else
                docRecord_temp = parent.GetDocument_Fast(docRecord.DocumentId, out indexPointer, out sliceId);

            AssignDocumentSecurity(docRecord, docRecord.SecurityGroups);

            if (docRecord_temp == null)
                throw new InvalidOperationException("UpdateDocument passed a DocumentRecord with an incorrect DocumentId.  The DocumentId passed (" + docRecord.DocumentId + ") points to a document which doesn't exist in the index.");

            if (!UriTools.CaseAdjustedURIsAreEqual(docRecord_temp.Uri,docRecord.Uri,this.Configuration.URLCaseSensitive))
                throw new InvalidOperationException("UpdateDocument passed a DocumentRecord with an incorrect DocumentId.  The DocumentId passed (" + docRecord.DocumentId + ") points to " + docRecord_temp.Uri.AbsoluteUri + " instead of " + docRecord.Uri.AbsoluteUri + " (which was passed in the DocumentRecord.Uri)");

            using (BinaryWriter fd = new BinaryWriter(new FileStream(System.IO.Path.Combine(this.Configuration.IndexDirectory, sliceId.ToString() + ".dind"), FileMode.Open /*must exist, already checked*/, FileAccess.Write)))
            {
                fd.BaseStream.Seek(indexPointer + sizeof(int)+sizeof(short)+sizeof(short) * Configuration.MaximumNumberOfContentCategoriesPerDocument, SeekOrigin.Begin); //seek passed...
                if (this.Configuration.indexVersion >= 2012)
                {
                    for (int i = 0; i < Configuration.MaximumNumberOfSecurityGroupsPerDocument; i++)
                    {
                        if (i < docRecord.SecurityGroups.Count && docRecord.SecurityGroups[i] != null)
                            fd.Write((byte)docRecord.SecurityGroups[i].ID); //write after id
                        else
                            fd.Write((byte)0);
                    }
                }
            }
        }

        internal void UpdateDocument(DocumentRecord docRecord)
        {
            int sliceId;
            long indexPointer;
            DocumentRecord docRecord_temp;

            if(!docRecord.loadedFromIndex)
                docRecord_temp = parent.GetDocument_Slow(docRecord.Uri.AbsoluteUri, out indexPointer, out sliceId);
            else
                docRecord_temp = parent.GetDocument_Fast(docRecord.DocumentId, out indexPointer, out sliceId);

            AssignDocumentContents(docRecord, docRecord.ContentCategories);
            AssignDocumentLocation(docRecord, docRecord.LocationCategory.Name);

            if(docRecord_temp == null)
                throw new InvalidOperationException("UpdateDocument passed a DocumentRecord with an incorrect DocumentId.  The DocumentId passed (" + docRecord.DocumentId + ") points to a document which doesn't exist in the index.");
           
            if (!UriTools.CaseAdjustedURIsAreEqual(docRecord_temp.Uri, docRecord.Uri, this.Configuration.URLCaseSensitive))
                throw new InvalidOperationException("UpdateDocument passed a DocumentRecord with an incorrect DocumentId.  The DocumentId passed (" + docRecord.DocumentId + ") points to " + docRecord_temp.Uri.AbsoluteUri + " instead of " + docRecord.Uri.AbsoluteUri + " (which was passed in the DocumentRecord.Uri)");

            using(BinaryWriter fd = new BinaryWriter(new FileStream(System.IO.Path.Combine(this.Configuration.IndexDirectory, sliceId.ToString() + ".dind"), FileMode.Open /*must exist, already checked*/, FileAccess.Write)))
            {
                fd.BaseStream.Seek(indexPointer + sizeof(int), SeekOrigin.Begin); //seek passed body length
                fd.Write((short)docRecord.LocationCategory.ID); //write Location Category
                for (int i = 0; i < Configuration.MaximumNumberOfContentCategoriesPerDocument; i++)
                {
                    if (i < docRecord.ContentCategories.Count && docRecord.ContentCategories[i] != null)
                        fd.Write((short)(docRecord.ContentCategories[i] as ContentCategoryRecord).ID); //write Category
                    else
                        fd.Write((short)-1); //write place-holder for null
                }
            }
        }

        internal static string[] FileExtensions = new string[] { "dels", "sliceInfo", "dind", "dindi", "dindx", "dty", "lps", "ocl", "oci", "lex", "lin" };

        // These files are not per-slice files
        internal static string[] ConfigFiles = 
            new string[] { "configuration.xml", "content.xml", "indexableSourceRecord.xml", "location.xml", "securityGroup.xml", "state.xml", "validIndex", "stoplist.txt", ".lemmas", ".dict" };
    }
}
