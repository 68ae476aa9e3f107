using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// One page of results of a search (a list of ResultItem), with the total number of matches and the
    /// query words that were left out.
    /// </summary>
    public class SearchResult : ResultItemList
    {
        /// <summary>
        /// The number of documents that match the query (all pages).
        /// </summary>
        public int NumberOfResults { get; set; }

        /// <summary>
        /// Query words left out of the search: stop words and words not in the index lexicon.
        /// </summary>
        public StringList IgnoredWords { get; set; } = new StringList();

        public LiveDataCollection LiveDataSamples { get; set; } = new LiveDataCollection(0);
    }
}
