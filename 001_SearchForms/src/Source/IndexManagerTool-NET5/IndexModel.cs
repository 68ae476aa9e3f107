/*
 * Wraps one open DocumentIndex for an index directory and gives a management UI its operations:
 * paging documents, importing and deleting sources, editing location, content and security-group
 * assignments, optimizing, publishing, and generating plugin projects. Long jobs run on the thread
 * pool while a separate "tweener" thread polls the index's progress counters and reports them
 * through UpdateProgressDelegate until a shared flag tells it to stop. Most edits raise
 * DocumentListInvalidated and then call RefreshIndexInstance, which closes idx and builds a new
 * one with the same event wiring. GetDocs opens a new SearcherIO for each call and closes it in
 * finally, and CancelGetDocs reaches that searcher through the shared searcherIO field.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Search;
using System.Data;
using Zallavio.SearchEngine.DataAccess;
using IndexableSourceRecords = Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Holds one DocumentIndex at a time in idx. DeleteSource, SaveConfiguration and
    /// RefreshIndexInstance close it and build a replacement at once, while Close leaves it closed.
    /// Background callbacks read the field each time they use it, so they can pick up the
    /// replacement partway through their work.
    /// </summary>
    public class IndexModel
    {
        /// <summary>
        /// Filled once in the constructor and never reassigned. Every DocumentIndex built by
        /// CreateNewDocumentIndex and the constructor's SearchAgent receive this same object.
        /// </summary>
        private Configuration conf;
        /// <summary>
        /// Set to true by OnDocumentListInvalidated. Cleared at the start of each GetDocs call and
        /// at the end of a CreateTable run that was not cancelled.
        /// </summary>
        private bool documentListInvalid = false;
        private DocumentIndex idx;
        private SearchAgent sa;
        /// <summary>
        /// Holds the searcher most recently opened by GetDocs, so that CancelGetDocs on another
        /// thread can signal it mid-search. It keeps its value after CloseSearcher runs.
        /// </summary>
        private SearcherIO searcherIO = null;
        /// <summary>
        /// Shared by Import's worker, its tweener thread and CancelImport. The tweener loops until
        /// any of them sets it to true.
        /// </summary>
        private bool importEnded;
        /// <summary>
        /// Holds the message callback of the latest Import call, which CancelImport uses to report
        /// "Stopping". It stays unset until Import has run once.
        /// </summary>
        private MessageDelegate importMessage;
        /// <summary>
        /// Raised by CancelGetDocs and reset at the start of every GetDocs call. It is checked
        /// after the search returns and again after each row that CreateTable adds.
        /// </summary>
        internal bool getDocsWasCancelled = false;
        private string indexDir;

        /// <summary>
        /// Lets the UI poll whether the document list it shows predates the last change made
        /// through this model.
        /// </summary>
        public bool DocumentListInvalid
        {
            get { return documentListInvalid; }
        }

        public Configuration Configuration
        {
            get
            {
                return conf;
            }
        }

        /// <summary>
        /// Reads the configuration before anything else, because both the proxy check and the
        /// DocumentIndex depend on conf.
        /// </summary>
        public IndexModel(string indexDir)
        {
            this.indexDir = indexDir;
            conf = new Configuration();
            // The manager fills the existing conf object in place from the settings stored under
            // indexDir.
            ConfigurationManager confMan = new ConfigurationManager(indexDir);
            confMan.RetrieveConfiguration(conf);
            // When no proxy is stored, a throwaway HttpWebRequest is created only to read the
            // default Proxy that WebRequest.Create attaches to it. That proxy is then kept in
            // conf.WebProxy.
            if (!conf.WebProxySet)
            {
                HttpWebRequest myWebRequest = (HttpWebRequest)WebRequest.Create("http://www.microsoft.com#dummy_to_id_webproxy_object_for_webrequest");                
                conf.WebProxy = myWebRequest.Proxy;
                // Starts the request on the thread pool with no callback, so the constructor does
                // not wait on the network. The response is never read.
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
                {                    
                    myWebRequest.BeginGetResponse(null, null);
                }));
            }
            // The index is built after the proxy is settled, so it gets the final conf.
            CreateNewDocumentIndex();
            sa = new SearchAgent("YOUR-LICENSE-KEY", conf);
        }

        /// <summary>
        /// Static, so a caller can check the on-disk format before constructing a model, which
        /// would open the index.
        /// </summary>
        public static bool CheckIndexVersion(string indexDir)
        {
            return IndexConvertor.IsIndexFormatCurrent(indexDir);
        }

        /// <summary>
        /// Returns two Hashtables. Element 0 maps each location name to an ArrayList of absolute
        /// URIs, and element 1 maps each content category name the same way. A document with two
        /// content categories appears in both lists. Categories that DataAccess knows but no
        /// document uses still get a key with an empty list.
        /// </summary>
        public Hashtable[] GetDocumentsLocationsContents()
        {
            Hashtable[] bigOutput = new Hashtable[2]; // will be the same as the locationshashtable
            Hashtable locations = new Hashtable(); //uri's to locations
            Hashtable contents = new Hashtable(); //uri's to lists of contents
            DocumentIndex doci = idx;
            ArrayList docList = doci.GetIndexedDocuments();
            foreach (Document doc in docList)
            {
                //fill the content hashtable list
                string loc = doc.LocationCategory.Name;
                // A Hashtable indexer returns null for a missing key, so the first document seen
                // in a location creates that location's list.
                if (locations[loc] == null)
                {
                    ArrayList uriList = new ArrayList();
                    uriList.Add(doc.Uri.AbsoluteUri);
                    locations.Add(doc.LocationCategory.Name, uriList);
                }
                else
                    ((ArrayList)locations[loc]).Add(doc.Uri.AbsoluteUri);
                // Each content category of the document adds its URI to that category's list. For
                // example, categories [News, Sports] put the URI under both "News" and "Sports".
                for (int q = 0; q < doc.ContentCategories.Count; q++)
                {
                    string cont = ((ContentCategoryRecord)doc.ContentCategories[q]).Name;
                    if (contents[cont] == null)
                    {
                        ArrayList uriList = new ArrayList();
                        uriList.Add(doc.Uri.AbsoluteUri);
                        contents.Add(cont, uriList);
                    }
                    else
                        ((ArrayList)contents[cont]).Add(doc.Uri.AbsoluteUri);
                }
            }

            //if some locations are not yet used by the documents, there is no key for them yet.
            //add any keys for locations with no documents yet        
            ArrayList locList = doci.DataAccess.GetLocationCategories();
            // The earlier loop only saw categories that are in use, so this pass adds an empty
            // list for every remaining location.
            foreach (LocationCategoryRecord rec in locList)
            {
                if (locations[rec.Name] == null)
                {
                    locations.Add(rec.Name, new ArrayList());
                }
            }

            //add any keys for contents with no documents yet
            ArrayList contList = doci.DataAccess.GetContentCategories();
            foreach (ContentCategoryRecord rec in contList)
            {
                if (contents[rec.Name] == null)
                {
                    contents.Add(rec.Name, new ArrayList());
                }
            }

            bigOutput[0] = locations;
            bigOutput[1] = contents;
                        
            return bigOutput;
        }


        /// <summary>
        /// Every replacement of idx goes through here, so the forwarding handlers are attached
        /// again each time. Subscribers to this model's events keep receiving them across
        /// refreshes.
        /// </summary>
        private void CreateNewDocumentIndex()
        {
            idx = new DocumentIndex(conf);
            idx.ReaderExceptionOccurred +=
                new ReaderExceptionOccurredEventHandler(idx_ReaderExceptionOccurred);
            idx.ImportSampleDataTableColumnsFinalized +=
                new EventHandler(idx_ImportSampleDataTableColumnsFinalized);
        }

        public event EventHandler ImportSampleDataTableColumnsFinalized;

        /// <summary>
        /// Re-raises the index's event with this model as sender.
        /// </summary>
        void idx_ImportSampleDataTableColumnsFinalized(object sender, EventArgs e)
        {
            if (ImportSampleDataTableColumnsFinalized != null)
            {
                ImportSampleDataTableColumnsFinalized(this, e);
            }
        }

        /// <summary>
        /// Puts an UnassignedDocuments pseudo-source at index 0, ahead of the stored source
        /// records.
        /// </summary>
        public ArrayList GetIndexedSources()
        {
            ArrayList sources = idx.GetIndexableSourceRecords();            
            sources.Insert(0, new IndexableSourceRecords.UnassignedDocuments());                                                        
            return sources;
        }        

        /// <summary>
        /// Closes idx without replacing it, so later calls on this model still use the closed
        /// instance.
        /// </summary>
        public void Close()
        {
            if (idx != null)
                idx.Close();
        }

        /// <summary>
        /// The tweener reports 90 percent of the index's PercentItemsDeleted every 100 ms, so
        /// PercentItemsDeleted 50 shows as 45. The worker reports 100 only after removal and close
        /// succeed, and the tweener sends -1 once deleteEnded is set.
        /// </summary>
        public void DeleteSource(
            IndexableSourceRecords.IndexableSourceRecord record,
            UpdateProgressDelegate updateProgress,
            MessageDelegate message)
        {
            //start the tweener thread
            bool deleteEnded = false;

            Thread tweenerThread = new Thread(new ThreadStart(
                delegate
                {
                    while (!deleteEnded)
                    {
                        if (idx != null)
                            updateProgress((int)(idx.PercentItemsDeleted * 0.9), -1, "");

                        if (!deleteEnded)
                            System.Threading.Thread.Sleep(100);

                    }
                    // After the loop the tweener sends -1 as its final report.
                    updateProgress(-1, -1, "");
                }));
            tweenerThread.Start();

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                ArrayList recs = new ArrayList();
                string feedback = "";
                string sourceLoc = "";
                try
                {
                    // A record whose Location is "All" means every stored source, each removed in
                    // turn.
                    if (record.Location == "All")
                    {
                        recs = idx.GetIndexableSourceRecords();

                        foreach (
                            IndexableSourceRecords.IndexableSourceRecord rec in
                                recs)
                        {
                            // Remembers the source being removed so that an exception message can
                            // name it.
                            sourceLoc = rec.Location;
                            idx.RemoveSource(rec);
                        }
                    }
                    else
                    {
                        idx.RemoveSource(record);
                    }
                    // After removal the index is closed and rebuilt, and listeners are told the
                    // document list is stale.
                    message("Please wait, closing index...");
                    idx.Close();
                    updateProgress(100, -1, "");
                    CreateNewDocumentIndex();
                    OnDocumentListInvalidated();
                    message("Source deleted.");

                }
                catch (Exception ex)
                {
                    // The message names the failing source. For "All" it names the source being
                    // removed when the exception occurred, or falls back to a generic message if
                    // none had started.
                    if (record.Location != "All")
                        feedback = "Exception deleting indexable source: " + record.Location + ". (Message:" + ex.Message + ").";
                    else
                    {
                        if (sourceLoc != "")
                            feedback = "Exception deleting indexable source: " + sourceLoc + ". (Message: " + ex.Message + ").";
                        else
                            feedback = "Exception deleting indexable sources. (Message: " + ex.Message + ").";
                    }
                    message(feedback);
                }
                deleteEnded = true;
            }));
        }

        public int GetNumberOfDocumentsInSource(
            IndexableSourceRecords.IndexableSourceRecord record)
        {
            return idx.GetNumberOfDocumentsFromIndexableSource(record);
        }

        /// <summary>
        /// The four GetDocuments overloads differ only in the columns they show. Source listings
        /// get both categories and security groups, security-group listings get groups only, and
        /// location or content listings get categories only.
        /// </summary>
        internal DataTable GetDocuments(
            IndexableSourceRecords.IndexableSourceRecord indexableSourceRecord,
            int from, 
            int to,
            string filter, 
            bool getCount,
            out int totalCount)
        {
            ArrayList docs = GetDocs(from, to, indexableSourceRecord, filter, getCount, out totalCount);
            return CreateTable(docs, true, true);
        }

        internal DataTable GetDocuments(
            SecurityGroupRecord securityGroupRecord,
            int from,
            int to,
            string filter,
            bool getCount,
            out int totalCount)
        {
            ArrayList docs = GetDocs(from, to, securityGroupRecord, filter, getCount, out totalCount);
            return CreateTable(docs, false, true);
        }

        internal DataTable GetDocuments(LocationCategoryRecord rec, int from, int to, string filter, bool getCount, out int totalCount)
        {
            ArrayList docs = GetDocs(from, to, rec, filter, getCount, out totalCount);
            return CreateTable(docs, true, false);
        }

        internal DataTable GetDocuments(ContentCategoryRecord rec, int from, int to, string filter, bool getCount, out int totalCount)
        {
            ArrayList docs = GetDocs(from, to, rec, filter, getCount, out totalCount);
            return CreateTable(docs, true, false);
        }

        /// <summary>
        /// Builds a display table whose columns are added in a fixed order. Each row array below
        /// must follow that same order.
        /// </summary>
        private DataTable CreateTable(ArrayList sr, bool includeCategories, bool includeSecurityGroups)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("URI");
            dt.Columns.Add("Title");
            dt.Columns.Add("Description");
            dt.Columns.Add("Custom Data");
			if (includeSecurityGroups)
			{
                dt.Columns.Add("SecurityGroups");
			}
            if (includeCategories)
            {
                dt.Columns.Add("Content Categories");
                dt.Columns.Add("Location Category");                
            }
            dt.Columns.Add("Date Indexed");

            string contents = null;
            string location = null;
            string securityGroups = null;
            bool defaultList = false;
            foreach (DocumentRecord doc in sr)
            {
                if (includeCategories)
                {
                    if (doc.LocationCategory.ID != 1) //1 is hard coded default location id in database.
                        location = ((LocationCategoryRecord)doc.LocationCategory).Name;
                    else
                        location = "";

                    contents = "";
                    for (int q = 0; q < doc.ContentCategories.Count; q++)
                    {
                        ContentCategoryRecord rec =
                            (doc.ContentCategories[q] as ContentCategoryRecord);
                        // Entries with ID 1 are left out of the text. For categories [default, A,
                        // B], q=0 sets defaultList, A gets ", " appended because 1 < 2, and B is
                        // last with defaultList true, giving "A, B".
                        if (q == 0 && rec.ID == 1)
                            defaultList = true; //if contents only cantains default content, don't list it.
                        if (rec.ID != 1) //1 is hard coded default constent id in database.
                        {
                            contents += rec.Name;
                            if (q < doc.ContentCategories.Count - 1 || !defaultList)
                                contents += ", ";
                        }
                    }
                }
                if (includeSecurityGroups)
                {
                    securityGroups = "";
                    for (int q = 0; q < doc.SecurityGroups.Count; q++)
                    {
                        SecurityGroupRecord rec =
                            (doc.SecurityGroups[q] as SecurityGroupRecord);
                        // ID and Name are read through a cast to LocationCategoryRecord.
                        // RemoveSecurityGroup and IsSecurityGroupUsed use the same cast.
                        if (q == 0 && ((LocationCategoryRecord)rec).ID == 1)
                            defaultList = true; //if contents only cantains default content, don't list it.
                        if (((LocationCategoryRecord)rec).ID != 1) //1 is hard coded default constent id in database.
                        {
                            securityGroups += ((LocationCategoryRecord)rec).Name;
                            // A separator follows every listed group except the one at the last
                            // index.
                            if (q < doc.SecurityGroups.Count - 1)
                                securityGroups += ", ";
                        }
                    }
                }



                // With both flags set, a row holds URI, Title, Description, Custom Data,
                // SecurityGroups, Content Categories, Location Category and Date Indexed, matching
                // the column order above.
                if (includeCategories && !includeSecurityGroups)
                {
                    dt.Rows.Add(new object[] {
                doc.Uri.AbsoluteUri,
                doc.Title,
                doc.Description,
                doc.CustomData,
                contents,
                location,
                doc.LastDateIndexed.ToShortDateString()
                });
                }
                else if (!includeCategories & includeSecurityGroups)
                {
                    dt.Rows.Add(new object[] {
                    doc.Uri.AbsoluteUri,
                    doc.Title,
                    doc.Description,
                    doc.CustomData,
                    securityGroups,
                doc.LastDateIndexed.ToShortDateString()
                });
                }
                else if (includeCategories && includeSecurityGroups)
                {
                    dt.Rows.Add(new object[] {
                        doc.Uri.AbsoluteUri,
                        doc.Title,
                        doc.Description,
                        doc.CustomData,
                        securityGroups,
                        contents,
                        location,
                        doc.LastDateIndexed.ToShortDateString()
                        });
                }
                // A cancel request during row building returns an empty table and leaves
                // documentListInvalid unchanged.
                if (getDocsWasCancelled)
                    return new DataTable();
            }
            documentListInvalid = false;
            return dt;
        }

        public event EventHandler DocumentListInvalidated;

        /// <summary>
        /// Sets the flag before raising the event, so handlers that read DocumentListInvalid see
        /// true. It is also called from pool threads, for example by DeleteSource and AddDocument,
        /// so handlers can run off the UI thread.
        /// </summary>
        private void OnDocumentListInvalidated()
        {
            documentListInvalid = true;
            if (DocumentListInvalidated != null)
                DocumentListInvalidated(this, EventArgs.Empty);
        }

        public event EventHandler SourceListInvalidated;

        /// <summary>
        /// Only DeleteIndexFiles raises this event.
        /// </summary>
        private void OnSourceListInvalidated()
        {
            if (SourceListInvalidated != null)
                SourceListInvalidated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks for documents 0 to 1 of the unassigned pseudo-source without a total count, and
        /// returns true when nothing comes back.
        /// </summary>
        public bool IsUnassignedDocsEmpty()
        {
            int total;
            return GetDocs(0, 1, new IndexableSourceRecords.UnassignedDocuments(), "", false, out total).Count == 0;
        }

        /// <summary>
        /// Sends the request to the SearcherIO overload that matches the runtime type of source.
        /// SecurityGroupRecord is tested before LocationCategoryRecord, so reordering the tests
        /// would change where a record matching both is sent. Any other type yields null with
        /// totalCount 0.
        /// </summary>
        public virtual ArrayList GetDocs(int from, int to, object source, string filter, bool getCount, out int totalCount)
        {
            documentListInvalid = false;
            // Clears any earlier cancel so it cannot abort this call.
            getDocsWasCancelled = false;
            try
            {
                ArrayList docs;
                XmlContentTable conTable;
                XmlLocationTable locTable;
                XmlSecurityGroupTable secTable;
                // A new searcher is opened from the current idx's XML tables on every call, and it
                // is stored in the field through the out parameter.
                InitSearcher(out searcherIO, out conTable, out locTable, out secTable);

                if (source is IndexableSourceRecords.IndexableSourceRecord)
                    docs = searcherIO.GetMatchingIndexedDocuments(from, to,
                        source as IndexableSourceRecords.IndexableSourceRecord,
                        filter, getCount, out totalCount);
				else if (source is SecurityGroupRecord)
				{
                    docs = searcherIO.GetMatchingIndexedDocuments(from, to,
                        source as SecurityGroupRecord,
                        filter, getCount, out totalCount);
                }
                else if (source is LocationCategoryRecord)
                {
                    docs = searcherIO.GetMatchingIndexedDocuments(from, to,
                        source as LocationCategoryRecord,
                        filter, getCount, out totalCount);                        
                }
                else if (source is ContentCategoryRecord)
                {
                    docs = searcherIO.GetMatchingIndexedDocuments(from, to,
                        source as ContentCategoryRecord,
                        filter, getCount, out totalCount);                                            
                }
                else
                {
                    docs = null;
                    totalCount = 0;
                }
                // A cancel that arrives during the search returns an empty list instead of
                // whatever the searcher produced.
                if (getDocsWasCancelled)
                    return new ArrayList();

                return docs;                
            }
            finally
            {
                // Closes the searcher even when the search throws.
                CloseSearcher(searcherIO);
            }
        }

        private void CloseSearcher(SearcherIO searcherIO)
        {
            searcherIO.Close();            
        }

        /// <summary>
        /// Reads the location, content and security tables from the idx current at call time, so
        /// the searcher matches that index instance.
        /// </summary>
        private void InitSearcher(out SearcherIO searcherIO, out XmlContentTable contentTable,
            out XmlLocationTable locationTable, out XmlSecurityGroupTable securityTable)
        {
            contentTable = idx.DataAccess.XmlContentTable;
            locationTable = idx.DataAccess.XmlLocationTable;            
            securityTable = idx.DataAccess.XmlSecurityGroupTable;

            searcherIO = new SearcherIO(conf, locationTable, contentTable, securityTable);
        }

        /// <summary>
        /// Sets the flag before signalling the searcher, so GetDocs sees it as soon as the search
        /// returns.
        /// </summary>
        public void CancelGetDocs()
        {
            getDocsWasCancelled = true;
            if (searcherIO != null)
                searcherIO.CancelGetMatchingIndexedDocuments();
        }

        /// <summary>
        /// Static, so a locked directory can be cleared without constructing a model.
        /// </summary>
        public static void Unlock(string indexDirectory)
        {
            DocumentIndex.UnlockIndexDirectory(indexDirectory);
        }

        /// <summary>
        /// Raises invalidation at once, then runs the import on the pool while a tweener reports
        /// ItemsImported, ItemsToImportTotal and the current URL every 500 ms. "All" imports each
        /// source in turn. Unassigned documents are re-added from their URIs. Any other record is
        /// imported directly.
        /// </summary>
        internal void Import(
                IndexableSourceRecords.IndexableSourceRecord newSourceRecord,
                UpdateProgressDelegate updateProgress,
                MessageDelegate message)
        {
            OnDocumentListInvalidated();

            // Kept so that CancelImport can report through the same callback.
            importMessage = message;
            importEnded = false;

            //start the tweener thread that wake up every set period to update 
            //the progress bar animation.
            Thread tweenerThread = new Thread(new ThreadStart(
                delegate
                {
                    while (!importEnded)
                    {
                        // The tweener sleeps before its first report, and checks the flag again
                        // after waking so no progress is sent once the import has ended.
                        if (!importEnded)
                            System.Threading.Thread.Sleep(500);

                        if (idx != null && !importEnded)
                            updateProgress(idx.ItemsImported, idx.ItemsToImportTotal, idx.CurrentAddingDocumentUrl);
                    }
                }));
            tweenerThread.Start();

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                bool importException = false;
                bool startFileNotFoundException = false;
                ArrayList docs = new ArrayList();

                importEnded = false;

                ArrayList recs;
                IndexableSourceRecords.IndexableSourceRecord record = null;
                try
                {

                    record = newSourceRecord;
                    if (record.Location == "All")
                    {
                        recs = idx.GetIndexableSourceRecords();

                        foreach (
                             IndexableSourceRecords.IndexableSourceRecord rec in
                                 recs)
                        {
                            try
                            {
                                // The cancel check runs between sources. A source already being
                                // imported is stopped by idx itself.
                                if (idx.Cancelled)
                                {
                                    break;
                                }
                                docs.AddRange(idx.Import(rec));
                            }
                            catch (ReaderException ex) //these are exceptions that we can continue to run after.
                            {
                                if (ErrorOccurred != null)
                                    ErrorOccurred(this, new ErrorOccurredEventArgs(ex));
                            }
                            catch (ZallavioFatalException fex)
                            {
                                if (ErrorOccurred != null)
                                    ErrorOccurred(this, new ErrorOccurredEventArgs(fex));
                            }
                            catch (CommunityIndexLimitExceededException cie)
                            {
                                if (ErrorOccurred != null)
                                    ErrorOccurred(this, new ErrorOccurredEventArgs(cie));
                            }
                        }
                    }
                    else if (record is IndexableSourceRecords.UnassignedDocuments)
                    {
                        // Each unassigned document is removed and then added again as a new
                        // Document built from its URI and the current Configuration.
                        ArrayList allDocs = idx.GetDocumentsFromIndexableSource(record);
                        foreach (Document doc in allDocs)
                        {
                            idx.RemoveDocument(doc);
                            idx.AddDocument(new Document(doc.Uri.AbsoluteUri, Configuration));
                        }
                        docs = allDocs;
                    }
                    else
                    {
                        docs = idx.Import(record);
                    }
                }
                catch (StartUrlCannotBeReadException)
                {
                    if (ImportWebsiteStartURLCannotBeRead != null)
                        ImportWebsiteStartURLCannotBeRead(this, EventArgs.Empty);
                    startFileNotFoundException = true;
                }
                catch (ReaderException ex) //these are exceptions that we can continue to run after.
                {
                    if (ErrorOccurred != null)
                        ErrorOccurred(this, new ErrorOccurredEventArgs(ex));
                }
                catch (ZallavioFatalException fex)
                {
                    if (ErrorOccurred != null)
                        ErrorOccurred(this, new ErrorOccurredEventArgs(fex));
                }
                catch (CommunityIndexLimitExceededException cie)
                {
                    if (ErrorOccurred != null)
                        ErrorOccurred(this, new ErrorOccurredEventArgs(cie));
                }
                finally
                {
                    message("Saving, please wait...");
                    // Runs for success and for every handled error. The index is closed and
                    // rebuilt before importEnded is set, so the tweener may still poll during the
                    // save.
                    RefreshIndexInstance();

                    object[] d = new object[1];
                    if (docs != null)
                        d[0] = docs.Count;
                    if (importException)
                        d[0] = -1;
                    importEnded = true;                                       

                    if (startFileNotFoundException)
                        message("The starting webpage specified could not be read - the server did not respond properly or could not be reached.  Please check and try again.");
                    else
                        message("Import finished.");
                    // Raised on the pool thread, after the final message.
                    if (ImportFinished != null)
                        ImportFinished(this, EventArgs.Empty);
                }

            }));
        }


        public event EventHandler ImportFinished;

        internal event ErrorOccurredEventHandler ErrorOccurred;

        internal delegate void ErrorOccurredEventHandler(object sender, ErrorOccurredEventArgs e);

        public event EventHandler ImportWebsiteStartURLCannotBeRead;

        public event ReaderExceptionOccurredEventHandler ReaderExceptionOccurred;

        /// <summary>
        /// Re-raises the index's reader exceptions with this model as sender.
        /// </summary>
        private void idx_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            if (ReaderExceptionOccurred != null)
                ReaderExceptionOccurred(this, e);
        }

        /// <summary>
        /// Asks idx to cancel, and reports "Stopping" only if idx acknowledges the request. Setting
        /// importEnded stops the tweener at once, even while the worker is still finishing.
        /// </summary>
        internal void CancelImport()
        {
            if (idx != null)
            {
                idx.Cancel();
                if (idx.Cancelled)
                    importMessage("Stopping, please wait...");
            }

            importEnded = true;
        }

        internal void GetImportSample(
			IndexableSourceRecords.IndexableSourceRecord testRecord, 
			DataSet ds, 
			int rows, 
			LinkBasedImportSampler.InvokeMethod invokeMethod)
        {
            idx.GetImportSample(testRecord, ds, rows, invokeMethod);                      
        }

        /// <summary>
        /// Uses the same idx.Cancel call as CancelImport.
        /// </summary>
        internal void CancelImportSample()
        {            
            if (idx != null)
                idx.Cancel();
        }        

        /// <summary>
        /// Copies the stored ID into the new record so it names the existing row. The in-memory
        /// existing record is updated through CopyFrom before the change is persisted.
        /// </summary>
        internal void UpdateIndexableSourceRecord(
            IndexableSourceRecords.IndexableSourceRecord existingSource, 
            IndexableSourceRecords.IndexableSourceRecord newindexableSourceRecord)
        {
            newindexableSourceRecord.ID = existingSource.ID;
            existingSource.CopyFrom(newindexableSourceRecord);
            idx.UpdateIndexableSourceRecord(newindexableSourceRecord);                        
        }

        /// <summary>
        /// Uri's constructor throws for a relative or malformed string, so callers must pass an
        /// absolute URI.
        /// </summary>
        internal Document GetDocument(string documentUri)
        {
            return idx.GetDocument(new Uri(documentUri));
        }


        /// <summary>
        /// Creates a SearchAgent from the current Configuration for each call instead of using the
        /// field sa.
        /// </summary>
        internal string GetDocumentText(Document doc)
        {
            SearchAgent sa = new SearchAgent("YOUR-LICENSE-KEY", this.Configuration);
            return sa.GetDocumentText(doc.Uri.AbsoluteUri);
        }

        public delegate void FinishedDelegate();

        /// <summary>
        /// Runs on the pool in this order: add the document, rebuild the index, call finished, then
        /// raise invalidation. The finished callback therefore runs on a pool thread.
        /// </summary>
        internal void AddDocument(string url, Zallavio.SearchEngine.Web.Design.IMT2.IndexModel.FinishedDelegate finished)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                idx.AddDocument(new Document(url, Configuration));
                RefreshIndexInstance();
                finished();
                OnDocumentListInvalidated();
            }));
        }

        /// <summary>
        /// Closes idx before writing settings into config.IndexDirectory. The rebuilt index is made
        /// from the field conf, so it uses the passed settings only if config is that same object.
        /// </summary>
        internal void SaveConfiguration(Configuration config)
        {
            idx.Close();

            ConfigurationManager manager = new ConfigurationManager(config.IndexDirectory);
            manager.SaveSettings(config);

            CreateNewDocumentIndex();

        }

        /// <summary>
        /// docLocConts maps each indexed document's absolute URI to an ArrayList holding the
        /// location name at index 0 and content names from index 1 on. Every indexed document needs
        /// an entry. The cached tables turn those names into records.
        /// </summary>
        internal void SaveDocumentLocationContentCategories(Hashtable docLocConts,
            Hashtable CachedLocations, Hashtable CachedContents)
        {
            OnDocumentListInvalidated();

            DocumentIndex idx = this.idx;
            ArrayList docs = idx.GetIndexedDocuments();
            foreach (Document doc in docs)
            {
                bool updateDoc = false;
                ArrayList crtLocConts = (ArrayList)docLocConts[doc.Uri.AbsoluteUri];
                // Locations are compared by name, and a changed name is replaced with the cached
                // record of that name.
                if (doc.DocumentRecord.LocationCategory.Name != (string)crtLocConts[0])
                {
                    doc.DocumentRecord.LocationCategory =
                        CachedLocations[(string)crtLocConts[0]] as
                            LocationCategoryRecord;
                    updateDoc = true;
                }

                ArrayList contents = doc.ContentCategories;
                ArrayList newContentCategories =
                    GetNewContentCategories(contents, doc, crtLocConts, idx, CachedContents);
                // An empty result means no change. An entry that lists no content names also gives
                // an empty result and leaves the document's categories as they were.
                if (newContentCategories.Count > 0)
                {
                    doc.DocumentRecord.ContentCategories.Clear();
                    doc.DocumentRecord.ContentCategories.AddRange(newContentCategories);
                    updateDoc = true;
                }
                else
                {
                    doc.DocumentRecord.ContentCategories.Clear();
                    doc.DocumentRecord.ContentCategories.AddRange(contents);
                }
                
                if (updateDoc)
                    idx.UpdateDocumentCategories(doc);
            }

            // One rebuild after all documents are written, not one per document.
            RefreshIndexInstance();
        }

        internal LocationCategoryRecord[] GetLocationCategories()
        {
            return idx.GetLocationCategoryRecords();
        }

        /// <summary>
        /// Returns an empty list when the entry's content names, from index 1 on, match the
        /// document's categories in count and by name. Otherwise it returns cached records for the
        /// new names. Document [News, Sports] against [loc, Sports, News] gives empty, while
        /// against [loc, News] it gives [News record].
        /// </summary>
        private ArrayList GetNewContentCategories(ArrayList contents, Document doc, ArrayList crtLocConts, DocumentIndex idx,
            Hashtable cachedContents)
        {
            ArrayList newContents = new ArrayList();
            bool exists = false;

            int matchingContsCount = 0;
            bool updateRequired = false;
            if (crtLocConts.Count - 1 == contents.Count)
            {                
                foreach (ContentCategoryRecord rec in contents)
                {
                    exists = false;
                    // Starts at 1 because index 0 of the entry holds the location name.
                    for (int q = 1; q < crtLocConts.Count; q++)
                    {
                        if (rec.Name == (string)crtLocConts[q])
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (exists)
                        matchingContsCount++;
                }

                if (!(matchingContsCount == contents.Count))
                    updateRequired = true;

            }
            else
            {
                updateRequired = true;
            }

            ArrayList contsList = new ArrayList();
            if (updateRequired)
            {
                for (int q = 1; q < crtLocConts.Count; q++)
                {
                    // A name missing from cachedContents gives null through `as`, and that null is
                    // added to the list.
                    ContentCategoryRecord rec = cachedContents[(string)crtLocConts[q]] as ContentCategoryRecord;
                    contsList.Add(rec);
                }
            }
            return contsList;                      
        }

        internal ContentCategoryRecord[] GetContentCategories()
        {
            return idx.GetContentCategoryRecords();
        }

        /// <summary>
        /// Raises invalidation before the write and rebuilds idx after it. The return value is
        /// DataAccess's result.
        /// </summary>
        internal bool UpdateLocationCategory(LocationCategoryRecord targetLocation)
        {
            OnDocumentListInvalidated();

            bool res = idx.DataAccess.UpdateLocationCategory(targetLocation);
            RefreshIndexInstance();            
            return res;
        }

        internal ContentCategoryRecord GetContentCategoryRecord(string nodeName)
        {
            return idx.DataAccess.GetContentCategoryRecord(nodeName);
        }

        /// <summary>
        /// Same invalidate, write, rebuild sequence as UpdateLocationCategory.
        /// </summary>
        internal bool UpdateContentCategory(ContentCategoryRecord targetContent)
        {
            OnDocumentListInvalidated();

            bool res = idx.DataAccess.UpdateContentCategory(targetContent);
            RefreshIndexInstance();
            return res;
        }

        /// <summary>
        /// Unlike the Update methods, the add and remove category calls neither rebuild idx nor
        /// raise DocumentListInvalidated.
        /// </summary>
        internal void RemoveLocation(string nodeName)
        {
            idx.RemoveLocation(nodeName);
        }

        internal void RemoveContent(string nodeName)
        {
            idx.RemoveContent(nodeName);
        }

        internal void AddLocation(LocationCategoryRecord locationCategoryRecord)
        {
            idx.AddLocation(locationCategoryRecord);
        }


        internal LocationCategoryRecord GetLocationCategoryRecord(string name)
        {
            return idx.DataAccess.GetLocationCategoryRecord(name);
        }

        /// <summary>
        /// Listeners hear the list is stale before the background assignment starts. onFinish,
        /// called on the pool thread once it ends, marks completion.
        /// </summary>
        internal void AutoAssignDocumentLocation(bool onlyUnassigned, ThreadStart onFinish)
        {
            OnDocumentListInvalidated();

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                idx.AutoAssignDocumentLocation(onlyUnassigned);
                onFinish();
            }));
        }

        /// <summary>
        /// Same pattern as AutoAssignDocumentLocation, applied to security groups.
        /// </summary>
        internal void AutoAssignDocumentSecurity(bool onlyUnassigned, ThreadStart onFinish)
        {
            OnDocumentListInvalidated();

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                idx.AutoAssignDocumentSecurityGroup(onlyUnassigned);
                onFinish();
            }));
        }


        internal void AddContent(ContentCategoryRecord rec)
        {
            idx.AddContent(rec);
        }

        /// <summary>
        /// Same pattern as AutoAssignDocumentLocation, applied to content categories.
        /// </summary>
        internal void AutoAssignDocumentContent(bool onlyUnassigned, ThreadStart onFinish)
        {
            OnDocumentListInvalidated();

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                idx.AutoAssignDocumentContent(onlyUnassigned);
                onFinish();
            }));
        }

        /// <summary>
        /// Overwrites publishSettings.cfg in the index directory with the single line given.
        /// </summary>
        private void WritePublishCfgFile(string line)
        {
            using (StreamWriter sw = new StreamWriter(Path.Combine(
                this.Configuration.IndexDirectory, "publishSettings.cfg"), false))
            {
                sw.WriteLine(line);
            }            
        }

        /// <summary>
        /// The key is the MD5 hash of the key's ASCII bytes, 16 bytes long, which TripleDES accepts
        /// as a key. ECB needs no IV, so Decrypt only needs the same key string. The result is
        /// Base64 text.
        /// </summary>
        public static string Encrypt(string strToEncrypt, string strKey)
        {
            try
            {                                
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = strKey;
                // Encoding.ASCII turns non-ASCII characters into '?', so keys or text that differ
                // only in those characters encrypt the same way.
                byteHash = hashMD5.ComputeHash(Encoding.ASCII.GetBytes(strTempKey));
                hashMD5 = null;
                des.Key = byteHash;
                des.Mode = CipherMode.ECB; //CBC, CFB
                byteBuff = Encoding.ASCII.GetBytes(strToEncrypt);
                return Convert.ToBase64String(des.CreateEncryptor().
                    TransformFinalBlock(byteBuff, 0, byteBuff.Length));
            }
            catch (Exception ex)
            {
                // Errors come back as text rather than exceptions. Callers can tell them apart
                // only by the "Wrong Input." prefix.
                return "Wrong Input. " + ex.Message;
            }
        }


        /// <summary>
        /// Mirrors Encrypt with the same key derivation and mode. Non-Base64 input or a wrong key
        /// makes a call throw, and that is caught and returned as "Wrong Input." text.
        /// </summary>
        public static string Decrypt(string strEncrypted, string strKey)
        {
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;                
                string strTempKey = strKey;
                byteHash = hashMD5.ComputeHash(Encoding.ASCII.GetBytes(strTempKey));
                hashMD5 = null;
                DES.Key = byteHash;
                DES.Mode = CipherMode.ECB; //CBC, CFB
                byteBuff = Convert.FromBase64String(strEncrypted);
                string strDecrypted = Encoding.ASCII.GetString(DES.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
                DES = null;
                return strDecrypted;
            }
            catch (Exception ex)
            {
                return "Wrong Input. " + ex.Message;
            }
        }



        /// <summary>
        /// Every uploader line is appended to the log and also passed to updater. The log is
        /// e-mailed only after Upload returns, so an upload exception skips the e-mail.
        /// </summary>
        internal void Publish(
			string targetFileName,
            OneStringDelegate updater, 
			bool sendEmail,
            string[] existingSlices)
        {
            StringBuilder log = new StringBuilder();
            IUploader uploader = 
                new FileSysUploader(idx.Configuration.IndexDirectory, targetFileName, delegate(string line) { log.AppendLine(line); updater(line); });
            uploader.Upload(existingSlices);                 
            if (sendEmail)
                SendPublishLog(log.ToString());
        }

		internal void Publish(
            string server, 
            int port,
            string remoteFolder, 
            string user, 
            string pass,
            OneStringDelegate updater, 
            bool sendEmail,
            string[] existingSlices)
        {
            StringBuilder log = new StringBuilder();
            IUploader uploader =
                new FTPUploader("ftp://" + server + ":" + port.ToString() + "/" + remoteFolder, idx.Configuration.IndexDirectory, user, pass, delegate(string line) { log.AppendLine(line); updater(line); });
            uploader.Upload(existingSlices);                     
            if (sendEmail)
                SendPublishLog(log.ToString());
        }

        /// <summary>
        /// E-mails the publish log with the index's SMTP settings (those of the Windows Service screen).
        /// </summary>
        private void SendPublishLog(string log)
        {
            System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(conf.SmtpMailServer, conf.SmtpServerPort);
            // Credentials are set only when a username is configured. The stored password is
            // decrypted with SSTCryptographer first. Send is synchronous, so mail errors reach
            // Publish's caller.
            if (!String.IsNullOrEmpty(conf.SmtpUsername))
                client.Credentials = new NetworkCredential(conf.SmtpUsername, SSTCryptographer.Decrypt(conf.SmtpPassword));
            client.Send(conf.SmtpEmailFrom, conf.SmtpEmailTo, "Index published: " + conf.IndexDirectory, log);
        }

        /// <summary>
        /// Stores four '\n'-separated fields, "FILESYS", target, "TRUE" or "FALSE", and testURL,
        /// encrypted as one line. GetPublishConfigInfo splits them again by '\n', so a value
        /// containing '\n' would shift the fields after it.
        /// </summary>
        public void SavePublishCfgInfo(string targetFileName, bool sendEmail, 
            string testURL)
        {
            WritePublishCfgFile(Encrypt("FILESYS\n" + targetFileName + "\n" + sendEmail.ToString().ToUpper() + "\n" +
                testURL, "PUBLISH-SETTINGS-KEY"));
        }

        /// <summary>
        /// Stores eight fields in this order: "FTP", server, port, folder, user, password, "TRUE"
        /// or "FALSE", and testURL. They are encrypted with the same key the reader uses.
        /// </summary>
        public void SavePublishCfgInfo(string server, int port, string remoteFolder, string user, string pass, 
            bool sendEmail,
            string testURL)
        {
            WritePublishCfgFile(Encrypt("FTP\n" + server + "\n" + port.ToString() + "\n" + remoteFolder + 
                "\n" + user + "\n" + pass + "\n" + sendEmail.ToString().ToUpper() + "\n" + 
                testURL, "PUBLISH-SETTINGS-KEY"));
        }

        /// <summary>
        /// Returns null when the file is missing or unreadable. The trailing line break that
        /// WriteLine added is whitespace, which FromBase64String skips. A decryption failure does
        /// not throw and comes back as a single "Wrong Input." element.
        /// </summary>
        internal string[] GetPublishConfigInfo()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Path.Combine(
                    this.Configuration.IndexDirectory, "publishSettings.cfg")))
                {
                    string line = sr.ReadToEnd();
                    string decrypted = Decrypt(line, "PUBLISH-SETTINGS-KEY");
                    return decrypted.Split('\n');
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. An entry is skipped if its lower-cased
        /// full path contains "_svn", ".svn" or "lock" anywhere, so a source under a folder like
        /// "blocks" copies nothing. The top-level dest must already exist.
        /// </summary>
        public static void CopyDirectory(
            string src, 
            string dest,
            OneStringDelegate updater)
        {
            DirectoryInfo directory = new DirectoryInfo(src);            
            foreach (FileSystemInfo fsi in directory.GetFileSystemInfos())
            {                
                if (fsi.FullName.ToLower().IndexOf("_svn") == -1 &&
                    fsi.FullName.ToLower().IndexOf(".svn") == -1 &&
                    !fsi.FullName.ToLower().Contains("lock"))
                {
                    string destPath = Path.Combine(dest, fsi.Name);
                    if (fsi is FileInfo)
                    {
                        updater("Copying " + fsi.Name);
                        File.Copy(fsi.FullName, destPath, true);
                    }
                    else
                    {
                        Directory.CreateDirectory(destPath);
                        CopyDirectory(fsi.FullName, destPath, updater);
                    }
                }
            }
        }
              
        /// <summary>
        /// problem is always overwritten with the dispatcher's InitializationProblems, even when
        /// initialization succeeded.
        /// </summary>
        internal bool IsPluginOK(ref string problem)
        {
            problem = Configuration.CentralEventDispatcher.InitializationProblems;
            return Configuration.CentralEventDispatcher.Initialized;            
        }

        /// <summary>
        /// Takes the assembly name up to its first '.'. For "Abcdefgh4-6.Core, Version=..."
        /// keyasmName is "Abcdefgh4-6". That name replaces the template's engine reference in
        /// project files.
        /// </summary>
        internal void CreatePluginProject(string path, string language)
        {
            //create IndexManagerTool.dll reference
            string keyasmName = System.Reflection.Assembly.GetAssembly(typeof(Configuration)).FullName;
            int dotindex = keyasmName.IndexOf('.');                        
            keyasmName = keyasmName.Substring(0, dotindex);

            // The resource name is built from language, and GetManifestResourceStream returns null
            // when no such resource is embedded.
            Stream fsIn = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Plugin." + language + "Template-NET5.zip");

            ZipExtractor ze = new ZipExtractor(fsIn);
            ArrayList offsets = new ArrayList(10);
            ArrayList names = new ArrayList(10);
            int fileIndex = 0;
            // Accepts every entry. offsets holds [start, end] pairs and names is its parallel
            // list, kept aligned by fileIndex. outZip is read without seeking, so the code relies
            // on entries lying back to back in offsets order.
            Stream outZip = ze.ExtractFiles(delegate(string file) { return true; },  offsets, names);
            foreach (long[] offset in offsets)
            {                
                // Zero-length entries are not written, but fileIndex still advances so names stays
                // aligned.
                if (offset[1] - offset[0] > 0)                
                {
                    string[] dirs = Path.GetDirectoryName(names[fileIndex].ToString()).Split('/');
                    foreach (string dir in dirs)
                    {
                        if (!Directory.Exists(Path.Combine(path, dir)))
                            Directory.CreateDirectory(Path.Combine(path, dir));
                    }

                    using (FileStream fs = new FileStream(Path.Combine(path, names[fileIndex].ToString()), FileMode.Create))
                    {                        
                        byte[] b = new byte[offset[1] - offset[0]];
                        outZip.Read(b, 0, b.Length);
                        fs.Write(b, 0, b.Length);
                    }

                    // Project files are rewritten after extraction, swapping in the engine name
                    // and the computed target framework.
                    if (names[fileIndex].ToString().Contains(".csproj") || 
                        names[fileIndex].ToString().Contains(".vbproj"))
                    {
                        string values;
                        using (StreamReader sr = new StreamReader(Path.Combine(path, names[fileIndex].ToString())))
                        {
                            values = sr.ReadToEnd();
                            values = values.Replace("Zallavio2", keyasmName);

                            string vsVer = keyasmName.Length > "zallavio".Length ? keyasmName.Substring("zallavio".Length) : "4-8"; // an engine name without a version: the framework this tool is built for
                            // The version is the text after the first eight characters, with '-'
                            // turned into '.'. "Abcdefgh4-6" gives 4.6, "Abcdefgh4" gives 4.5,
                            // "Abcdefgh2" gives 2.0, and an eight-letter name uses "4-8", giving
                            // 4.8.
                            if (vsVer.IndexOf('-') > -1)
                                vsVer = vsVer.Replace('-', '.');
                            else
                            {
                                if (vsVer == "4")
                                {
                                    vsVer += ".5";
                                }
                                else
                                {
                                    vsVer += ".0";
                                }
                            }

                            values = values.Replace("<TargetFrameworkVersion>v2.0</TargetFrameworkVersion>", 
                                "<TargetFrameworkVersion>v" + vsVer + "</TargetFrameworkVersion>");
                        }
                        using (StreamWriter sw = new StreamWriter(Path.Combine(path, names[fileIndex].ToString()), false))
                        {
                            sw.Write(values);
                        }
                    }
                    // Solution files get their format and Visual Studio header lines raised.
                    if (names[fileIndex].ToString().Contains(".sln"))
                    {
                        string values;
                        using (StreamReader sr = new StreamReader(Path.Combine(path, names[fileIndex].ToString())))
                        {
                            values = sr.ReadToEnd();
                            values = values.Replace("Format Version 11.00", "Format Version 12.00");
                            values = values.Replace("# Visual Studio 2010", "# Visual Studio 2012");
                        }
                        using (StreamWriter sw = new StreamWriter(Path.Combine(path, names[fileIndex].ToString()), false))
                        {
                            sw.Write(values);
                        }
                    }
                }
                fileIndex++;
            }
        }
        

        /// <summary>
        /// Uses a new SearchAgent for each query and asks for page 1 with 25 results.
        /// </summary>
        internal Zallavio.SearchEngine.Search.SearchResult Search(string query)
        {
            SearchAgent sa = new SearchAgent("YOUR-LICENSE-KEY", this.Configuration);            
            return sa.Search(query, null,1,25);
        }

        /// <summary>
        /// Lists only files directly in the index directory whose text after the last '.' is
        /// exactly "txt", compared case-sensitively. Any path containing "stoplist.txt" is
        /// excluded, and only file names are returned.
        /// </summary>
        internal List<string> GetLogFilenames()
        {
            List<string> names = new List<string>(10);
            string[] files = Directory.GetFiles(this.Configuration.IndexDirectory);
            foreach (string file in files)
                if (file.LastIndexOf('.') > -1 && file.Substring(file.LastIndexOf('.') + 1) == "txt" &&
                    !file.Contains("stoplist.txt"))
                    names.Add(Path.GetFileName(file));
            return names;
        }

        /// <summary>
        /// Reads the whole named file from the index directory into one string.
        /// </summary>
        internal string GetLogContent(string name)
        {
            string file = Path.Combine(this.Configuration.IndexDirectory, name);
            using (StreamReader sr = new StreamReader(File.OpenRead(file)))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// File.Delete does not throw when the file is already gone.
        /// </summary>
        internal void DeleteLogFile(string name)
        {
            File.Delete(Path.Combine(this.Configuration.IndexDirectory, name));
        }

        /// <summary>
        /// Rebuilds idx before raising either event, so handlers that reload see the emptied index.
        /// </summary>
        internal void DeleteIndexFiles(bool deleteConfiguration)
        {
            idx.DeleteIndex(deleteConfiguration);
            RefreshIndexInstance();
            OnSourceListInvalidated();
            OnDocumentListInvalidated();
        }

        /// <summary>
        /// Optimizes the index - MUST BE CALLED ON A BACKGROUND THREAD, 
        /// IF CALLED ON A FOREGROUND THREAD YOUR APP WILL BLOCK UNTIL OPTIMIZED 
        /// WHICH COULD BE TIME CONSUMING.
        /// </summary>
        internal void OptimizeSynchronous()
        {
            // Does not rebuild idx afterwards, unlike most writing calls here.
            idx.Optimize();
        }       
        
		/// <summary>
        /// Optimizes the index
        /// </summary>
        internal void Optimize(UpdateProgressDelegate updateProgress, MessageDelegate message)
        {
            // A local captured by the tweener and the worker. The tweener exists only when
            // updateProgress is given, and it reports OptimizeProgress every 500 ms.
            bool ended = false;
            if (updateProgress != null)
            {
                Thread tweenerThread = new Thread(new ThreadStart(
                    delegate
                    {
                        while (!ended)
                        {
                            if (!ended)
                                System.Threading.Thread.Sleep(500);

                            if (idx != null && !ended)
                                updateProgress(idx.OptimizeProgress, -1, "");
                        }
                    }));
                tweenerThread.Start();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object foo)
            {
                ended = false;
                idx.Optimize();
                // ended is set before the final 100 report, so the tweener stops instead of
                // sending more values after completion.
                ended = true;
                if (updateProgress != null)
                    updateProgress(100, -1, "");
                if (message != null)
                    message("Optimized successfully.");
            }));
        }

        /// <summary>
        /// Removes each document by its URI string, then rebuilds idx once for the whole batch.
        /// </summary>
        internal void RemoveDocuments(List<string> docs)
        {
            foreach (string doc in docs)
                idx.RemoveDocument(doc);
            RefreshIndexInstance();
            OnDocumentListInvalidated();
        }

        /// <summary>
        /// Switches between pause and resume based on the index's own IsPaused state.
        /// </summary>
        internal void TogglePauseImport()
        {
            if (idx.IsPaused)
                idx.Resume();
            else
                idx.Pause();
        }

        internal SecurityGroupRecordList GetSecurityGroups()
        {
            return idx.GetSecurityGroupRecords();
        }

        internal SecurityGroupRecord GetSecurityGroup(string name)
        {
            return idx.GetSecurityGroupRecord(name);
        }

        internal void AddSecurityGroup(SecurityGroupRecord securityGroupRecord)
        {
            idx.AddSecurityGroup(securityGroupRecord);
        }

        internal bool UpdateSecurityGroup(SecurityGroupRecord securityGroupRecord)
        {
            OnDocumentListInvalidated();
            
            bool res = idx.DataAccess.UpdateSecurityGroup(securityGroupRecord);
            RefreshIndexInstance();            
            return res;
        }

        internal void RemoveSecurityGroup(SecurityGroupRecord rightClickedRecord)
        {
            // The group is removed by the name read through the LocationCategoryRecord cast.
            idx.RemoveSecurityGroup(((LocationCategoryRecord)rightClickedRecord).Name);
        }

        internal void UpdateDocumentSecurityGroup(Document doc)
        {
            idx.UpdateDocumentSecurityGroups(doc);
            OnDocumentListInvalidated();
        }

        internal bool IsSecurityGroupUsed(SecurityGroupRecord securityGroupRecord)
        {
            return idx.IsSecurityGroupUsed(((LocationCategoryRecord)securityGroupRecord).Name);
        }

        /// <summary>
        /// Fetches every document in the group by asking for 0 to Int32.MaxValue with an empty
        /// filter. The group is removed from each record and written back one by one, and each
        /// write raises invalidation.
        /// </summary>
        internal void UnassignDocumentsInSecurityGroup(SecurityGroupRecord securityGroupRecord)
        {
            int totalCount;
            string filter = "";
            ArrayList docs = GetDocs(0, Int32.MaxValue,
            securityGroupRecord, filter, false, out totalCount);
            foreach (DocumentRecord rec in docs)
            {
                rec.SecurityGroups.Remove(securityGroupRecord);
                UpdateDocumentSecurityGroup(new Document(rec, Configuration));
            }
            OnDocumentListInvalidated();
        }

        /// <summary>
        /// Same pass as UnassignDocumentsInSecurityGroup, applied to content categories and written
        /// through UpdateDocumentCategories.
        /// </summary>
        internal void UnassignDocumentsInContentCategory(ContentCategoryRecord contentCategoryRecord)
        {
            int totalCount;
            string filter = "";
            ArrayList docs = GetDocs(0, Int32.MaxValue,
            contentCategoryRecord, filter, false, out totalCount);
            foreach (DocumentRecord rec in docs)
            {
                rec.ContentCategories.Remove(contentCategoryRecord);
                UpdateDocumentCategories(new Document(rec, Configuration));
            }
            OnDocumentListInvalidated();
        }

		internal bool IsLocationUsed(
            LocationCategoryRecord locationCategoryRecord)
        {
            return idx.IsLocationUsed(locationCategoryRecord.Name);
        }

        internal bool IsContentCategoryUsed(ContentCategoryRecord contentCategoryRecord)
        {
            return idx.IsContentUsed(contentCategoryRecord.Name);
        }

        /// <summary>
        /// Documents are moved to the location named "default", which is looked up once before the
        /// loop, rather than left without a location.
        /// </summary>
        internal void UnassignDocumentsInLocation(LocationCategoryRecord locationCategoryRecord)
        {
            LocationCategoryRecord rec = GetLocationCategoryRecord("default");            
            int totalCount;
            string filter = "";
            ArrayList docs = GetDocs(0, Int32.MaxValue, 
                locationCategoryRecord, filter, false, out totalCount);
            foreach (DocumentRecord doc in docs)
            {
                doc.LocationCategory = rec;
                UpdateDocumentLocationCategory(new Document(doc, Configuration));
            }
            OnDocumentListInvalidated();
        }

        /// <summary>
        /// Location changes are saved through the same idx.UpdateDocumentCategories call that saves
        /// content categories.
        /// </summary>
        private void UpdateDocumentLocationCategory(Document document)
        {
            idx.UpdateDocumentCategories(document);
            OnDocumentListInvalidated();
        }

        internal void UpdateDocumentCategories(Document doc)
        {
            idx.UpdateDocumentCategories(doc);
            OnDocumentListInvalidated();
        }

        internal void TriggerServiceNow()
        {
            // File.Create makes the flag file, or truncates it if it exists, and Close releases
            // the handle at once so another process can open or delete it.
            File.Create(Path.Combine(Configuration.IndexDirectory, "TRIGGER_SERVICE_NOW")).Close();
        }

        internal void ReimportIndexableSources()
        {
            OnDocumentListInvalidated();

            // Runs synchronously on the caller's thread before the rebuild.
            idx.ReimportIndexableSources();
            RefreshIndexInstance();
        }

        internal void RefreshIndexInstance()
        {
            // Close comes before creation, so the old instance has released the index files when
            // the new one opens them.
            idx.Close();
            CreateNewDocumentIndex();            
        }

        public delegate void MessageDelegate(string message);

        /// <summary>
        /// The meaning of the arguments depends on the caller. Import sends an item count and a
        /// total, while delete and optimize send a percentage with -1 for the total, and
        /// DeleteSource sends -1 as the percentage when finished.
        /// </summary>
        public delegate void UpdateProgressDelegate(int percent, int totalItems, string progress);


        public delegate void OneStringDelegate(string g);
    }
}
