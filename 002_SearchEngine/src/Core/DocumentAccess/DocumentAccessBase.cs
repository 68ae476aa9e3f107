/*
 * Abstract base for index readers: subclasses supply document lookup, deletion, lexicon and
 * posting access. The base holds the storage Directory and the flags set by Initialize, and the
 * deleter set by SetDeleter. Initialize must run before GetStorage or Close, since Close flushes
 * and then closes Storage. Deleting by filename resolves the record first and then deletes by its
 * DocumentId. The Word overloads create a seeker and call Seek on it with the word before
 * returning it. Dispose simply forwards to Close.
 */
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index
{
    internal abstract class IndexReader : IDisposable
    {


        protected Directory Storage;
        internal IndexFileDeleter WordMap;
        protected bool ReadOnly;
        protected bool Exclusive;

        internal abstract IndexReader Clone();

        internal abstract void Flush();

        public abstract DocumentEnumerator GetDocumentEnumerator();

        internal abstract DocumentRecord GetDocument(int id);

        internal abstract DocumentRecord GetDocument(string filename);

        internal abstract DocumentRecord GetDocument(string filename, out long filePosition, out int sliceId);

        internal abstract DocumentRecord GetDocumentById(int id);

        internal abstract DocumentRecord GetDocument(int id, out long filePosition, out int sliceId);

        protected internal abstract void DeleteDocument(int docId);

        internal abstract IPostingList CreateWordSeeker();

        internal abstract IWordPositions CreateSeeker();

        internal abstract bool HasDeletedDocuments();

        internal abstract bool IsDocumentDeleted(int docId);

        public abstract int GetDocumentIdLimit();

        internal abstract WordCursor CreateLocator();

        internal abstract LexiconEntry[] LookupExact(string wildcard);

        internal abstract LexiconEntry[] LookupPrefix(string regex);

        public abstract int NumDocs();

        internal abstract ArrayList GetDocumentIds();

        internal abstract IntList FilterDocumentIds(int id, ArrayList entries);

        internal abstract Hashtable ResolveDocuments(Hashtable foundIdf, ICollection ids, int idOffset, string locationIdField);

        internal abstract Hashtable ResolveEntries(int id, IntList errorsEncountered);

        internal virtual Directory GetStorage()
		{
			return Storage;
		}
        
        internal virtual void Close()
		{
			Flush();
			// Flush runs first so pending changes reach the storage while it is still open.
			Storage.Close(); }
		
		internal virtual void Initialize(Directory storage, bool exclusive, bool readOnly)
		{
			this.Storage = storage;
            this.ReadOnly = readOnly;
			this.Exclusive = exclusive;
		}
		
		internal virtual void SetDeleter(IndexFileDeleter wordMap)
		{
			this.WordMap = wordMap;
		}

		internal void DeleteDocument(string filename)
		{ 
			DocumentRecord doc = GetDocument(filename);
			// An unknown filename yields no record, and nothing is deleted.
			if (doc != null) MarkRecordDirty(doc); 
		}
		
		protected void MarkRecordDirty(DocumentRecord doc)
		{
            DeleteDocument(doc.DocumentId);
		}

        internal virtual IPostingList CreateWordSeeker(Word items)
        {
            // This relies on the parameterless overload, so a subclass that throws there makes
            // this overload throw too.
            IPostingList postingsList = CreateWordSeeker();
            postingsList.Seek(items);
            return postingsList;
        }

        internal IWordPositions CreateSeekerFor(Word item)
        {
            IWordPositions postingsList = CreateSeeker();
            postingsList.Seek(item);
            return postingsList;
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose of all the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Lets a using block close the reader.
            Close();
        }
        #endregion
    }
}
