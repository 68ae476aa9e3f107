using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DocumentEnumeration;
using bNmm15VbFNC892NxXmA;
using PostingLists;
using knPgiAVwleBA8HayUag;
using prQWBBE1Rhdhu0NePV5;
using Qv3vbqVghrIq6ZKxDhR;
using rLfQtQmkPLVjwgppBE5;

namespace DocumentAccess
{
    internal abstract class DocumentAccessBase : IDisposable
    {


        protected IndexLocation Storage;
        internal SegmentMerger WordMap;
        protected bool ReadOnly;
        protected bool Exclusive;

        internal abstract DocumentAccessBase Clone();

        internal abstract void Flush();

        public abstract DocumentEnumerator CreateEnumerator();

        internal abstract DocumentRecord GetDocument(int id);

        internal abstract DocumentRecord GetDocument(string filename);

        internal abstract DocumentRecord GetDocument(string filename, out long filePosition, out int length);

        internal abstract DocumentRecord GetDocumentById(int id);

        internal abstract DocumentRecord GetDocument(int id, out long filePosition, out int length);

        protected internal abstract void MarkIdDirty(int docId);

        internal abstract IPostingList CreateWordSeeker();

        internal abstract IPostingIterator CreateSeeker();

        internal abstract bool HasDeletedDocuments();

        internal abstract bool IsDocumentDeleted(int docId);

        public abstract int GetDocumentIdLimit();

        internal abstract DocumentId CreateLocator();

        internal abstract PostingOffsets[] LookupExact(string wildcard);

        internal abstract PostingOffsets[] LookupPrefix(string regex);

        public abstract int GetDocumentCount();

        internal abstract ArrayList GetDocumentIds();

        internal abstract IntList FilterDocumentIds(int id, ArrayList entries);

        internal abstract Hashtable ResolveDocuments(Hashtable foundIdf, ICollection ids, int idOffset, string locationIdField);

        internal abstract Hashtable ResolveEntries(int id, IntList errorsEncountered);

        internal virtual IndexLocation GetStorage()
		{
			return Storage;
		}
        
        internal virtual void Close()
		{
			Flush();
			Storage.Close(); }
		
		internal virtual void Initialize(IndexLocation storage, bool exclusive, bool readOnly)
		{
			this.Storage = storage;
            this.ReadOnly = readOnly;
			this.Exclusive = exclusive;
		}
		
		internal virtual void SetWordMap(SegmentMerger wordMap)
		{
			this.WordMap = wordMap;
		}

		internal void MarkDocumentDirty(string filename)
		{ 
			DocumentRecord doc = GetDocument(filename);
			if (doc != null) MarkRecordDirty(doc); 
		}
		
		protected void MarkRecordDirty(DocumentRecord doc)
		{
            MarkIdDirty(doc.DocumentId);
		}

        internal virtual IPostingList CreateWordSeeker(Word items)
        {
            IPostingList postingsList = CreateWordSeeker();
            postingsList.Seek(items);
            return postingsList;
        }

        internal IPostingIterator CreateSeekerFor(Word item)
        {
            IPostingIterator postingsList = CreateSeeker();
            ((IPostingList)postingsList).Seek(item);
            return postingsList;
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose of all the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
        #endregion
    }
}
