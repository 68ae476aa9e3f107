/*
 * Bundles what an AJAX search call returns: the SearchResult, an edition number, a result count,
 * ignored words, query keywords, live data samples, a suggested search expression and an exception
 * message. Every property is a plain get/set over its field with no validation. Each one stays
 * null or zero until a caller sets it.
 */
namespace Zallavio.SearchEngine.Web.AjaxService
{
    public class SearchResultWrapper
    {
        private Zallavio.SearchEngine.Search.SearchResult results;
        private int edition;
        private int numberOfResults;
        private Zallavio.SearchEngine.Utils.StringList ignoredWords;
        private string[] queryKeywords;
        private Zallavio.SearchEngine.Search.LiveDataSample[] liveDataSamples;
        private string exception;
        private string suggestedSearchExpression;

        public Zallavio.SearchEngine.Search.SearchResult Results
        {
            get { return results; }
            set { results = value; }
        }
        
        public int Edition
        {
            get { return edition; }
            set { edition = value; }
        }

        /// <summary>
        /// Set separately from Results, and nothing in this class keeps the two in step.
        /// </summary>
        public int NumberOfResults
        {
            get { return numberOfResults; }
            set { numberOfResults = value; }
        }
        
        public Zallavio.SearchEngine.Utils.StringList IgnoredWords
        {
            get { return ignoredWords; }
            set { ignoredWords = value; }
        }

        public string[] QueryKeywords
        {
            get { return queryKeywords; }
            set { queryKeywords = value; }
        }

        public Zallavio.SearchEngine.Search.LiveDataSample[] LiveDataSamples
        {
            get { return liveDataSamples; }
            set { liveDataSamples = value; }
        }

        public string Exception
        {
            get { return exception; }
            set { exception = value; }
        }
        public string SuggestedSearchExpression
        {
            get { return suggestedSearchExpression; }
            set { suggestedSearchExpression = value; }
        }
    }
}
