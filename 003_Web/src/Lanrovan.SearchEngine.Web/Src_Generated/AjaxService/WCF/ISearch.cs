namespace Zallavio.SearchEngine.Web.AjaxService.WCF
{
    using System.Web;
    using Zallavio.SearchEngine;
    using Zallavio.SearchEngine.Common;
    using Zallavio.SearchEngine.Search;
    using Zallavio.SearchEngine.Suggestions;
    using Zallavio.SearchEngine.Web;
    using Zallavio.SearchEngine.Web.Common;
    using Zallavio.SearchEngine.Web.AjaxService;

    /// <summary>
    /// The interface used to implement WCF services for searching.
    /// </summary>
    public interface ISearch
    {
        /// <summary>
        /// Gets search results as SearchResultWrapper, which can be serialized
        /// </summary>
		SearchResultWrapper GetResults(string indexDirectory, string query, int resultPage, int resultsPerPage, string locationName, string[] contentNames, Zallavio.SearchEngine.Search.FilterCollection filterCollection, string[] securityGroupNames, string sortBy, string language, string customDictionaryPath, string spellingSuggestionSource, string filterLoadLevel);

        /// <summary>
        /// Accesses the databases to get the preview text
        /// </summary>
		StringWrapper GetPreviewText(string indexDirectory, string u, int p, int mx);

        /// <summary>
        /// Gets autocomplete query suggestions from popular searches database.
        /// </summary>
		SuggestionPairListWrapper GetAutoComplete(bool hd, string id, string n, string p, string q, string s, bool tl);

        /// <summary>
        /// Gets locations and subtypes
        /// </summary>
		CategoryListWrapper GetLocationAndContentCategories(string indexDirectory);
		
        /// <summary>
        /// Gets the search cloud
        /// </summary>
		SearchCloudWrapper GetSearchCloud(string indexDirectory, int numberOfQueries);
    }
}
