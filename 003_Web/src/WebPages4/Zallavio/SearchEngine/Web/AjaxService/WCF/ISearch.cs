/*
 * Declares the search service contract: paged, filtered and sorted results for a query, preview
 * text, auto-complete suggestions, location and content categories, and a search cloud of queries.
 * Each operation returns a wrapper type. Four of the five take the index directory as their first
 * argument, and options such as the spelling suggestion source and the filter load level are
 * passed as strings.
 */
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Suggestions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using System.Web;

namespace Zallavio.SearchEngine.Web.AjaxService.WCF
{
    public interface ISearch
    {
		SearchResultWrapper GetResults(string indexDirectory, string query, int resultPage, int resultsPerPage, string locationName, string[] contentNames, FilterCollection filterCollection, string[] securityGroupNames, string sortBy, string language, string customDictionaryPath, string spellingSuggestionSource, string filterLoadLevel);
		StringWrapper GetPreviewText(string indexDirectory, string u, int p, int mx);
        SuggestionPairListWrapper GetAutoComplete(bool hd, string id, string n, string p, string q, string s, bool tl);
		CategoryListWrapper GetLocationAndContentCategories(string indexDirectory);
		SearchCloudWrapper GetSearchCloud(string indexDirectory, int numberOfQueries);
	}
}
