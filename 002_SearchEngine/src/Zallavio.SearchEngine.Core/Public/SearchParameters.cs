using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Events
{
    /// <summary>The query and options of one search, as passed to the result sorters.</summary>
    public class SearchParameters
    {
        public SearchParameters(string query, SearchOptions searchOptions)
        {
            Query = query;
            SearchOptions = searchOptions;
        }

        public string Query { get; }
        public SearchOptions SearchOptions { get; }
    }
}
