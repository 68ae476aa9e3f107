namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Options for what source auto complete can show suggestions from.
    /// </summary>
    public enum AutoCompleteSuggestionSource
    {
        /// <summary>
        /// Suggestions show only the most-common words from within your index, which you can customize in the web.config. 
        /// </summary>
        IndexLexicon =1,

        /// <summary>
        /// Suggestions show only from a list of the most popular searches your visitors have made.
        /// </summary>
        PopularSearches = 2,

        /// <summary>
        /// Combines the PopularSearches and IndexLexicon, for ranked suggestions that are both from popular searches and most-common words in your index.
        /// </summary>
        PopularSearchesAndLexicon=3,
    }
}
