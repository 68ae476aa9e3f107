using System;
using System.Collections;

namespace Zallavio.SearchEngine.Index
{
    /// <summary> Simple enumerator for the DocumentIndex object.  Enumerates each DocumentRecord object found in
    /// the document index.</summary>

    internal class DocumentEnumerator : System.Collections.IEnumerator, IDisposable
    {
        /// <summary>
        /// Reader which provides serial access to the documents.
        /// </summary>
        private DReader reader;

        /// <summary>
        /// Closes the underlying document reader which is used to read documents in
        /// serially from the index (similar to a database cursor).
        /// </summary>
        public virtual void Close()
        {
            reader.Close();
        }

        /// <summary>
        /// Document record referenced by current enumerator position.
        /// </summary>
        private Zallavio.SearchEngine.DataAccess.DocumentRecord rec = null;

        /// <summary>
        /// Creates the enumerator when provided with a DocumentReader
        /// </summary>
        /// <param name="reader">Reader which provides access to serial inputs.</param>
        public DocumentEnumerator(DReader reader)
        {
            if (reader != null)
            {
                this.reader = reader.Clone();
                Reset();
            }
        }

        /// <summary>
        /// DEBUGGING PURPOSES ONLY
        /// </summary>
        public virtual long CurrentDocStreamStartPosition
        {
            get
            {
                return docStartPos;
            }
        }
        /// <summary>
        /// DEBUGGING PURPOSES ONLY - gets the id of the index slice the document currently being enumerated belongs to.
        /// </summary>
        public virtual int CurrentSliceId
        {
            get
            {
                return reader.SliceId;
            }
        }
        
        /// <summary>
        /// Gets the object at the current position
        /// </summary>
        public virtual object Current
        {
            get
            {
                return rec;
            }
        }

        //implementation of IEnumerator interface

        /// <summary>
        /// Advances the enumerator to the next element in the collection.
        /// </summary>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
        /// </returns>
        public virtual bool MoveNext()
        {
            docStartPos = reader.StreamPosition;
            rec = reader.GetNextDocument();
            return (rec != null);
        }

        /// <summary>
        /// Resets the enumerator back to the start of the internal serial 
        /// document reader access.
        /// </summary>
        public virtual void  Reset()
        {
            reader.Reset();
        }

        private long docStartPos;

        public void Dispose()
        {
            Close();
        }
    }

}
