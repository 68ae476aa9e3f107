using System.Collections;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// A source of documents to import into a DocumentIndex (a web site, a folder, a database or a DataSet provider).
    /// </summary>
    internal interface IIndexableSource
    {
        IndexableSourceRecord IndexableSourceRecord { get; }

        /// <summary>Imports the documents of the source into the index; returns the documents that were indexed.</summary>
        ArrayList Import(DocumentIndex index);
    }
}
