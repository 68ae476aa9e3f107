using System;
using System.Collections.Specialized;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// One document found by a search.
    /// </summary>
    public class ResultItem
    {
        public ResultItem() { }

        internal ResultItem(DocumentRecord record, int weight, string uriString)
        {
            Weight = weight;
            UriString = uriString;
            Title = record.Title;
            Description = record.Description;
            CustomDataDictionary = ParseCustomData(record.CustomData);
        }

        public string UriString { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Relevance: the summed weight of the query words in the document.
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// The document's custom data as name/value pairs; a missing name reads as null.
        /// </summary>
        public StringDictionary CustomDataDictionary { get; set; } = new StringDictionary();

        /// <summary>
        /// Custom data holds one "name=value" pair a line.
        /// </summary>
        internal static StringDictionary ParseCustomData(string customData)
        {
            StringDictionary dictionary = new StringDictionary();
            if (customData == null)
                return dictionary;
            foreach (string line in customData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    dictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return dictionary;
        }
    }
}
