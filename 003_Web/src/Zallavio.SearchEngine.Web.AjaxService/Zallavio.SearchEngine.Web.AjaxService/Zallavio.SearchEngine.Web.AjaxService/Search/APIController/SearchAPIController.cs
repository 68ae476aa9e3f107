/*
 * Exposes five POST endpoints under api/[controller]. Each one unpacks a parameter container,
 * passes its fields to a static SearchAjaxHost method together with the shared cache, hosting
 * environment and configuration, and returns the result as a compact JSON string. Failures never
 * surface as HTTP errors. Each endpoint catches the exception, builds an empty wrapper of its own
 * result type, fills its Exception property and serializes that instead. The text is usually the
 * message and stack trace passed through AppendModeSuffix with the server address, but an invalid
 * search expression in GetResults carries only its message. The server address is resolved lazily
 * through DNS and then kept in a field.
 */
using System;
using System.Net;
using System.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Zallavio.SearchEngine.Web.AjaxService.WCF;
using Zallavio.SearchEngine.Suggestions;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Web.AjaxService.APIController
{
    /// <summary>
    /// Summary description for SearchAPIControler
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class SearchAPIController : Controller
    {
        /// <summary>
        /// Separator placed between an exception's message and its stack trace
        /// </summary>
        private const string ExceptionSeparator = "\n";

        /// <summary>
        /// Hosting Environment of site
        /// </summary>
        private readonly IHostingEnvironment _HostingEnvironment;

        /// <summary>
        /// Object provider
        /// </summary>
        private Core.Suggestions.IObjectProvider ObjectProvider;

        /// <summary>
        /// Configuration
        /// </summary>
        private IConfiguration myConfiguration;

        /// <summary>
        /// Memory cache to store searchers and other objects between requests
        /// </summary>
        private Search.ICache _Cache;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostingEnvironment">The Host Environment, used for retrieving Files</param>
        /// <param name="objectProvider">The object provider, optional</param>
        /// <param name="configuration">The configuration, optional</param>
        public SearchAPIController(IHostingEnvironment hostingEnvironment, Core.Suggestions.IObjectProvider objectProvider = null, IConfiguration configuration = null)
        {
            // MemoryCache.Default is one instance for the whole process, so cached entries outlive
            // this wrapper and any single controller instance.
            _Cache = new MemoryCacheBasedCache(System.Runtime.Caching.MemoryCache.Default);
            // Starting from null makes the ServerAddress getter do its DNS lookup on first read.
            _ServerAddress = null;

            _HostingEnvironment = hostingEnvironment;
            ObjectProvider = objectProvider;

            // The configuration parameter is optional and may be null; it is handed on unchanged
            // to every host call.
            myConfiguration = configuration;

        }

		/// <summary>
        /// Returns the search cloud of popular queries
        /// </summary>
        /// <param name="wrapper">container for search cloud parameter</param>
        [HttpPost("GetSearchCloud")]
        public string GetSearchCloud(GetSearchCloudWrapper wrapper)
        {
            try
            {
                // Both fields come straight from the request body; numberOfQueries is 0 when the
                // field is absent.
                SearchCloudWrapper w = SearchEngineHost.SearchAjaxHost.GetPopularSearches(wrapper.indexDirectory, _Cache, wrapper.numberOfQueries, _HostingEnvironment, myConfiguration);

                return JsonConvert.SerializeObject(w, Formatting.None);
                
            }
            catch (Exception ex)
            {
                SearchCloudWrapper w = new SearchCloudWrapper();
                // Reading ServerAddress here cannot throw, because the getter swallows its own DNS
                // failures and falls back to 127.0.0.1.
                w.Exception = SearchEngineHost.SearchAjaxHost.AppendModeSuffix(ex.Message + ExceptionSeparator + ex.StackTrace, ServerAddress, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
        }

		/// <summary>
        /// Returns a single search result object
        /// </summary>
        /// <param name="wrapper">container for search parameters</param>
        [HttpPost("GetResults")]
        public string GetResults(GetResultsWrapper wrapper)
        {
            // Holds the parsed load level passed as the last argument to ExecuteSearch.
            FilterLoadLevel filterLoadLevel;

            // This TryParse overload matches member names case-sensitively and also accepts
            // numeric strings. A null, empty or unknown name such as "all" fails the parse.
            if (!Enum.TryParse(wrapper.filterLoadLevel, out filterLoadLevel))
            {
                // A failed parse falls back to OnlyCategories rather than rejecting the request.
                filterLoadLevel = FilterLoadLevel.OnlyCategories;
            }

            try
            {
                // ServerAddress and ServerName are evaluated before the call. ServerName reads the
                // current request, so this only works inside an action.
                SearchResultWrapper w = SearchEngineHost.SearchAjaxHost.ExecuteSearch(
                            wrapper.indexDirectory,
                            wrapper.query,
                            wrapper.resultPage,
                            wrapper.resultsPerPage,
                            wrapper.locationName,
                            wrapper.contentNames,
                            _Cache,
                            wrapper.filterCollection, 
                            wrapper.securityGroupNames,
                            wrapper.sortBy,
                            wrapper.language,
                            wrapper.customDictionaryPath,
                            wrapper.spellingSuggestionSource,
                            ServerAddress,
                            ServerName,
                            "",
                            _HostingEnvironment,
                            myConfiguration,
                            filterLoadLevel);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
            catch (InvalidSearchExpressionException ex)
            {
                // This catch must come before the general Exception handler, because C# requires
                // the more specific type first.
                SearchResultWrapper w = new SearchResultWrapper();
                // Only the message is returned, with no stack trace and no mode suffix, so the
                // client sees just the expression error.
                w.Exception = ex.Message;
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
            catch (Exception ex)
            {
                SearchResultWrapper w = new SearchResultWrapper();
                w.Exception = SearchEngineHost.SearchAjaxHost.AppendModeSuffix(ex.Message + ExceptionSeparator + ex.StackTrace, ServerAddress, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
        }
        
        /// <summary>
        /// Returns the locations and categories files of a given index directory
        /// </summary>
        /// <param name="o">container for index directory parameter</param>
        /// <returns>lists of locations and categories read from the index</returns>
        [HttpPost("GetLocationAndContentCategories")]
        public string GetLocationAndContentCategories(IndexDirectoryWrapper o)
        {
            try
            {
                // Only the index directory comes from the request; everything else is controller
                // state.
                CategoryListWrapper w = SearchEngineHost.SearchAjaxHost.GetCategoryLists(o.indexDirectory, _Cache, _HostingEnvironment, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
            catch (Exception ex)
            {
                CategoryListWrapper w = new CategoryListWrapper();
                w.Exception = SearchEngineHost.SearchAjaxHost.AppendModeSuffix(ex.Message + ExceptionSeparator + ex.StackTrace, ServerAddress, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
        }

        /// <summary>
        /// Returns the text around a result's URL
        /// </summary>
        /// <param name="wrapper">container for preview text parameters</param>
        [HttpPost("GetPreviewText")]
        public string GetPreviewText(GetPreviewTextWrapper wrapper)
        {
            try
            {
                // Position and MaxLength arrive through the short JSON names "p" and "mx" and are
                // forwarded unchanged.
                StringWrapper w = SearchEngineHost.SearchAjaxHost.GetDocumentPreview(wrapper.indexDirectory, wrapper.Url, wrapper.Position, wrapper.MaxLength, _Cache, _HostingEnvironment, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
            catch (Exception ex)
            {
                StringWrapper w = new StringWrapper();
                w.Exception = SearchEngineHost.SearchAjaxHost.AppendModeSuffix(ex.Message + ExceptionSeparator + ex.StackTrace, ServerAddress, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
        }

        /// <summary>
        /// Returns the auto completions for a given prefix
        /// </summary>
        /// <param name="wrapper">container for prefix as well as other parameters</param>
        ///<returns>list of auto completions for a specific prefix</returns>
        [HttpPost("GetAutoComplete")]
        public string GetAutoComplete(GetAutoCompleteWrapper wrapper)
        {
            try
            {
                // HideDuplicates and TrimWhitespace are false when their fields are missing from
                // the body.
                SuggestionPairListWrapper w = SearchEngineHost.SearchAjaxHost.GetAutoCompleteSuggestions(wrapper.HideDuplicates, wrapper.Term, wrapper.Locale, wrapper.Scope, wrapper.Category, wrapper.Collection, wrapper.TrimWhitespace, _Cache, _HostingEnvironment, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
            catch (Exception ex)
            {
                SuggestionPairListWrapper w = new SuggestionPairListWrapper();
                w.Exception = SearchEngineHost.SearchAjaxHost.AppendModeSuffix(ex.Message + ExceptionSeparator + ex.StackTrace, ServerAddress, myConfiguration);
                return JsonConvert.SerializeObject(w, Formatting.None);
            }
        }

        public string ServerAddress
        {
            get
            {
                // The lookup runs only while the field is null. Once any value is stored, later
                // reads on this instance return it directly.
                if (_ServerAddress == null)
                {
                    try
                    {
                        // Resolving the machine's own host name can throw, for example with a
                        // SocketException. That failure lands in the empty catch below.
                        IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());

                        foreach (IPAddress address in addresses)
                        {
                            // The check is a substring match on the address text, not a comparison
                            // of IPAddress values.
                            if (!address.ToString().Contains("127.0.0.1"))
                            {
                                _ServerAddress = address.ToString();
                                break;
                            }
                        }

                        // if no acceptable address could be found, assign the first one we have
                        if (_ServerAddress == null && addresses.Length > 0)
                        {
                            _ServerAddress = addresses[0].ToString();
                        }
                    }
                    catch (Exception)
                    {
                        //Just leave _ServerAddress so it is set as 127.0.0.1 below
                    }
                }
                // This also covers an empty address list and a lookup that threw, so the getter
                // never returns null.
                if (_ServerAddress == null)
                {
                    _ServerAddress = "127.0.0.1"; //If nothing found just default to this IP address
                }
                return _ServerAddress;
            }
        }
        
        /// <summary>
        /// Gives the host part of the request's Host header, without the port. For example,
        /// "search.local:8080" gives "search.local".
        /// </summary>
        public string ServerName
        {
            get
            {
                // HttpContext is only set while an action runs, so reading this outside a request
                // fails.
                return HttpContext.Request.Host.Host;
            }
        }

        /// <summary>
        /// Backing field for ServerAddress. It lives as long as this controller instance.
        /// </summary>
        private string _ServerAddress;
    }

	/// <summary>
	/// Container for search cloud parameters
	/// </summary>
    public class GetSearchCloudWrapper
    {
        /// <summary>
        /// The ApiController attribute binds these containers from the JSON request body, using
        /// these lowercase property names as the keys.
        /// </summary>
        public string indexDirectory { get; set; }
        /// <summary>
        /// Defaults to 0 when omitted and is forwarded without any range check.
        /// </summary>
        public int numberOfQueries { get; set; }
    }

	/// <summary>
	/// container for preview text parameters
	/// </summary>
    public class GetPreviewTextWrapper
    {
        /// <summary>
        /// Has no attribute, so it binds under its own property name, unlike the short names below.
        /// </summary>
        public string indexDirectory { get; set; }

        /// <summary>
        /// Each short name is declared for both Newtonsoft.Json and System.Text.Json, so the same
        /// wire name maps whichever serializer reads or writes the object.
        /// </summary>
        [JsonProperty("u")]
        [System.Text.Json.Serialization.JsonPropertyName("u")]
        public string Url { get; set; }

        /// <summary>
        /// Character position within the document text, as passed to GetDocumentPreview.
        /// </summary>
        [JsonProperty("p")]
        [System.Text.Json.Serialization.JsonPropertyName("p")]
        public int Position { get; set; }

        /// <summary>
        /// Upper bound on the preview length, forwarded as is; 0 when the field is absent.
        /// </summary>
        [JsonProperty("mx")]
        [System.Text.Json.Serialization.JsonPropertyName("mx")]
        public int MaxLength { get; set; }
        
    }

	/// <summary>
	/// container for autocomplete parameters
	/// </summary>
    public class GetAutoCompleteWrapper
    {
        /// <summary>
        /// Wire names are short and do not follow the property names. Clients must send "hd", "id",
        /// "n", "p", "q", "s", "tl" and "cl".
        /// </summary>
        [JsonProperty("hd")]
        [System.Text.Json.Serialization.JsonPropertyName("hd")]
        public Boolean HideDuplicates { get; set; }

        /// <summary>
        /// The text being completed arrives under the key "id", not "term".
        /// </summary>
        [JsonProperty("id")]
        [System.Text.Json.Serialization.JsonPropertyName("id")]
        public string Term { get; set; }

        /// <summary>
        /// Locale travels under "n" and is passed to GetAutoCompleteSuggestions as the third
        /// argument.
        /// </summary>
        [JsonProperty("n")]
        [System.Text.Json.Serialization.JsonPropertyName("n")]
        public string Locale { get; set; }

        [JsonProperty("p")]
        [System.Text.Json.Serialization.JsonPropertyName("p")]
        public string Scope { get; set; }

        [JsonProperty("q")]
        [System.Text.Json.Serialization.JsonPropertyName("q")]
        public string Category { get; set; }

        [JsonProperty("s")]
        [System.Text.Json.Serialization.JsonPropertyName("s")]
        public string Collection { get; set; }

        /// <summary>
        /// Read from the key "tl" and passed through as the trim flag.
        /// </summary>
        [JsonProperty("tl")]
        [System.Text.Json.Serialization.JsonPropertyName("tl")]
        public Boolean TrimWhitespace { get; set; }

        /// <summary>
        /// Bound from the key "cl".
        /// </summary>
        [JsonProperty("cl")]
        [System.Text.Json.Serialization.JsonPropertyName("cl")]
        public string ContentCategory { get; set; }
    }

	/// <summary>
	/// container for index directory parameter
	/// </summary>
    public class IndexDirectoryWrapper
    {
        /// <summary>
        /// Its only field names the index that GetCategoryLists reads.
        /// </summary>
        public string indexDirectory { get; set; }
    }
    
	/// <summary>
	/// container for search parameters
	/// </summary>
    public class GetResultsWrapper
    {
        /// <summary>
        /// Kept as a string so that GetResults parses it itself. An unrecognised value then falls
        /// back to OnlyCategories instead of failing model binding.
        /// </summary>
        public string filterLoadLevel { get; set; }

        public string indexDirectory { get; set; }
        public string query { get; set; }
        /// <summary>
        /// Page numbers and page sizes default to 0 when absent and reach ExecuteSearch unchecked.
        /// </summary>
        public int resultPage { get; set; }
        public int resultsPerPage { get; set; }
        public string locationName { get; set; }
        /// <summary>
        /// The arrays are null when the client omits them, and are passed on that way.
        /// </summary>
        public string[] contentNames { get; set; }
        public FilterCollection filterCollection { get; set; }
        public string[] securityGroupNames { get; set; }
        public string sortBy { get; set; }
        public string language { get; set; }
        public string customDictionaryPath { get; set; }
        public string spellingSuggestionSource { get; set; }
    }
}
