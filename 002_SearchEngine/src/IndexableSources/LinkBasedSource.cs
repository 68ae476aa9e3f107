using System.Collections;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// A source whose documents are found by following links or folders (a web site or a file system folder).
    /// </summary>
    internal abstract class LinkBasedSource : IIndexableSource
    {
        /// <summary>Called for each document found; returns false to stop the walk.</summary>
        internal delegate bool DocumentHandler(Document document);

        protected Configuration configuration;
        protected IndexableSourceRecord record;

        protected LinkBasedSource(Configuration configuration, IndexableSourceRecord record)
        {
            this.configuration = configuration;
            this.record = record;
        }

        public IndexableSourceRecord IndexableSourceRecord
        {
            get { return record; }
        }

        public ArrayList Import(DocumentIndex index)
        {
            ArrayList imported = new ArrayList();
            Walk(index, delegate(Document document)
            {
                if (index.ImportDocument(document))
                    imported.Add(document);
                return true;
            });
            return imported;
        }

        /// <summary>Finds the documents of the source, one after the other, until the handler or a Cancel stops it.</summary>
        internal abstract void Walk(DocumentIndex index, DocumentHandler handler);
    }
}
