/*
 * Presents several index readers, one per slice, as a single reader with one global document id
 * space. AggregateInvertedIndex gives each slice a starting offset equal to the sum of the id
 * limits before it. Per-id calls find the slice with a binary search over those offsets, subtract
 * its offset before delegating, and add it back to the DocumentId of any record returned. Lexicon
 * lookups and id lists are gathered from every slice. NumDocs is summed once and cached until a
 * deletion, and flushing, closing and deleter assignment are forwarded to each slice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index
{
    internal class MultipleSliceReader : IndexReader
    {
        private IndexReader[] _arrAggregates;
        private int[] _offset;
        private Hashtable _locCache;
        private int _count;
        private int _qrGenDbSize;

        internal override LexiconEntry[] LookupExact(string wildcard)
        {
            ArrayList matches = new ArrayList(_arrAggregates.Length);
            for (int i = 0; i < _arrAggregates.Length; i++)
            {
                LexiconEntry[] found = _arrAggregates[i].LookupExact(wildcard);
                if (found != null) matches.AddRange(found);
            }
            // Returns null instead of an empty array when no slice has a match, the same result a
            // single slice gives.
            if (matches.Count == 0) return null;
            return (LexiconEntry[])matches.ToArray(typeof(LexiconEntry));
        }

        internal override LexiconEntry[] LookupPrefix(string regex)
        {
            ArrayList matches = new ArrayList(_arrAggregates.Length);
            for (int i = 0; i < _arrAggregates.Length; i++)
            {
                LexiconEntry[] found = _arrAggregates[i].LookupPrefix(regex);
                if (found != null) matches.AddRange(found);
            }
            if (matches.Count == 0) return null;
            return (LexiconEntry[])matches.ToArray(typeof(LexiconEntry));
        }

        internal override Directory GetStorage()
        {
            if (_arrAggregates.Length > 0)
            return _arrAggregates[0].GetStorage();
            return null;
        }

        internal override ArrayList GetDocumentIds()
        {
            // Concatenates each slice's ids as that slice returns them; no offset is added here.
            ArrayList list = new ArrayList();
            for (int i = 0; i < _arrAggregates.Length; i++)
                list.AddRange(_arrAggregates[i].GetDocumentIds());            
            return list;
        }

        internal override IntList FilterDocumentIds(int id, ArrayList entries)
        {
            // The slice is chosen by the global id, and that same id is forwarded unchanged.
            int index = GetIndexOfAggregate(id);            
            return _arrAggregates[index].FilterDocumentIds(id, entries);
        }

        internal override Hashtable ResolveEntries(int id, IntList errorsEncountered)
        {
            int index = GetIndexOfAggregate(id);
            return _arrAggregates[index].ResolveEntries(id, errorsEncountered);
        }

        internal override Hashtable ResolveDocuments(Hashtable foundIdf, ICollection ids, int idOffset, string locationIdField)
        {            
            //sort ids so that they are grouped by sub index
            ArrayList[] arrLists = new ArrayList[_arrAggregates.Length];
            // Each id goes into the bucket of its slice. Buckets of slices with no requested ids
            // stay null and are skipped below.
            foreach (int id in ids)
            {
                int index = GetIndexOfAggregate(id);
                if (arrLists[index] == null)
                    arrLists[index] = new ArrayList();
                arrLists[index].Add(id);
            }

            Hashtable retval = new Hashtable();
            for (int i = 0; i < _arrAggregates.Length; i++)
            {
                if (arrLists[i] != null)
                {
                    // The slice receives its own starting offset as idOffset, alongside the global
                    // ids.
                    Hashtable subhashtable = _arrAggregates[i].ResolveDocuments(
                        foundIdf, arrLists[i], _offset[i],
                        locationIdField);
                    foreach (int docIdGlobal in arrLists[i])
                    {
                        // The result is keyed by global id. An id the slice left out gets a null
                        // value, and a duplicate id in ids makes Add throw.
                        retval.Add(docIdGlobal, subhashtable[docIdGlobal]);
                    }
                }                    
            }
            return retval;
        }

        internal override IndexReader Clone()
        {
            throw new Exception("Cloning not supported for wrapped indexes");
        }

        public MultipleSliceReader(SliceCollection wrapping,
            XmlLocationTable additionalLocationsTable, XmlContentTable xct,
            XmlSecurityGroupTable securityGroupTable) : base()           
        {
            _locCache = Hashtable.Synchronized(new Hashtable());
            _count = 0;
            _qrGenDbSize = -1;
            SliceReader[] temp = new SliceReader[wrapping.Count];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = new SliceReader(wrapping[i] as
                    Slice, additionalLocationsTable, xct, securityGroupTable);
            }
            // This local shadows the field; AggregateInvertedIndex is what stores the array in the
            // field.
            IndexReader[] _arrAggregates = temp;
            AggregateInvertedIndex(_arrAggregates);
        }

        public MultipleSliceReader(IndexReader[] _arrAggregates)
            : base()               
        {
            _locCache = Hashtable.Synchronized(new Hashtable());
            _count = 0;
            _qrGenDbSize = -1;
            AggregateInvertedIndex(_arrAggregates);
        }

        /// <summary>
        /// Expects _count to be 0 on entry, which both constructors ensure. With id limits 100, 0
        /// and 50, the offsets become 0, 100, 100 and 150, and _count becomes 150.
        /// </summary>
        private void AggregateInvertedIndex(IndexReader[] _arrAggregates)
        {
            this._arrAggregates = _arrAggregates;
            this._offset = new int[_arrAggregates.Length + 1];
            for (int i = 0; i < _arrAggregates.Length; i++)
            {
                _offset[i] = _count;
                _count += _arrAggregates[i].GetDocumentIdLimit();
            }
            _offset[_arrAggregates.Length] = _count;
        }

        public override DocumentEnumerator GetDocumentEnumerator()
        {
            return new CompositeEnumerator(_arrAggregates);
        }

        internal override DocumentRecord GetDocument(int id)
        {
            long fp;
            int length;

            return GetDocument(id, out fp, out length);
        }

        internal override DocumentRecord GetDocument(string filename)
        {
            long fp;
            int length;

            return GetDocument(filename, out fp, out length);
        }

        internal override DocumentRecord GetDocument(string filename, out long filePosition, out int length)
        {
            DocumentRecord dr;
            int i = 0;
            do
            {
                // Slices are tried in order, and the first one that knows the filename wins. The
                // out values come from the last slice queried.
                dr = _arrAggregates[i++].GetDocument(filename, out filePosition,out length);
            } while (dr == null && i<_arrAggregates.Length);
            
            //need to add offset to docid of this dr, because is was return from ind of the
            //subindex including only 1 xda:
            if (dr!=null) dr.DocumentId += _offset[--i];
            return dr;
        }
        
        internal override DocumentRecord GetDocumentById(int id)
        {
            int i = GetIndexOfAggregate(id);
            // Converts to the slice's local id: with offsets 0, 100 and 150, global id 120 becomes
            // local id 20 in slice 1.
            DocumentRecord result = _arrAggregates[i].GetDocumentById(id - _offset[i]);            
            if (result != null) result.DocumentId += _offset[i];
            return result;
        }

        internal override DocumentRecord GetDocument(int id, out long filePosition, out int length)
        {
            int i = GetIndexOfAggregate(id);
            DocumentRecord result = _arrAggregates[i].GetDocument(id - _offset[i], out filePosition, out length);
            if (result != null) result.DocumentId += _offset[i];
            return result;
        }

        public override int NumDocs()
        {
            lock (this)
            {
                // -1 marks the cached total as stale; the sum is computed under the lock on first
                // use.
                if (_qrGenDbSize == -1)
                {
                    int count = 0;
                    for (int i = 0; i < _arrAggregates.Length; i++)
                        count += _arrAggregates[i].NumDocs();
                    _qrGenDbSize = count;
                }
                return _qrGenDbSize;
            }            
        }

        public override int GetDocumentIdLimit()
        {
            return _count;
        }

        internal override bool IsDocumentDeleted(int docId)
        {
            int i = GetIndexOfAggregate(docId);
            return _arrAggregates[i].IsDocumentDeleted(docId - _offset[i]);
        }

        internal override bool HasDeletedDocuments()
        {
            for (int i = 0; i < _arrAggregates.Length; i++)
            if (_arrAggregates[i].HasDeletedDocuments()) return true;
            return false;
        }

        protected internal override void DeleteDocument(int docId)
        {
            // Invalidates the cached NumDocs total so the next call sums the slices again.
            _qrGenDbSize = -1;
            int i = GetIndexOfAggregate(docId);
            _arrAggregates[i].DeleteDocument(docId - _offset[i]);
        }
        
        /// <summary>
        /// Returns the index of the slice whose id range contains docId. That is either an exact
        /// hit on a starting offset or, otherwise, last, the highest slice whose offset is below
        /// docId. Ids at or above _count map to the last slice, and negative ids give -1.
        /// </summary>
        private int GetIndexOfAggregate(int docId)
        {
            int first = 0;
            int last = _arrAggregates.Length - 1;
            int middle;

            while (first <= last)
            {
                middle = (first + last) >> 1;
                int value = _offset[middle];
                if (docId < value)
                    last = middle - 1;
                else if (docId > value)
                    first = middle + 1;
                else
                {
                    // An empty slice shares its start with the next slice, so the scan moves to
                    // the last slice starting there. With offsets 0, 100, 100 and 150, id 100
                    // first matches slice 1 and is moved to slice 2, which holds it.
                    while (middle + 1 < _arrAggregates.Length && _offset[middle + 1] == value) { middle++;}
                    return middle;
                }                                   
            }
            return last;
        }

        internal override WordCursor CreateLocator()
        {
            // Passes the slice readers together with the offset table, the same pair CreateSeeker
            // uses.
            return new MultiWordCursor(_arrAggregates, _offset); 
        }

        internal override IPostingList CreateWordSeeker()
        {
            // The base CreateWordSeeker(Word) calls this overload, so it throws here as well.
            throw new NotSupportedException();
        }

        internal override IWordPositions CreateSeeker()
        {
            return new CompositeSeeker(_arrAggregates, _offset);
        }

        internal override void SetDeleter(IndexFileDeleter wordMap)
        {
            this.WordMap = wordMap;
            // Every slice gets the same deleter as this reader.
            for (int i = 0; i < _arrAggregates.Length; i++)
                _arrAggregates[i].SetDeleter(wordMap);
        }

        internal override void Flush()
        {
			for (int i = 0; i < _arrAggregates.Length; i++)
			_arrAggregates[i].Flush();
        }
        
        internal override void Close()
        {
            // Overrides the base Close, so no Flush or Storage.Close happens at this level. Each
            // slice's Close runs instead, under the same lock NumDocs uses.
            lock (this)
            {
                for (int i = 0; i < _arrAggregates.Length; i++)
                    _arrAggregates[i].Close();
            }
        }
    }
}
