/*
 * Indexes documents one at a time into a segmented index on disk. IndexDocumentCore decides
 * whether a document is indexed, enriches its record with categories and security groups, and
 * builds a one-document catalog that is queued in pendingSets. It also records the document's
 * normalized URI in pendingUris, together with the pending position at which it was registered.
 * Once a size or count threshold is reached, FlushPending merges the queued catalogs into a new
 * segment of indexSets and then merges runs of similarly sized segments. Pending URIs are then
 * applied to the segments, and the list is saved. Locking on this guards the shared pending state;
 * UpdateSecurityGroups and UpdateCategories instead patch fields of an already stored record in
 * its .idol file.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using StringTable;

namespace Indexing.Pipeline
{
	internal class DocumentIndexer
	{
		private Zallavio.SearchEngine.Events.CentralizedInternalEventNotifier eventNotifier;
		/// <summary>
		/// Running total of D2W2QTNrKl() over every document that reached the end of
		/// IndexDocumentCore.
		/// </summary>
		private long indexedSize;

		private XmlDataAccess dataAccess;
		private Zallavio.SearchEngine.Index.IndexableSources.IndexableSourceFactory indexableSourceFactory;
		private Zallavio.SearchEngine.Configuration configuration;
		internal static string[] LookupTerms;

		internal static string[] LookupKeys;

		/// <summary>
		/// Incremented by each RegisterUri call and reset to zero once ApplyPendingUris has applied
		/// the pending URIs.
		/// </summary>
		private int registeredUriCount;

		private SessionTracker sessionTracker;

		/// <summary>
		/// Batch built during the latest merge; it stays assigned after the merge, so
		/// CurrentBatchOccurrences reports on the last batch.
		/// </summary>
		private IndexBatch currentBatch;

		/// <summary>
		/// One-document catalogs waiting to be merged; cleared only after a merge over this list
		/// has completed.
		/// </summary>
		private SearchIndexSets.IndexSetList pendingSets;

		/// <summary>
		/// Committed segments; MergeRange appends the merged catalog at the end and saves this list
		/// after every merge.
		/// </summary>
		private SearchIndexSets.IndexSetList indexSets;

		private int bufferedCount;

		/// <summary>
		/// Maps a normalized URI to a PositionedItem whose position is pendingSets.Count at the
		/// time the URI was registered.
		/// </summary>
		private Hashtable pendingUris;

		private SegmentMerger segmentMerger;

		private IndexLocation indexLocation;

		private Zallavio.SearchEngine.Index.DocumentIndex documentIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler readerExceptionOccurred;

		private bool indexableSourcesLoaded;

		/// <summary>
		/// A document whose URI equals this value is never treated as redirected by IsRedirected.
		/// </summary>
		private string startUri;

		public Zallavio.SearchEngine.Configuration GetConfiguration()
		{
			return configuration;
		}

		/// <summary>
		/// Returns 0 until a merge has created a batch; after that it reads GkThIXGuZM from the
		/// most recent batch.
		/// </summary>
		public virtual int CurrentBatchOccurrences()
		{
			if (currentBatch != null)
			{
				return currentBatch.GkThIXGuZM;
			}
			return 0;
		}

		public virtual int OccurrenceCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// The notifier is registered with the configuration's dispatcher before anything else. The
		/// segment merger is built over the same committed list that this indexer later mutates,
		/// and zX3Vm3aaK1 and then KMPVVk4hBC are called on it before any document is indexed.
		/// </summary>
		public DocumentIndexer(Zallavio.SearchEngine.Configuration config, Zallavio.SearchEngine.Index.DocumentIndex index, SearchIndexSets.IndexSetList sets, SearchIndexSets.IndexSetList pending, XmlDataAccess access)
		{
			eventNotifier = new Zallavio.SearchEngine.Events.CentralizedInternalEventNotifier();
			indexedSize = 0L;
			indexableSourceFactory = new Zallavio.SearchEngine.Index.IndexableSources.IndexableSourceFactory();
			registeredUriCount = 0;
			sessionTracker = new SessionTracker();
			currentBatch = null;
			bufferedCount = 0;
			pendingUris = new Hashtable();
			indexableSourcesLoaded = false;
			startUri = null;
			eventNotifier.Register(config.CentralEventDispatcher);
			dataAccess = access;
			documentIndex = index;
			configuration = config;
			indexLocation = IndexStoreFactory.CghmuPPyK8(config.IndexDirectory, Zallavio.SearchEngine.Configuration.M84UQ8GoQY);
			indexSets = sets;
			pendingSets = pending;
			segmentMerger = new SegmentMerger(sets, indexLocation);
			segmentMerger.zX3Vm3aaK1();
			segmentMerger.KMPVVk4hBC();
		}

		/// <summary>
		/// Builds a new list with the committed segments first and the pending ones after, so
		/// neither source list is changed.
		/// </summary>
		private SearchIndexSets.IndexSetList CombineIndexSets()
		{
			SearchIndexSets.IndexSetList combined = new SearchIndexSets.IndexSetList(null, GetConfiguration());
			combined.AddRange(indexSets);
			combined.AddRange(pendingSets);
			return combined;
		}

		/// <summary>
		/// Flushes first, so queued catalogs are merged and counted from committed segments;
		/// returns 0 without opening any document access when no segments exist.
		/// </summary>
		public int IndexPending()
		{
			FlushAndClearEntries();
			SearchIndexSets.IndexSetList combined = CombineIndexSets();
			if (combined.Count == 0)
			{
				return 0;
			}
			using (PartitionedAccess.CompositeDocumentAccess access = new PartitionedAccess.CompositeDocumentAccess(combined, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable))
			{
				return access.GetDocumentCount();
			}
		}

		/// <summary>
		/// Pending work is flushed while the session tracker and index location are still open,
		/// because the flush writes through them.
		/// </summary>
		public virtual void Close()
		{
			try
			{
				FlushAndClearEntries();
				sessionTracker.Close();
				indexLocation.Close();
				indexLocation.gIimB9TlE4();
			}
			finally
			{
			}
		}

		/// <summary>
		/// The Clear drops any URIs still left in pendingUris after the flush.
		/// </summary>
		internal void FlushAndClearEntries()
		{
			FlushPending();
			pendingUris.Clear();
		}

		/// <summary>
		/// Uses the same threshold as IndexDocumentCore: flush when the pending catalog count
		/// reaches qyfUEv9vq7 or bufferedCount reaches Eh1U0P48R3.
		/// </summary>
		internal void AddUriAndFlushIfFull(string uri)
		{
			lock (this)
			{
				RegisterUri(uri);
				if (pendingSets.Count >= GetConfiguration().qyfUEv9vq7 || !(bufferedCount < GetConfiguration().Eh1U0P48R3))
				{
					FlushPending();
				}
			}
		}

		/// <summary>
		/// The URI is normalized with the URLCaseSensitive setting so that ContainsUri finds it the
		/// same way. A repeated URI keeps one entry and only moves its position. For example, if
		/// three catalogs are pending, the stored position is 3, which is the index the document's
		/// own catalog takes when IndexDocumentCore adds it right afterwards.
		/// </summary>
		private void RegisterUri(string uri)
		{
			uri = Zallavio.SearchEngine.Utils.UriTools.OhMRlS9kok(uri, GetConfiguration().URLCaseSensitive);
			Zallavio.Support.PositionedItem item = (Zallavio.Support.PositionedItem)pendingUris[uri];
			if (item == null)
			{
				pendingUris[uri] = new Zallavio.Support.PositionedItem(this, pendingSets.Count);
			}
			else
			{
				item.SetPosition(pendingSets.Count);
			}
			registeredUriCount++;
		}

        /// <summary>
        /// At the Community license level, any URL whose lowercase form contains "private" is
        /// rejected. Documents are also rejected when DontIndex is set or when w4c2EHFkZD reports
        /// that they exceed MaxDocumentSizeToIndex. Otherwise the age check decides: span.Days
        /// counts whole days. With an IndexingInterval of 7, a document indexed 10 days ago is
        /// passed to IsDocumentChanged, while one indexed 3 days ago returns false.
        /// </summary>
        protected internal virtual bool IsDocumentToBeIndexed(Zallavio.SearchEngine.Documents.Document document)
        {
            TimeSpan span = DateTime.Now - document.LastDateIndexed;
            if (Zallavio.SearchEngine.LicenseLevel.Instance().Level == Zallavio.SearchEngine.LicenseType.Community)
            {
                String url = document.Uri.AbsoluteUri.ToLower();
                if (url.Contains("private"))
                {
                    Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("Cancellation", "Begins", GetConfiguration());
                    return false;
                }
            }
            if (document.DontIndex)
            {
                return false;
            }
            if (document.w4c2EHFkZD(GetConfiguration().MaxDocumentSizeToIndex))
            {
                return false;
            }
            if (!(span.Days < GetConfiguration().IndexingInterval))
            {
                return document.IsDocumentChanged();
            }
            return false;
        }

        /// <summary>
        /// MarkIndexValid runs only when markValid is true and the core call returned normally,
        /// whether or not the document was indexed.
        /// </summary>
        internal bool IndexDocumentAndMark(Zallavio.SearchEngine.Documents.Document document, bool markValid, DocumentFilter filter, bool trackUri, string extraText)
		{
			bool indexed = IndexDocumentCore(document, filter, trackUri, extraText);
			if (markValid)
			{
				dataAccess.MarkIndexValid(markValid);
			}
			return indexed;
		}

		protected virtual bool IndexDocumentCore(Zallavio.SearchEngine.Documents.Document document, DocumentFilter filter, bool trackUri, string extraText)
		{
			// At the Community level, indexing stops with an exception once 150 documents are
			// counted. IndexPending flushes pending work before it counts, so at this level every
			// call flushes first.
			if (Zallavio.SearchEngine.LicenseLevel.Instance().Level == Zallavio.SearchEngine.LicenseType.Community && !(IndexPending() < 150))
			{
				throw new Zallavio.SearchEngine.Index.CommunityIndexLimitExceededException("The Community Edition of the IDOL is limited to indexing a maximum of " + 150 + " documents");
			}
			bool indexed = false;
			try
			{
				// Sources are loaded lazily on the first document.
				LoadIndexableSources();
				if (!document.q8t2TABVUA)
				{
					document.daD5tweETbM();
				}
				// WillIndex starts true, the filter may override it, and the notification is
				// raised before the value is read. The final decision is therefore whatever
				// eventData holds after handlers have run.
				Zallavio.SearchEngine.Events.IsDocumentToBeIndexedEventData eventData = new Zallavio.SearchEngine.Events.IsDocumentToBeIndexedEventData(true, document);
				if (filter != null)
				{
					eventData.WillIndex = filter(document);
				}
				eventNotifier.OnAction(documentIndex, new Zallavio.SearchEngine.Events.ActionEventArgs(new Zallavio.SearchEngine.Events.ActionData(eventData, Zallavio.SearchEngine.Events.ActionName.IsDocumentToBeIndexed), GetConfiguration()));
				Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", (eventData.WillIndex ? "Indexed: " : "Not indexed: ") + document.Uri.AbsoluteUri, GetConfiguration());
				if (!eventData.WillIndex)
				{
					// A rejected document gets empty text and skips all further work, so indexed
					// stays false.
					document.vDD2XXKca5 = new Zallavio.SearchEngine.Documents.DocumentText(document.Uri, "", "", null, null, null, null, null, null);
				}
				else
				{
					document.ReadText();
					// A leading space is added when needed so the extra text does not join the
					// last word of the document. For example, "foo" becomes " foo", while " foo"
					// is left as it is.
					if (extraText != null && extraText.Length > 0)
					{
						if (!char.IsWhiteSpace(extraText[0]))
						{
							extraText = " " + extraText;
						}
						document.vDD2XXKca5.AppendText(extraText, GetConfiguration());
					}
					// Automatic assignment runs first; the meta values handled below can then
					// replace what it set.
					dataAccess.AutoAssignLocationCategory(document.DocumentRecord, true);
					dataAccess.AutoAssignContentCategory(document.DocumentRecord, true);
					dataAccess.AutoAssignSecurityGroup(document.DocumentRecord, true);
					// Both URIs are registered while document.Uri still holds the original
					// address. After the reassignment below, IsRedirected would return false. Each
					// registration may trigger a flush.
					if (trackUri)
					{
						AddUriAndFlushIfFull(document.Uri.AbsoluteUri);
						if (IsRedirected(document))
						{
							AddUriAndFlushIfFull(document.LastResponseUri.AbsoluteUri);
						}
					}
					// The document is re-addressed to its final response URI, so the catalog
					// stores the redirected address.
					if (IsRedirected(document))
					{
						Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", "Redirection: " + document.Uri.AbsoluteUri + " -> " + document.LastResponseUri.AbsoluteUri + StringLookup.oCI5palCjwQ(140148623 ^ 140178061), GetConfiguration());
						document.Uri = document.LastResponseUri;
					}
					// Values read from the document text take precedence; the document's own
					// category, group and content lists are used only when the matching meta value
					// is null.
					if (document.vDD2XXKca5 != null)
					{
						if (document.vDD2XXKca5.MetaLocationName != null)
						{
							AssignLocationCategory(document.DocumentRecord, document.vDD2XXKca5.MetaLocationName);
						}
						else if (document.LocationCategory != null)
						{
							AssignLocationCategory(document.DocumentRecord, document.LocationCategory.Name);
						}
						if (document.vDD2XXKca5.MetaSecurityGroupNames != null)
						{
							AssignSecurityGroups(document.DocumentRecord, document.vDD2XXKca5.MetaSecurityGroupNames);
						}
						else if (document.SecurityGroups != null && document.SecurityGroups.Count > 0)
						{
							AssignSecurityGroupRecords(document.DocumentRecord, document.SecurityGroups);
						}
						if (document.vDD2XXKca5.MetaContentNames != null)
						{
							AssignContentCategories(document.DocumentRecord, document.vDD2XXKca5.MetaContentNames);
						}
						else if (document.ContentCategories != null && document.ContentCategories.Count > 0)
						{
							AssignContentCategoryRecords(document.DocumentRecord, document.ContentCategories);
						}
						if (document.vDD2XXKca5.MetaCustomData != null)
						{
							document.CustomData = document.vDD2XXKca5.MetaCustomData;
						}
						document.gma2v89h1o();
					}
					// The catalog is built outside the lock; only adding it to the queue and the
					// threshold flush are serialized.
					CatalogInfo catalog = CreateCatalog(document);
					indexed = true;
					lock (this)
					{
						pendingSets.Add(catalog);
						if (pendingSets.Count >= GetConfiguration().qyfUEv9vq7 || !(bufferedCount < GetConfiguration().Eh1U0P48R3))
						{
							FlushPending();
						}
					}
					indexedSize += document.D2W2QTNrKl();
					// The word list is cleared once the catalog has been built from it, which
					// releases the memory before the next document.
					if (document.vDD2XXKca5 != null && document.vDD2XXKca5.Words != null)
					{
						document.vDD2XXKca5.Words.Clear();
					}
					eventNotifier.OnAction(this, new Zallavio.SearchEngine.Events.ActionEventArgs(new Zallavio.SearchEngine.Events.ActionData(document, Zallavio.SearchEngine.Events.ActionName.DocumentIndexed), GetConfiguration()));
				}
			}
			catch (Zallavio.SearchEngine.Documents.ReaderException readerException)
			{
				RaiseReaderExceptionOccurred(readerException, document.Uri);
				Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", "Reader exception while indexing: " + document.Uri.ToString() + "."
					+ readerException.Message + readerException.StackTrace, GetConfiguration());
				ThresholdErrors.ThresholdExceptionBase.ThrowReaderThresholdException(readerException, GetConfiguration());
			}
			catch (Exception exception)
			{
				Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", "Error while indexing: " + document.Uri.ToString() + "."
					+ exception.Message + exception.StackTrace, GetConfiguration());
				throw;
			}
			finally
			{
				// uXZ5tWGtfvs runs on every path, but Dispose below is reached only when no
				// exception leaves the try block.
				document.uXZ5tWGtfvs();
			}
			document.Dispose();
			return indexed;
		}

		/// <summary>
		/// Returns false for the configured start URI and when no response URI exists; otherwise it
		/// compares the requested and final URIs.
		/// </summary>
		private bool IsRedirected(Zallavio.SearchEngine.Documents.Document document)
		{
			if (GetStartUri() != null && document.Uri.AbsoluteUri == GetStartUri())
			{
				return false;
			}
			if (document.LastResponseUri != null)
			{
				return !document.Uri.Equals(document.LastResponseUri);
			}
			return false;
		}

		/// <summary>
		/// The handler is added without a lock. If another thread changes the delegate between the
		/// read and the swap, CompareExchange returns a different value and the loop retries with
		/// that newer delegate.
		/// </summary>
		public void AddReaderExceptionHandler(Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler handler)
		{
			Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler observed = readerExceptionOccurred;
			Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler current;
			do
			{
				current = observed;
				Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler combined = (Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler)Delegate.Combine(current, handler);
				observed = Interlocked.CompareExchange(ref readerExceptionOccurred, combined, current);
			}
			while (observed != current);
		}

		/// <summary>
		/// Uses the same compare-and-retry loop as AddReaderExceptionHandler, removing the handler
		/// instead of combining it.
		/// </summary>
		public void RemoveReaderExceptionHandler(Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler handler)
		{
			Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler observed = readerExceptionOccurred;
			Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler current;
			do
			{
				current = observed;
				Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler remaining = (Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler)Delegate.Remove(current, handler);
				observed = Interlocked.CompareExchange(ref readerExceptionOccurred, remaining, current);
			}
			while (observed != current);
		}

		/// <summary>
		/// Only reader exceptions that wrap a WebException reach subscribers; all others are not
		/// reported through this event.
		/// </summary>
		private void RaiseReaderExceptionOccurred(Zallavio.SearchEngine.Documents.ReaderException exception, Uri uri)
		{
			if (readerExceptionOccurred != null && exception.InnerException is System.Net.WebException)
			{
				System.Net.WebException wex = (System.Net.WebException)exception.InnerException;
				Zallavio.SearchEngine.Documents.ReaderExceptionOccurredEventArgs args = new Zallavio.SearchEngine.Documents.ReaderExceptionOccurredEventArgs(wex, uri);
				readerExceptionOccurred(this, args);
			}
		}

		/// <summary>
		/// A null or empty name falls back to the default category's name. A name with no existing
		/// record creates a new record, which is stored through dataAccess before being assigned.
		/// </summary>
		private void AssignLocationCategory(DocumentRecord record, string name)
		{
			if (name == null || name.Length == 0)
			{
				name = LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name;
			}
			LocationCategoryRecord location = dataAccess.GetLocationCategoryRecord(name);
			if (location == null && name != null && name.Length > 0)
			{
				location = LocationCategoryRecord.CreateLocationCategoryRecord(name, "");
				dataAccess.AddLocation(location);
			}
			record.LocationCategory = location;
		}

		/// <summary>
		/// Empty names leave the record unchanged. Otherwise, null entries and entries flagged
		/// RnJj12ZqZs are removed first; RemoveAt(i--) keeps the next item from being skipped. For
		/// example, in [A, null, B], removing index 1 resets i so that B is checked next. Each name
		/// is then resolved or created, and the default group is never added.
		/// </summary>
		private void AssignSecurityGroups(DocumentRecord record, string[] names)
		{
			SecurityGroupRecord defaultGroup = SecurityGroupRecord.CreateDefaultSecurityGroupRecord();
			if (names == null || names.Length == 0)
			{
				return;
			}
			for (int i = 0; i < record.SecurityGroups.Count; i++)
			{
				if (record.SecurityGroups[i] == null || record.SecurityGroups[i].RnJj12ZqZs)
				{
					record.SecurityGroups.RemoveAt(i--);
				}
			}
			string[] array = names;
			foreach (string text in array)
			{
				SecurityGroupRecord securityGroupRecord = dataAccess.GetSecurityGroupRecord(text);
				if (securityGroupRecord == null && text != null && text.Length > 0)
				{
					securityGroupRecord = SecurityGroupRecord.CreateSecurityGroupRecord(text, "");
					dataAccess.AddSecurityGroup(securityGroupRecord);
				}
				if (!defaultGroup.Equals(securityGroupRecord))
				{
					record.SecurityGroups.Add(securityGroupRecord, true);
				}
			}
		}

		/// <summary>
		/// Two passes size the array exactly. For example, three groups with one null entry yield a
		/// two-element array of names, which is then handed to AssignSecurityGroups.
		/// </summary>
		private void AssignSecurityGroupRecords(DocumentRecord record, Zallavio.SearchEngine.Utils.SecurityGroupRecordList groups)
		{
			if (groups == null)
			{
				return;
			}
			int num = groups.Count;
			for (int i = 0; i < groups.Count; i++)
			{
				if (groups[i] == null)
				{
					num--;
				}
			}
			string[] array = new string[num];
			num = 0;
			for (int j = 0; j < groups.Count; j++)
			{
				if (groups[j] != null)
				{
					array[num++] = groups[j].Name;
				}
			}
			AssignSecurityGroups(record, array);
		}

		/// <summary>
		/// Uses the same two-pass null filtering as AssignSecurityGroupRecords, casting each entry
		/// to ContentCategoryRecord to read its name.
		/// </summary>
		private void AssignContentCategoryRecords(DocumentRecord record, ArrayList categories)
		{
			if (categories == null)
			{
				return;
			}
			int num = categories.Count;
			for (int i = 0; i < categories.Count; i++)
			{
				if (categories[i] == null)
				{
					num--;
				}
			}
			string[] array = new string[num];
			num = 0;
			for (int j = 0; j < categories.Count; j++)
			{
				if (categories[j] != null)
				{
					array[num++] = (categories[j] as ContentCategoryRecord).Name;
				}
			}
			AssignContentCategories(record, array);
		}

		/// <summary>
		/// Mirrors AssignSecurityGroups: it drops null entries and entries flagged wDNJAdX7NL,
		/// creates missing categories and never adds the default category.
		/// </summary>
		private void AssignContentCategories(DocumentRecord record, string[] names)
		{
			ContentCategoryRecord defaultCategory = ContentCategoryRecord.CreateDefaultContentCategoryRecord();
			if (names == null || names.Length == 0)
			{
				return;
			}
			for (int i = 0; i < record.ContentCategories.Count; i++)
			{
				if (record.ContentCategories[i] == null || (record.ContentCategories[i] as ContentCategoryRecord).wDNJAdX7NL)
				{
					record.ContentCategories.RemoveAt(i--);
				}
			}
			string[] array = names;
			foreach (string text in array)
			{
				ContentCategoryRecord contentCategoryRecord = dataAccess.GetContentCategoryRecord(text);
				if (contentCategoryRecord == null && text != null && text.Length > 0)
				{
					contentCategoryRecord = ContentCategoryRecord.CreateContentCategoryRecord(text);
					dataAccess.AddContent(contentCategoryRecord);
				}
				if (!defaultCategory.Equals(contentCategoryRecord))
				{
					record.ContentCategories.Add(contentCategoryRecord);
				}
			}
		}

		/// <summary>
		/// Runs when only URIs are pending, too. In that case MergeRange is called with optimize
		/// false, so no segment is built; the URIs are marked dirty in every segment and the list
		/// is saved. Monitor locks are re-entrant, so callers already holding the lock can call
		/// this.
		/// </summary>
		internal void FlushPending()
		{
			lock (this)
			{
				if (pendingSets.Count > 0 || pendingUris.Count > 0)
				{
					MergeRange(pendingSets, 0, pendingSets.Count, pendingSets.Count > 0);
					MergeSegments(GetConfiguration().qyfUEv9vq7);
				}
			}
		}

		/// <summary>
		/// Processes size bands (lower, upper]. The first band uses lower -1 and upper startSize,
		/// and each next band multiplies upper by pCBUH4nKNX while it stays below R3SUNAhp21. For
		/// example, with a factor of 10, startSize 10 and a maximum of 10000, the bands end at 10,
		/// 100 and 1000. The scan runs from the newest segment backward and stops at the first
		/// segment larger than upper.
		/// </summary>
		private void MergeSegments(int startSize)
		{
			for (long lower = -1L, upper = startSize; upper < GetConfiguration().R3SUNAhp21; lower = upper, upper *= GetConfiguration().pCBUH4nKNX)
			{
				int start = indexSets.Count;
				int end = -1;
				while (--start >= 0)
				{
					CatalogInfo catalog = indexSets[start] as CatalogInfo;
					if (end == -1 && catalog.bBC7Ti43lD() > lower && !(catalog.bBC7Ti43lD() > upper))
					{
						end = start;
					}
					else if (catalog.bBC7Ti43lD() > upper)
					{
						break;
					}
				}
				// After the scan, start is the index just past the last larger segment (or 0), and
				// end is one past the newest in-band segment. If no segment was in band, end
				// becomes 0 and count is not positive, so the method returns.
				start++;
				end++;
				int count = end - start;
				if (count < GetConfiguration().pCBUH4nKNX)
				{
					return;
				}
				bool merged = false;
				while (count >= GetConfiguration().pCBUH4nKNX)
				{
					int mergedSize = MergeRange(indexSets, start, start + GetConfiguration().pCBUH4nKNX, true);
					count -= GetConfiguration().pCBUH4nKNX;
					// A merged segment larger than upper belongs to the next band, which is then
					// examined. Otherwise count is raised again because the merged segment still
					// counts toward this band.
					if (mergedSize > upper)
					{
						start++;
						merged = true;
					}
					else
					{
						count++;
					}
				}
				if (!merged)
				{
					return;
				}
			}
		}

		/// <summary>
		/// When optimize is true, each catalog in [from, to) is opened as a SearchIndexCatalog and
		/// fed to a fresh batch with the next revision. The batch result becomes a new catalog
		/// appended to indexSets. Returns the merged size, which is 0 when optimize is false.
		/// </summary>
		private int MergeRange(SearchIndexSets.IndexSetList sets, int from, int to, bool optimize)
		{
			ArrayList openedAccess = ArrayList.Synchronized(new ArrayList(10));
			CatalogInfo mergedCatalog = null;
			int mergedSize = 0;
			bool completed = false;
			try
			{
				if (optimize)
				{
					Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", "Optimizing index", GetConfiguration());
					currentBatch = new IndexBatch(indexLocation, GetConfiguration(), indexSets.NextRevision());
					for (int i = from; i < to; i++)
					{
						CatalogInfo catalog = sets[i] as CatalogInfo;
						Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("DocumentIndex", "Optimizing: " + catalog.q1T7BWKtAn(), GetConfiguration());
						DocumentAccess.DocumentAccessBase access = new SearchIndexAccess.SearchIndexCatalog(catalog, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);

                        currentBatch.Rbrh7x57yB(access);
                        openedAccess.Add(access);
                    }
				}
				if (optimize)
				{
					mergedSize = currentBatch.dJ9hGwaKCQ();
					mergedCatalog = new CatalogInfo(indexLocation, GetConfiguration(), indexSets.GetRevision(), mergedSize, false);
				}
				if (optimize)
				{
					if (sets == pendingSets)
					{
						indexSets.Add(mergedCatalog);
					}
					else
					{
						// Removing from the end backward keeps the remaining indices valid. For
						// example, from 2 and to 5 removes indices 4, 3 and then 2.
						for (int num2 = to - 1; num2 >= from; num2--)
						{
							indexSets.RemoveAt(num2);
						}
						indexSets.Add(mergedCatalog);
					}
				}
				// URIs are applied after the merged catalog is appended, because ApplyPendingUris
				// treats the last segment as the new one.
				ApplyPendingUris(optimize);
				indexSets.Save();
				completed = true;
			}
			finally
			{
				if (optimize && currentBatch != null)
				{
					currentBatch.EwkhhX4Dkb();
				}
				// The pending list is cleared only after a completed merge over it, so catalogs
				// survive a failed flush.
				if (completed && pendingSets == sets)
				{
					pendingSets.Clear();
				}
			}
			// Reached only when nothing was thrown; the opened accesses are passed to the segment
			// merger here.
			segmentMerger.z9fV0N21hx(openedAccess);
			return mergedSize;
		}

		/// <summary>
		/// Repeatedly merges the newest pCBUH4nKNX segments, or all of them if there are fewer,
		/// until one segment is left that cV87JcZZCd does not flag. For example, with 25 segments
		/// and a factor of 10, the count goes 25, 16, 7 and then 1.
		/// </summary>
		public virtual void CompactSegments()
		{
			lock (this)
			{
				FlushPending();
				while (indexSets.Count > 1 || (indexSets.Count == 1 && (indexSets[0] as CatalogInfo).cV87JcZZCd()))
				{
					int num = indexSets.Count - GetConfiguration().pCBUH4nKNX;
					MergeRange(indexSets, ((num < 0) ? 0 : num), indexSets.Count, true);
				}
			}
		}

		/// <summary>
		/// Does nothing when no URIs are pending, which also leaves registeredUriCount unchanged.
		/// After a merge, the newest segment goes through RemoveSupersededDocuments and all older
		/// segments have the URIs marked dirty. Without a merge, every segment is marked dirty.
		/// Each access is given the segment merger and is closed even on failure.
		/// </summary>
		private void ApplyPendingUris(bool merged)
		{
			if (pendingUris.Count <= 0)
			{
				return;
			}
			if (merged)
			{
				DocumentAccess.DocumentAccessBase access = null;
				try
				{
					access = SearchIndexAccess.SearchIndexCatalog.Create(indexSets[indexSets.Count - 1] as CatalogInfo, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
					access.qDA5tOffoN5(segmentMerger);
					RemoveSupersededDocuments(pendingUris, access);
				}
				finally
				{
					access?.Close();
				}
			}
			int num = indexSets.Count;
			if (merged)
			{
				num--;
			}
			for (int i = 0; i < num; i++)
			{
				DocumentAccess.DocumentAccessBase access = null;
				try
				{
					access = SearchIndexAccess.SearchIndexCatalog.Create(indexSets[i] as CatalogInfo, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
					access.qDA5tOffoN5(segmentMerger);
					MarkUrisDirty(pendingUris, access);
				}
				finally
				{
					access?.Close();
				}
			}
			pendingUris.Clear();
			registeredUriCount = 0;
		}

		/// <summary>
		/// Enumerates a copy of the table, so changes to uris during the loop do not break the
		/// enumeration.
		/// </summary>
		private void MarkUrisDirty(Hashtable uris, DocumentAccess.DocumentAccessBase access)
		{
			IEnumerator enumerator = new Hashtable(uris).GetEnumerator();
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				access.MarkDocumentDirty((string)dictionaryEntry.Key);
			}
		}

		/// <summary>
		/// For each URI, the whole segment is scanned with a new enumerator. Matching records whose
		/// DocumentId is below the stored position are passed to Can5tK6Bn8J, and the scan stops at
		/// the first match at or beyond that position. The enumerators are disposed together after
		/// all URIs are processed.
		/// </summary>
		private void RemoveSupersededDocuments(Hashtable uris, DocumentAccess.DocumentAccessBase access)
        {
            IEnumerator enumerator = new Hashtable(uris).GetEnumerator();
            ArrayList arrayList = new ArrayList(10);
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                string text = (string)dictionaryEntry.Key;
                int num = (dictionaryEntry.Value as Zallavio.Support.PositionedItem).GetPosition();
                Zallavio.SearchEngine.DocumentEnumeration.DocumentEnumerator documents = access.CreateEnumerator();
                try
                {
                    while (documents.MoveNext())
                    {
                        DocumentRecord record = documents.Current as DocumentRecord;
                        if (record.Uri.AbsoluteUri == text)
                        {
                            if (record.DocumentId >= num)
                            {
                                break;
                            }
                            access.Can5tK6Bn8J(record.DocumentId);
                        }
                    }
                }
                finally
                {
                    arrayList.Add(documents);
                }
            }
            foreach (IDisposable item in arrayList)
            {
                item.Dispose();
            }
        }

		/// <summary>
		/// The catalog is written through the session tracker, which is cast to IndexLocation, and
		/// takes the next revision; the inner indexer fills it with this single document.
		/// </summary>
		private CatalogInfo CreateCatalog(Zallavio.SearchEngine.Documents.Document document)
		{
			CatalogInfo catalog = new CatalogInfo((IndexLocation)sessionTracker, GetConfiguration(), indexSets.NextRevision(), false);
			global::SearchIndexing.DocumentIndexer indexer = new global::SearchIndexing.DocumentIndexer(catalog, GetConfiguration());
			indexer.IndexDocument(document);
			return catalog;
		}

		/// <summary>
		/// Only DataSetBasedSource instances are registered. The flag is set after the loop, so if
		/// the loop fails it runs again on the next document.
		/// </summary>
		protected virtual void LoadIndexableSources()
		{
			if (!indexableSourcesLoaded)
			{
				IEnumerator enumerator = dataAccess.GetIndexableSourceRecords().GetEnumerator();
				while (enumerator.MoveNext())
				{
					IndexableSourceRecord indexableSourceRecord = (IndexableSourceRecord)enumerator.Current;
					Zallavio.SearchEngine.Index.IndexableSources.IIndexableSource source = indexableSourceFactory.CreateIndexableSource(GetConfiguration(), indexableSourceRecord);
					if (source is Zallavio.SearchEngine.Index.IndexableSources.DataSetBasedSource)
					{
						Zallavio.SearchEngine.Index.IndexableSources.DataSetBasedSource dataSetSource = (Zallavio.SearchEngine.Index.IndexableSources.DataSetBasedSource)source;
						RegisterDataSetBasedSource(indexableSourceRecord.ID, dataSetSource);
					}
				}
				indexableSourcesLoaded = true;
			}
		}

		/// <summary>
		/// Stores the source under its record ID and replaces any source already registered for
		/// that ID.
		/// </summary>
		public virtual void RegisterDataSetBasedSource(int id, Zallavio.SearchEngine.Index.IndexableSources.DataSetBasedSource source)
		{
			GetConfiguration().nSXUJTJlMR[id] = source;
		}

		/// <summary>
		/// Checks only the URIs pending since the last flush, normalized the same way RegisterUri
		/// normalizes them; committed segments are not searched.
		/// </summary>
		internal bool ContainsUri(string uri)
		{
			return pendingUris.ContainsKey(Zallavio.SearchEngine.Utils.UriTools.OhMRlS9kok(uri, GetConfiguration().URLCaseSensitive));
		}

		/// <summary>
		/// The stored record is looked up by ID when B0TjKJHr95 is set and by URI otherwise; the
		/// lookup also yields its byte offset and file number. The record must exist and its URL
		/// must match under the configured case rule. The write skips 4 bytes, the 2-byte location
		/// ID and tJHU2XYrss 2-byte category IDs. For example, with tJHU2XYrss = 5 it seeks to
		/// start + 16, then writes RE5U8BJMKE() one-byte group IDs, padding with 0, and only when
		/// THJUtAbOAj is at least 2012.
		/// </summary>
		internal void UpdateSecurityGroups(DocumentRecord record)
		{
			long start;
			DocumentRecord documentRecord = (record.B0TjKJHr95 ? documentIndex.KcJ0zDMBoe(record.DocumentId, out start, out int binaryIndex) : documentIndex.iKo0rFvH6x(record.Uri.AbsoluteUri, out start, out binaryIndex));
			AssignSecurityGroupRecords(record, record.SecurityGroups);
			if (documentRecord == null)
			{
				throw new InvalidOperationException("The document#" + record.DocumentId.ToString() + " was not found in the index");
			}
			if (!Zallavio.SearchEngine.Utils.UriTools.bPJRTPVtx0(documentRecord.Uri, record.Uri, GetConfiguration().URLCaseSensitive))
			{
				throw new InvalidOperationException("The document#" + record.DocumentId.ToString() + " was found to has a different URL (" + documentRecord.Uri.AbsoluteUri + " compared to " + record.Uri.AbsoluteUri + ") ");
			}
			using BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(GetConfiguration().IndexDirectory, binaryIndex.ToString() + ".idol"), FileMode.Open, FileAccess.Write));
			binaryWriter.BaseStream.Seek(start + 4 + 2 + 2 * Zallavio.SearchEngine.Configuration.tJHU2XYrss, SeekOrigin.Begin);
			if (GetConfiguration().THJUtAbOAj >= 2012)
			{
				for (int i = 0; i < Zallavio.SearchEngine.Configuration.RE5U8BJMKE(); i++)
				{
					if (i < record.SecurityGroups.Count && record.SecurityGroups[i] != null)
					{
						binaryWriter.Write((byte)record.SecurityGroups[i].ID);
					}
					else
					{
						binaryWriter.Write((byte)0);
					}
				}
			}
		}

		/// <summary>
		/// Needs a non-null LocationCategory on the record. After the same lookup and checks as
		/// UpdateSecurityGroups, it writes the location ID as a short at start + 4, followed by
		/// tJHU2XYrss short category IDs with -1 in empty slots. For example, with 3 slots and one
		/// category of ID 7, it writes 7, -1, -1.
		/// </summary>
		internal void UpdateCategories(DocumentRecord record)
		{
			long start;
			DocumentRecord documentRecord = (record.B0TjKJHr95 ? documentIndex.KcJ0zDMBoe(record.DocumentId, out start, out int binaryIndex) : documentIndex.iKo0rFvH6x(record.Uri.AbsoluteUri, out start, out binaryIndex));
			AssignContentCategoryRecords(record, record.ContentCategories);
			AssignLocationCategory(record, record.LocationCategory.Name);
			if (documentRecord == null)
			{
				throw new InvalidOperationException("The document#" + record.DocumentId.ToString() + " was not found in the index");
			}
			if (!Zallavio.SearchEngine.Utils.UriTools.bPJRTPVtx0(documentRecord.Uri, record.Uri, GetConfiguration().URLCaseSensitive))
			{
				throw new InvalidOperationException("The document#" + record.DocumentId.ToString() + " was found to has a different URL (" + documentRecord.Uri.AbsoluteUri + " compared to " + record.Uri.AbsoluteUri + ") ");
			}
			using BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(GetConfiguration().IndexDirectory, binaryIndex.ToString() + ".idol"), FileMode.Open, FileAccess.Write));
			binaryWriter.BaseStream.Seek(start + 4, SeekOrigin.Begin);
			binaryWriter.Write((short)record.LocationCategory.ID);
			for (int i = 0; i < Zallavio.SearchEngine.Configuration.tJHU2XYrss; i++)
			{
				if (i < record.ContentCategories.Count && record.ContentCategories[i] != null)
				{
					binaryWriter.Write((short)(record.ContentCategories[i] as ContentCategoryRecord).ID);
				}
				else
				{
					binaryWriter.Write((short)(-1));
				}
			}
		}

		public string GetStartUri()
		{
			return startUri;
		}

		public void SetStartUri(string uri)
		{
			startUri = uri;
		}

		/// <summary>
		/// Fills LookupTerms with eleven entries and LookupKeys with ten entries from StringLookup
		/// when the type is first used.
		/// </summary>
		static DocumentIndexer()
		{
			LookupTerms = new string[]
			{
				StringLookup.oCI5palCjwQ(919791143 ^ 919762485),
				StringLookup.oCI5palCjwQ(~-1004856964 ^ 1004828317),
				StringLookup.oCI5palCjwQ(-2132857070 ^ -2132820186),
				StringLookup.oCI5palCjwQ(555145057 ^ 555108129),
				StringLookup.oCI5palCjwQ(-693357650 >> 4 ^ -43363468),
				StringLookup.oCI5palCjwQ(193651655 ^ 193622939),
				StringLookup.oCI5palCjwQ(-539393678 ^ -539422444),
				StringLookup.oCI5palCjwQ(-265127043 ^ -265098483),
				StringLookup.oCI5palCjwQ(-617502640 ^ -617531350),
				StringLookup.oCI5palCjwQ(411931683 ^ 411894951),
				StringLookup.oCI5palCjwQ(1485122322 ^ 1485159324)
			};
			LookupKeys = unchecked(new string[]
			{
				StringLookup.oCI5palCjwQ(-906079175 ^ -906093509),
				StringLookup.oCI5palCjwQ(-1784367522 ^ -1784404282),
				StringLookup.oCI5palCjwQ(-368351175 ^ -368314229),
				StringLookup.oCI5palCjwQ(~-80271079 ^ 80233998),
				StringLookup.oCI5palCjwQ(1992959779 - -2018949166 ^ -283095467),
				StringLookup.oCI5palCjwQ(-617502640 ^ -617531014),
				StringLookup.oCI5palCjwQ(-1694753037 << 6 ^ -1090048640),
				StringLookup.oCI5palCjwQ(-745514869 - -694629418 ^ -50913811),
				StringLookup.oCI5palCjwQ(1652812997 >> 3 ^ 206630124),
				StringLookup.oCI5palCjwQ(-28659448 ^ -28696434)
			});
		}

		/// <summary>
		/// The filter's return value becomes WillIndex before handlers of the IsDocumentToBeIndexed
		/// notification run.
		/// </summary>
		protected internal delegate bool DocumentFilter(Zallavio.SearchEngine.Documents.Document document);
	}
}
