using Zallavio.SearchEngine.Events;
using Zallavio.SearchEngine.Search;
using Microsoft.Extensions.Configuration;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Utility object for retrieving a search result preview, for a result in a search.
    /// </summary>
    public class SearchResultPreviewHelper
    {
        private string uri;
        /// <summary>
        /// The current Uri of this Helper.
        /// </summary>
        public string Uri
        {
            get { return uri; }
        }

        /// <summary>
        /// This is a helper function for webservices. It retreives the document text for a URI.
        /// </summary>
        /// <param name="plugin">Whether to check for a request by a plugin interface, and raise the event that it has.</param>
        /// <param name="maxCharLength">The maximum number of characters for the preview.</param>
        /// <param name="config">The configuration to use.</param>
        /// <param name="uri">The Uri to retreive the document text for.</param>
        /// <returns></returns>
        public string GetDocumentText(bool plugin, int maxCharLength, Configuration config, string uri)
        {
            SearchAgent sa = new SearchAgent("", config);
            string docText = sa.GetDocumentText(uri);

            if (docText != null && docText.Length > maxCharLength)
                docText = docText.Substring(0, maxCharLength) + "...";

            if (plugin)
            {
                CentralizedInternalEventNotifier cien = new CentralizedInternalEventNotifier();
                cien.Register(config.CentralEventDispatcher);
                StringBuilder sb = new StringBuilder(docText);
                cien.OnAction(this, new ActionEventArgs(new ActionData(sb, ActionName.AfterPreviewTextRetrieved), config));
                docText = sb.ToString();
            }

            return docText;
        }

        /// <summary>
        /// Gets A configuration from the cache if it exists, otherwise retrieves it from the specified index directory and then caches it.
        /// Use this with the search Preview (CanShowSEPreview) and suggestion event handlers that take a plugin boolean (and an integer for suggestions), wherever the AJAXController is not in that eventhandlers project.
        /// Such as in MVC projects. 
        /// </summary>
        /// <param name="cache">The caching variable.</param>
        /// <param name="indexDir">The index directory.</param>
        /// <returns></returns>
        public static Configuration GetCachedConfig(ICache cache, string indexDir)
        {
            Configuration config;
            if (cache.GetItem("Zallavio_Search_Configuration_" + indexDir.ToLower()) != null)
            {
                config = cache.GetItem("Zallavio_Search_Configuration_" + indexDir.ToLower()) as Configuration;
            }
            else
            {
                config = new Configuration();
                ConfigurationManager cm = new ConfigurationManager(indexDir);
                cm.RetrieveConfiguration(config);


                cache.AddItem("Zallavio_Search_Configuration_" + indexDir.ToLower(), config, System.IO.Path.Combine(indexDir, "configuration.xml"), TimeSpan.FromHours(6));
            }
            return config;
        }
    }
}
