using System;
using System.Linq;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Web.AjaxService
{
    /// <summary>
    /// Class wrapper for a search result - all the results of a search from the ajax interface.
    /// </summary>
    public class SearchResultWrapper
    {
        private SearchResult _Results;
        private int _Edition;
        private int _NumberOfResults;
        private StringList _IgnoredWords;
        private string[] _QueryKeywords;
        private LiveDataSample[] _LiveDataSamples;
        private string _Exception;
        private string _SuggestedSearchExpression;

        /// <summary>
        /// An array list containting the ouput of search: the results of a search.
        /// </summary>
        public SearchResult Results
        {
            get { return _Results; }
            set { _Results = value; }
        }

        /// <summary>
        /// The current version of the searchengine code. If you make a change to this ajax file, update this number!
        /// </summary>
        public int Edition
        {
            get { return _Edition; }
            set { _Edition = value; }
        }

        /// <summary>
        /// The number of results - number of documents that match query
        /// </summary>
        public int NumberOfResults
        {
            get { return _NumberOfResults; }
            set { _NumberOfResults = value; }
        }

        /// <summary>
        /// Words from the query which were not included in query because they were not in index lexicon and/or they were too small.
        /// </summary>
        public StringList IgnoredWords
        {
            get { return _IgnoredWords; }
            set { _IgnoredWords = value; }
        }

        /// <summary>
        /// Parsed query as array of strings.
        /// </summary>
        public string[] QueryKeywords
        {
            get { return _QueryKeywords; }
            set { _QueryKeywords = value; }
        }

        /// <summary>
        /// Live data - data from external sources
        /// </summary>
        public LiveDataSample[] LiveDataSamples
        {
            get { return _LiveDataSamples; }
            set { _LiveDataSamples = value; }
        }

        /// <summary>
        /// Stacktrace of any exception that was thrown
        /// </summary>
        public string Exception
        {
            get { return _Exception; }
            set { _Exception = value; }
        }

        /// <summary>
        /// Get the corrected search expression to suggest to a user (if IsSpellCheck=TRUE)
        /// </summary>
        public string SuggestedSearchExpression
        {
            get { return _SuggestedSearchExpression; }
            set { _SuggestedSearchExpression = value; }
        }

    }
}
