using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Web.AjaxService;
using Zallavio.SearchEngine.Web.AjaxService.WCF;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;

namespace Zallavio.SearchEngine.Web.AjaxService.APIController
{
    /// <summary>
    /// Class SearchAPIController.
    /// Implements the <see cref="Microsoft.AspNetCore.Mvc.Controller" />
    /// </summary>
    /// <seealso cref="Microsoft.AspNetCore.Mvc.Controller" />
    [Route("api/[controller]")]
    [ApiController]
    public class SearchAPIController : Controller
    {
        /// <summary>
        /// The cache
        /// </summary>
        private ICache cache = new MemoryCacheBasedCache(System.Runtime.Caching.MemoryCache.Default);
        /// <summary>
        /// The hosting environment
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// The server address
        /// </summary>
        private string serverAddress = null;


        /// <summary>
        /// The object provider
        /// </summary>
        IObjectProvider objectProvider;
        /// <summary>
        /// The configuration
        /// </summary>
        private Microsoft.Extensions.Configuration.IConfiguration configuration;

        /// <summary>
        /// Gets the server address.
        /// </summary>
        /// <value>The server address.</value>
        public string ServerAddress
        {
            get
            {
                if (serverAddress == null)
                {
                    try
                    {
                        System.Net.IPAddress[] addr = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                        foreach (System.Net.IPAddress a in addr)
                        {
                            if (!a.ToString().Contains(":"))
                            {
                                serverAddress = a.ToString();
                                break;
                            }
                        }
                        if (serverAddress == null && addr.Length > 0)
                        {
                            serverAddress = addr[0].ToString();
                        }
                    }
                    catch (Exception)
                    { }
                }
                if (serverAddress == null)
                    serverAddress = "127.0.0.1";
                return serverAddress;
            }
        }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName
        {
            get
            {
                return HttpContext.Request.Host.Host;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchAPIController"/> class.
        /// </summary>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="objectProvider">The object provider.</param>
        /// <param name="configuration">The configuration.</param>
        public SearchAPIController(IHostingEnvironment hostingEnvironment, IObjectProvider objectProvider = null, Microsoft.Extensions.Configuration.IConfiguration configuration = null)
        {
            _hostingEnvironment = hostingEnvironment;
            this.objectProvider = objectProvider;
            this.configuration = configuration;
        }

        /// <summary>
        /// Gets the search cloud.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <returns>SearchCloudWrapper.</returns>
        [HttpPost("GetSearchCloud")]
        public string GetSearchCloud(GetSearchCloudWrapper wrapper)
        {
            try
            {
                SearchCloudWrapper result = SearchServiceCore.GetSearchCloud(wrapper.indexDirectory, cache, wrapper.numberOfQueries, _hostingEnvironment, configuration);
                return JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {
                SearchCloudWrapper result = new SearchCloudWrapper()
                {
                    Exception = SearchServiceCore.FilterError(ex.Message + "\r\n" + ex.StackTrace, ServerAddress, configuration)
                };
                return JsonConvert.SerializeObject(result);
            }
        }

        /// <summary>
        /// Gets the preview text.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <returns>StringWrapper.</returns>
        [HttpPost("GetPreviewText")]
        public string GetPreviewText(GetPreviewTextWrapper wrapper)

        {
            try
            {
                StringWrapper result = SearchServiceCore.GetPreviewText(wrapper.indexDirectory, wrapper.u, wrapper.p, wrapper.mx, cache, _hostingEnvironment, configuration);

                return JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {
                StringWrapper result = new StringWrapper()
                {
                    Exception = SearchServiceCore.FilterError(ex.Message + "\r\n" + ex.StackTrace, ServerAddress, configuration)
                };
                return JsonConvert.SerializeObject(result);
            }
        }

        /// <summary>
        /// Gets the automatic complete.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <returns>SuggestionPairListWrapper.</returns>
        [HttpPost("GetAutoComplete")]
        public string GetAutoComplete(GetAutoCompleteWrapper wrapper)
        {
            try
            {
                SuggestionPairListWrapper result = SearchServiceCore.GetAutoComplete(wrapper.hd, wrapper.id, wrapper.n, wrapper.p, wrapper.q, wrapper.s, wrapper.tl, cache, _hostingEnvironment, configuration);
                return JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {
                SuggestionPairListWrapper result = new SuggestionPairListWrapper()
                {
                    Exception = SearchServiceCore.FilterError(ex.Message + "\r\n" + ex.StackTrace, ServerAddress, configuration)
                };
                return JsonConvert.SerializeObject(result);
            }
        }

        /// <summary>
        /// This is used to get the locations and categories of a SearchEngine index, by index directory service.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns>CategoryListWrapper </returns>
        [HttpPost("GetLocationAndContentCategories")]
        public string GetLocationAndContentCategories(IndexDirectoryWrapper o)
        {

            try
            {
                CategoryListWrapper result = SearchServiceCore.GetLocationAndContentCategories(o.indexDirectory, cache, _hostingEnvironment, configuration);

                return JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {
                CategoryListWrapper cat = new CategoryListWrapper()
                {
                    Exception = SearchServiceCore.FilterError(ex.Message + "\r\n" + ex.StackTrace, ServerAddress, configuration)
                };
                return JsonConvert.SerializeObject(cat);
            }

        }

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <returns>SearchResultWrapper.</returns>
        [HttpPost("GetResults")]
        public string GetResults(GetResultsWrapper wrapper)
        {
            
            FilterLoadLevel filterLoadLevel;
            if (!Enum.TryParse<FilterLoadLevel>(wrapper.filterLoadLevel, out filterLoadLevel))
            {
                filterLoadLevel = FilterLoadLevel.all;
            }
            try
            {

                SearchResultWrapper result = SearchServiceCore.GetResults(
                    wrapper.indexDirectory
                    , wrapper.query
                    , wrapper.resultPage
                    , wrapper.resultsPerPage
                    , wrapper.locationName
                    , wrapper.contentNames
                    , cache
                    , wrapper.filterCollection
                    , wrapper.securityGroupNames
                    , wrapper.sortBy
                    , wrapper.language
                    , wrapper.customDictionaryPath
                    , wrapper.spellingSuggestionSource
                    , this.ServerAddress
                    , this.ServerName
                    , ""
                    , _hostingEnvironment
                    , configuration
                    , filterLoadLevel
                    );
                return JsonConvert.SerializeObject(result);
            } catch (InvalidSearchExpressionException e)
            {
                SearchResultWrapper result = new SearchResultWrapper()
                {
                    Exception = e.Message
                };
                return JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {
                SearchResultWrapper result = new SearchResultWrapper()
                {
                    Exception = SearchServiceCore.FilterError(ex.Message + "\r\n" + ex.StackTrace, ServerAddress, configuration)
                };
                return JsonConvert.SerializeObject(result);
            }

        }

        /// <summary>
        /// Maps the path.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>System.String.</returns>
        private string MapPath(string url)
        {
            if (url.StartsWith("~/"))
            {
                url = url.Replace("~/", "");
                if (string.IsNullOrEmpty(_hostingEnvironment.WebRootPath))
                {
                    _hostingEnvironment.WebRootPath = Directory.GetCurrentDirectory();
                }
                return Path.Combine(_hostingEnvironment.WebRootPath, url);
            }
            return url;
        }

        /// <summary>
        /// Gets the cookies.
        /// </summary>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        private Dictionary<string, string> GetCookies()
        {
            Dictionary<string, string> cookies = new Dictionary<string, string>();
            foreach (var c in HttpContext.Request.Cookies)
            {
                cookies[c.Key] = c.Value;
            }
            return cookies;
        }
    }

    /// <summary>
    /// Class GetSearchCloudWrapper.
    /// </summary>
    public class GetSearchCloudWrapper
    {
        /// <summary>
        /// Gets or sets the index directory.
        /// </summary>
        /// <value>The index directory.</value>
        public string indexDirectory { get; set; }
        /// <summary>
        /// Gets or sets the number of queries.
        /// </summary>
        /// <value>The number of queries.</value>
        public int numberOfQueries { get; set; }
    }

    /// <summary>
    /// Class GetPreviewTextWrapper.
    /// </summary>
    public class GetPreviewTextWrapper
    {
        /// <summary>
        /// Gets or sets the index directory.
        /// </summary>
        /// <value>The index directory.</value>
        public string indexDirectory { get; set; }
        /// <summary>
        /// Gets or sets the u.
        /// </summary>
        /// <value>The u.</value>
        public string u { get; set; }
        /// <summary>
        /// Gets or sets the p.
        /// </summary>
        /// <value>The p.</value>
        public int p { get; set; }
        /// <summary>
        /// Gets or sets the mx.
        /// </summary>
        /// <value>The mx.</value>
        public int mx { get; set; }
    }
    /// <summary>
    /// Class GetAutoCompleteWrapper.
    /// </summary>
    public class GetAutoCompleteWrapper
    {
        /// <summary>
        /// Gets or sets the hd.
        /// </summary>
        /// <value>The hd.</value>
        public bool hd { get; set; }
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string id { get; set; }
        /// <summary>
        /// Gets or sets the n.
        /// </summary>
        /// <value>The n.</value>
        public string n { get; set; }
        /// <summary>
        /// Gets or sets the p.
        /// </summary>
        /// <value>The p.</value>
        public string p { get; set; }
        /// <summary>
        /// Gets or sets the q.
        /// </summary>
        /// <value>The q.</value>
        public string q { get; set; }
        /// <summary>
        /// Gets or sets the s.
        /// </summary>
        /// <value>The s.</value>
        public string s { get; set; }
        /// <summary>
        /// Gets or sets the tl.
        /// </summary>
        /// <value>The tl.</value>
        public bool tl { get; set; }
        /// <summary>
        /// Gets or sets the cl.
        /// </summary>
        /// <value>The cl.</value>
        public string cl { get; set; }
    }

    /// <summary>
    /// Class IndexDirectoryWrapper.
    /// </summary>
    public class IndexDirectoryWrapper
    {
        /// <summary>
        /// Gets or sets the index directory.
        /// </summary>
        /// <value>The index directory.</value>
        public string indexDirectory { get; set; }
    }

    /// <summary>
    /// Class GetResultsWrapper.
    /// </summary>
    public class GetResultsWrapper
    {
        /// <summary>
        /// Gets or sets the filter load level.
        /// </summary>
        /// <value>The filter load level.</value>
        public string filterLoadLevel { get; set; }
        /// <summary>
        /// Gets or sets the index directory.
        /// </summary>
        /// <value>The index directory.</value>
        public string indexDirectory { get; set; }
        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>The query.</value>
        public string query { get; set; }
        /// <summary>
        /// Gets or sets the result page.
        /// </summary>
        /// <value>The result page.</value>
        public int resultPage { get; set; }
        /// <summary>
        /// Gets or sets the results per page.
        /// </summary>
        /// <value>The results per page.</value>
        public int resultsPerPage { get; set; }
        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        /// <value>The name of the location.</value>
        public string locationName { get; set; }
        /// <summary>
        /// Gets or sets the content names.
        /// </summary>
        /// <value>The content names.</value>
        public string[] contentNames { get; set; }
        /// <summary>
        /// Gets or sets the filter collection.
        /// </summary>
        /// <value>The filter collection.</value>
        public FilterCollection filterCollection { get; set; }
        /// <summary>
        /// Gets or sets the name of the security group.
        /// </summary>
        /// <value>The name of the security group.</value>
        public string[] securityGroupNames { get; set; }
        /// <summary>
        /// Gets or sets the sort by.
        /// </summary>
        /// <value>The sort by.</value>
        public string sortBy { get; set; }
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string language { get; set; }
        /// <summary>
        /// Gets or sets the custom dictionary path.
        /// </summary>
        /// <value>The custom dictionary path.</value>
        public string customDictionaryPath { get; set; }
        /// <summary>
        /// Gets or sets the spelling suggestion source.
        /// </summary>
        /// <value>The spelling suggestion source.</value>
        public string spellingSuggestionSource { get; set; }
    }
}
