using Zallavio.SearchEngine.Events;
using Zallavio.SearchEngine.Search;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Utilit object for adding GetSuggestions functionality to a webserice, say for use in the SearchBox Control.
    /// </summary>
    public class SearchBoxAutoCompleteHelper
    {
        private SuggestionResultPair.Comparer resultComparer = new SuggestionResultPair.Comparer();

        private string[] segments;
        /// <summary>
        /// The last query that GetSuggestions() was given. Split into an array, the first element contains the complete words in the query, and the second element contains the incomplete word (i.e. the last word), if there is one.
        /// </summary>
        public string[] Segments
        {
            get { return segments; }
        }

        private string query;
        /// <summary>
        /// The last query that GetSuggestions() method was given. In Unparsed form.
        /// </summary>
        public string Query
        {
            get { return query; }
        }

        /// <summary>
        /// Returns list of suggestions from query processed so far.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="indexDir"></param>
        /// <param name="calculateNumberOfResults">Whether to query the search index to calculate how many pages will be found by each suggestion.</param>
        /// <param name="numberOfSuggestionQueriesToFind">How many suggested queries to find in the search index.</param>
        /// <param name="plugin">Whether to fire events for plugins</param>
        /// <param name="cache">The cache to find Configuration file in (for plugins)</param>
        /// <param name="source">Where to retreive suggestions from (enumerated type).</param>
        /// <param name="hideNoResulters">Whether to filter out suggestions that have no results.</param>
        /// <param name="iconfig">For fetching web.config app settings. Should be obtained from DI on controller constructor.</param>
        /// <param name="hostingEnvironment">For getting application content path. Should be obtained from DI on controller constructor.</param>
        /// <returns>List of suggestions gathered from index, that match text provided.</returns>
        public virtual ArrayList GetSuggestions(string text, string indexDir, bool calculateNumberOfResults, byte numberOfSuggestionQueriesToFind, string plugin, ICache cache, AutoCompleteSuggestionSource source, bool hideNoResulters, Microsoft.Extensions.Configuration.IConfiguration iconfig, IHostingEnvironment hostingEnvironment)
        {
            //retrieve configuration
            Configuration config;
            if (cache != null && plugin != null && plugin == "1")
            {
                config = SearchResultPreviewHelper.GetCachedConfig(cache, indexDir);
            }
            else
            {
                config = new Configuration();
                config.IndexDirectory = indexDir;
            }

            //create new suggestions arraylist
            ArrayList suggestions = new ArrayList();
            SearchAgent sa = new SearchAgent("", config);

            string[] q = GetQuerySegments(text);
            this.segments = q;
            this.query = text;

            ArrayList suggestedQueries = new ArrayList();
            bool addingIndexLexiconToMostPopularSearches = false;
            if (source == AutoCompleteSuggestionSource.PopularSearches | source == AutoCompleteSuggestionSource.PopularSearchesAndLexicon)
            {
                AutoCompletePopularSearchHelper helper = new AutoCompletePopularSearchHelper(cache,config.IndexDirectory, iconfig, hostingEnvironment);
                helper.FillQueries(suggestedQueries,text,numberOfSuggestionQueriesToFind);

                if (source == AutoCompleteSuggestionSource.PopularSearchesAndLexicon && suggestedQueries.Count < numberOfSuggestionQueriesToFind * 0.75)
                {
                    addingIndexLexiconToMostPopularSearches = true;
                }
            }

            if (source == AutoCompleteSuggestionSource.IndexLexicon | addingIndexLexiconToMostPopularSearches)
            {
                ArrayList lexiconQueries = sa.GetSearchQuerySuggestions(q[1], numberOfSuggestionQueriesToFind - suggestedQueries.Count);
                foreach (string s in lexiconQueries)
                    if (s.Length <= config.AutoCompleteSuggestionWordMaxLength && (!addingIndexLexiconToMostPopularSearches || !suggestedQueries.Contains(q[0] + s)))
                        suggestedQueries.Add(q[0] + s);
            }

            //Searches for possible results

            ArrayList numberOfResults = null;
            if (calculateNumberOfResults | hideNoResulters)
                numberOfResults = sa.GetNumberOfResults(suggestedQueries);

            if (hideNoResulters)
            {
                int n;
                for (int i = numberOfResults.Count - 1; i >= 0; i--)
                {
                    n = (int)numberOfResults[i];
                    if (n <= 0 && i < suggestedQueries.Count)
                    {
                        suggestedQueries.RemoveAt(i); //remove the suggestedQuery for which there are no results
                        numberOfResults.RemoveAt(i);
                    }
                }
            }

            int j = 0;
            foreach (string s in suggestedQueries)
            {
                if (numberOfResults == null | !calculateNumberOfResults)
                    suggestions.Add(new SuggestionResultPair(s.ToLower(), -1));
                else
                    suggestions.Add(new SuggestionResultPair(s.ToLower(), (int)numberOfResults[j]));
                j++;
            }

            if (calculateNumberOfResults && (source == AutoCompleteSuggestionSource.IndexLexicon | addingIndexLexiconToMostPopularSearches))
                suggestions.Sort(resultComparer); //sort with most results first

            if (plugin != null && plugin == "1")
            {
                CentralizedInternalEventNotifier cien = new CentralizedInternalEventNotifier();
                cien.Register(config.CentralEventDispatcher);
                cien.OnAction(this, new ActionEventArgs(new ActionData(suggestions, ActionName.GotSuggestionQueries), config));
            }

            return suggestions;
        }

        /// <summary>
        /// Get query split into two segments - last incomplete word
        /// </summary>
        /// <param name="t">the query </param>
        /// <returns>string[], index 0 = complete words in search box, index 1 = current word user is typing</returns>
        private string[] GetQuerySegments(string t)
        {
            string s = t.Trim();
            s = s.Replace("\"", "");
            int lastSpace = s.LastIndexOf(' ');
            if (lastSpace > 0) return new string[] { s.Substring(0, lastSpace + 1), s.Substring(lastSpace + 1) };
            else return new string[] { "", s };
        }
    }

    /// <summary>
    /// Denotes query associated with no. of possible results from search
    /// </summary>
    public class SuggestionResultPair
    {
        private String query;
        private int numberOfResults;
        public override string ToString()
        {
            return Query + "|" + NumberOfResults.ToString();
        }
        public string Query
        {
            get
            {
                return query;
            }
            private set
            {
                query = value;
            }
        }
        public int NumberOfResults
        {
            get
            {
                return numberOfResults;
            }
            private set
            {
                numberOfResults = value;
            }
        }
        public SuggestionResultPair(string query, int numberOfResults)
        {
            this.query = query;
            this.numberOfResults = numberOfResults;
        }
        public class Comparer : IComparer
        {
            public int Compare(object x, object y) //this creates a comparer which sorts by number of results of the suggestionresult pair
            {
                SuggestionResultPair a = x as SuggestionResultPair;
                SuggestionResultPair b = y as SuggestionResultPair;
                return b.NumberOfResults - a.NumberOfResults;
            }
        }
    }
}
