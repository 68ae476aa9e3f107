/*
 * Walks the documents of several index readers one reader after another as a single sequence,
 * shifting each record's DocumentId into one global id range. The constructor takes an enumerator
 * from every reader and builds cumulative starting offsets from their GetDocumentIdLimit values.
 * MoveNext drains the active enumerator, then advances enumIndex to the next one, and the position
 * properties read from whichever enumerator is active.
 */
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
    internal class CompositeEnumerator : DocumentEnumerator
    {
        private DocumentRecord _drCurrent;
        private int[] _offset;
        private DocumentEnumerator[] _enumerators;
        private int enumIndex;

        public CompositeEnumerator(IndexReader[] _arrAggregates)
            : base(null)
        {
            _drCurrent = null;
            enumIndex = 0;

            _enumerators = new DocumentEnumerator[_arrAggregates.Length];
            for (int i = 0; i < _arrAggregates.Length; i++)
                _enumerators[i] = _arrAggregates[i].GetDocumentEnumerator();
            
            int c = 0;
            // One extra slot holds the total after the loop: with limits 10 and 5 the offsets are
            // 0, 10 and 15.
            this._offset = new int[_arrAggregates.Length + 1];
            for (int i = 0; i < _arrAggregates.Length; i++)
            {
                _offset[i] = c;
                c += _arrAggregates[i].GetDocumentIdLimit();
            }
            _offset[_arrAggregates.Length] = c;

            Reset();
        }
        
        public override void Close()
        {
            foreach (DocumentEnumerator e in _enumerators) e.Close();
        }

        public override long CurrentDocStreamStartPosition
        {
            get { return _enumerators[enumIndex].CurrentDocStreamStartPosition; }
        }

        public override int CurrentSliceId
        {
            get { return _enumerators[enumIndex].CurrentSliceId; }
        }

        public override object Current
        {
            get { return _drCurrent; }
        }

        public override bool MoveNext()
        {
            if (enumIndex < _enumerators.Length)
            {
                if (!_enumerators[enumIndex].MoveNext())
                {
                    enumIndex++;
                    // Recursing skips any enumerator that yields nothing, so empty readers add no
                    // records.
                    return MoveNext();
                }
                else
                {
                    _drCurrent = _enumerators[enumIndex].Current as DocumentRecord;
                    // This changes the record the sub-enumerator handed out. With the offsets
                    // above, local id 3 from the second reader becomes 13.
                    _drCurrent.DocumentId += _offset[enumIndex];
                    return true;
                }
            }
            else
                return false;
        }

        public override void Reset()
        {
            enumIndex = 0;
            foreach (DocumentEnumerator e in _enumerators) e.Reset();
        }
    }

}
