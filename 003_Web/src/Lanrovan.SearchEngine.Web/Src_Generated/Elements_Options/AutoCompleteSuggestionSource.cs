namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// The type of autocomplete suggestions.
    /// </summary>
	public enum AutoCompleteSuggestionSource
	{
		/// <summary>
        /// Suggestions from the index lexicon files
        /// </summary>
		IndexLexicon=1,

        /// <summary>
        /// Suggestions from popular searches file
        /// </summary>
		PopularSearches,

        /// <summary>
        /// Suggestions from both sources
        /// </summary>
		PopularSearchesAndLexicon

	}
}
