using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Microsoft.Extensions.Configuration;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Suggestions;
using System.ComponentModel;
using System.Threading;
using Microsoft.AspNetCore.Hosting;

namespace Zallavio.SearchEngine.Web.AjaxService
{
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class SearchServiceCore.
    /// </summary>
    ////--------------------------------------------------------------------------
    internal class SearchServiceCore
    {
        static private string ident = "YOUR-LICENSE-IDENT";
        static private LicenseLevel ll = new LicenseLevel();
        static private LicenseLevel _LicenseLevel = new LicenseLevel();
        static private KP kp = new KP();

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Filters the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="serverRequestAddress">The server request address.</param>
        /// <returns>System.String.</returns>
        ////--------------------------------------------------------------------------
        internal static string FilterError(string error, string serverRequestAddress, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            bool containsLicExpression  = error != null && error.Contains("License");
            bool isLocalhost            = serverRequestAddress == "::1" || serverRequestAddress == "127.0.0.1" || serverRequestAddress == "localhost";
            if(containsLicExpression || isLocalhost || (Utils.AppSetting("Zallavio-SearchEngine-ShowDetailedErrors", configuration) ?? "").ToLowerInvariant() == "true")
            {
                error += "\n\n\n(You are seeing error details because ";
                if (isLocalhost)
                    error += "you are running the service locally.)";
                else
                    error += "the application's web.config has appsetting, 'Zallavio-SearchEngine-ShowDetailedErrors' set true.)";
                return error;
            }
            else
                return "A server error occurred in the search module, please add an appsetting named Zallavio-SearchEngine-ShowDetailedErrors to the web.config with value='true'";
        }

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Decrypts the group.
        /// </summary>
        /// <param name="encryptedSecurityGroupName">Name of the encrypted security group.</param>
        /// <returns>System.String.</returns>
        ////--------------------------------------------------------------------------
        private static string DecryptGroup(string encryptedSecurityGroupName)
        {

            string key = System.Configuration.ConfigurationManager.AppSettings["Zallavio-SearchEngine-EncryptionKey"];
            if (key != null)
                return Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(encryptedSecurityGroupName, key);
            else
                return Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(encryptedSecurityGroupName);
            }

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the dictionary path.
        /// </summary>
        /// <param name="languageType">Type of the language.</param>
        /// <returns>System.String.</returns>
        ////--------------------------------------------------------------------------
        private static string GetDictionaryPath(LanguageType languageType, Configuration _Configuration)
        {
            if (_Configuration == null)
            {
                throw new System.InvalidOperationException("SearchSuggestions cannot provide MainDictionaryPath until Configuration has been read from SearchResult.");
            }
            string sFilename = DictionaryFilenameAttribute.GetAttribute(languageType).Filename;
            if (sFilename != null && sFilename.Length > 0)
                return Path.Combine(_Configuration.IndexDirectory, "Dictionaries", sFilename);
            else
                return null;
        }


        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the language enum.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>LanguageType.</returns>
        ////--------------------------------------------------------------------------
        private static LanguageType GetLanguageEnum(string language, Configuration _Configuration)
        {
            LanguageType eLang = LanguageType.English;
            try
            {
                
                if(language != null && language.Length > 0)
                    eLang = (LanguageType)Enum.Parse(typeof(LanguageType), language, true);
            }
            catch (Exception ex)
            {
                Log.WriteLogEntry("Spelling", "Could not interpret language from: " + language + " please make sure the specified language matches a name in the Zallavio.SearchEngine.Suggestions.LanguageType enum. " + ex.Message + "\r\n" + ex.StackTrace, _Configuration);
            }
            return eLang;
        }

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the spelling suggestion source num.
        /// </summary>
        /// <param name="spellingSuggestionSource">The spelling suggestion source.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>SpellingSuggestionSource.</returns>
        ////--------------------------------------------------------------------------
        private static SpellingSuggestionSource GetSpellingSuggestionSourceNum(string spellingSuggestionSource, Configuration configuration)
        {
            SpellingSuggestionSource eSource = SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon;
            try
            {

                if (spellingSuggestionSource != null && spellingSuggestionSource.Length > 0)
                    eSource = (SpellingSuggestionSource)Enum.Parse(typeof(SpellingSuggestionSource), spellingSuggestionSource, true);
            }
            catch (Exception ex)
            {
                Log.WriteLogEntry("Spelling", "Could not interpret SpellingSuggestionSource from: " + spellingSuggestionSource + " please make sure the specified language matches a name in the Zallavio.SearchEngine.Suggestions.SpellingSuggestionSource enum. " + ex.Message + "\r\n" + ex.StackTrace, configuration);
            }
            return eSource;
        }


        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Checks the license.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="serverIP">The server ip.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="remoteAddress">The remote address.</param>
        /// <returns>bool.</returns>
        ////--------------------------------------------------------------------------
        private static bool CheckLicense(string key, string serverIP, string serverName, string remoteAddress)
        {
            if (key == null)
                key = "";
            bool licensed = false;
            
            try
            {
                if (_LicenseLevel.Level == LicenseType.Installed)
                {
                    licensed = kp.cLic(serverName,serverIP,key,remoteAddress);
                }
            }
            catch (Exception)
            {
                licensed = false;
            }
            return licensed;
        }

        /// <summary>
        /// Maps the path.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="_hostingEnvironment">The hosting environment.</param>
        /// <returns>string.</returns>
        private static string MapPath(string url, IHostingEnvironment _hostingEnvironment) {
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

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="query">The query.</param>
        /// <param name="resultPage">The result page.</param>
        /// <param name="resultsPerPage">The results per page.</param>
        /// <param name="locationName">Name of the location.</param>
        /// <param name="contentNames">The content names.</param>
        /// <param name="cache">The cache.</param>
        /// <param name="filterCollection">The filter collection.</param>
        /// <param name="encryptedSecurityGroupNames">The encrypted security group names.</param>
        /// <param name="sortByString">The sort by string.</param>
        /// <param name="language">The language.</param>
        /// <param name="customDictionaryPath">The custom dictionary path.</param>
        /// <param name="spellingSuggestionSource">The spelling suggestion source.</param>
        /// <param name="serverIP">The server ip.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="remoteAddress">The remote address.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="filterLoadLevel">The filter load level.</param>
        /// <returns>SearchResultWrapper.</returns>
        /// <exception cref="System.ComponentModel.LicenseException"></exception>
        /// <exception cref="System.Exception">Specified index directory is an SMB shared path, eg. \\\\servername\\index but this is not allowed. You can allow it by setting Zallavio-SearchEngine-IndexDirectory-SMB-Allowed to true in the application config (see Help), however there is a possible vulnerability if the Zallavio-SearchEngine-IndexDirectory setting is not also set.</exception>
        ////-----------------------------------------------------------------------
        internal static SearchResultWrapper GetResults(string indexDirectory, string query, int resultPage, int resultsPerPage, string locationName, string[] contentNames, ICache cache, FilterCollection filterCollection, string[] encryptedSecurityGroupNames, string sortByString, string language, string customDictionaryPath,
             string spellingSuggestionSource, string serverIP, string serverName, string remoteAddress, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration config, FilterLoadLevel filterLoadLevel)
        {

            bool licensed = CheckLicense(Utils.AppSetting("Zallavio-SearchEngine-LicenseKey", config), serverIP, serverName, "");

            int iT = 2;
            while (!licensed && iT < 6)
            {
                var key = Utils.AppSetting("Zallavio-SearchEngine-LicenseKey" + iT.ToString(), config);

                if (key != null)
                {
                    licensed = CheckLicense(key, serverIP, serverName, "");
                    if (licensed)
                        ident = key;
                }
                iT++;
            }
            if (!licensed)
            {

                string ss = "";
                string LSN = "";
                string[] LIPS = new string[] { "" };
                if (_LicenseLevel.Level == LicenseType.Installed)
                {
                    LSN = kp.LSN;
                    LIPS = kp.LIPS;
                }
                if (LSN == "Evaluation (time limit)")
                {
                    ss = " This key has expired.  Key details:" + LIPS[0];
                }
                throw new LicenseException(typeof(SearchServiceCore), null, "License exception:" + serverIP + "|" + serverName + "|" + _LicenseLevel.Level + "|" + ss + "|" + System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }

            string serverPath = ResolveIndexDir(ref indexDirectory, hostingEnvironment,config);

            //check validity of groups if specified
            string[] securityGroupNames = null;
            if (encryptedSecurityGroupNames != null && encryptedSecurityGroupNames.Length != 0)
            {
                securityGroupNames = new string[encryptedSecurityGroupNames.Length];
                for (int i = 0; i < securityGroupNames.Length; i++)
                    securityGroupNames[i] = DecryptGroup(encryptedSecurityGroupNames[i]);
            }

            //Create a search agent instance
            Configuration config2 = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);
            SearchAgent searchAgent = new SearchAgent(ident, config2);
            searchAgent.FilterLoadLevel = filterLoadLevel;
            //Create search options
            SearchOptions searchOptions = null;
            if (contentNames != null && contentNames.Length == 0)
                contentNames = null;
            searchOptions = new SearchOptions(locationName, contentNames, securityGroupNames, filterCollection, Zallavio.SearchEngine.Search.SortBy.FromString(sortByString));

            //Perform search
            SearchResult result = searchAgent.Search(query, searchOptions, (((resultPage - 1) * resultsPerPage) + 1), (resultPage * resultsPerPage));

            //Edit URI here
            string uriPattern = Utils.AppSetting("Zallavio-SearchEngine-FromURIPattern", config);
            string replace = Utils.AppSetting("Zallavio-SearchEngine-ToURIPattern", config);
            if (uriPattern != null && replace != null)
            {
                for (int i = 0; i < result.Count; i++) {
                    if (!config2.URLCaseSensitive)
                    {
                        result[i].UriString = result[i].UriString.Replace(uriPattern.ToLower(), replace);
                    }else
                        result[i].UriString = result[i].UriString.Replace(uriPattern, replace);
                }
            }


            if (resultPage == 1)
            {
                string serverFarmSilverlightApplicationServicePath = Utils.AppSetting("Zallavio-SearchEngine-ServerFarmSynchronizationAppPath", config) ?? "";
                var s = Utils.AppSetting("Zallavio-SearchEngine-ServerFarmSynchronizationIPs", config);
                var ArrayOfStrings = s?.Split(',');
                ThreadPool.QueueUserWorkItem(
                    delegate {
                        PopularAutoCompleteRegister.RegisterSearch(query, serverPath, cache, serverFarmSilverlightApplicationServicePath, ArrayOfStrings);
                    });
            }
            string expression = "";
            if (ll.Level == LicenseType.Installed)
            {
                SearchSuggestionsModel sugModel = new SearchSuggestionsModel();
                LanguageType eLang = SearchServiceCore.GetLanguageEnum(language, config2);
                if (customDictionaryPath != null && customDictionaryPath.Length > 0)
                    customDictionaryPath = Path.Combine(config2.IndexDirectory, "Dictionaries", customDictionaryPath);
                SpellingSuggestionSource eSuggestionSource = SearchServiceCore.GetSpellingSuggestionSourceNum(spellingSuggestionSource, config2);

                //client side has spell chequing capacities, so need to pass it spell checked expression for engine:
                expression = sugModel.BuildSuggestedExpression(SearchServiceCore.GetDictionaryPath(eLang, config2), customDictionaryPath, eLang, eSuggestionSource, config2, result.NumberOfResults, searchAgent.CreateWholeExpressionGroup(query), query);
            }

            SearchResultWrapper results = new SearchResultWrapper()
            {
                LiveDataSamples = result != null && result.LiveDataSamples != null ? result.LiveDataSamples.ToArray() : null,
                Results = result,
                //Do NOT pass enum as that is dependant on msvcrt but would only be the
                //server's msvcrt library that is checked not the client's.
                Edition = (ll.Level == LicenseType.Full ? 1 : (ll.Level == LicenseType.Not_Installed ? 2 : 3)),
                NumberOfResults = result.NumberOfResults,
                IgnoredWords = result.IgnoredWords,
                SuggestedSearchExpression = expression,
                QueryKeywords = (string[])searchAgent.QueryGroup.GetChildElementContents().ToArray(typeof(string))
            };

            return results;
        }

        ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Resolves the index dir.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="config">The configuration.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.Exception">Specified index directory is an SMB shared path, eg. \\\\servername\\index but this is not allowed. You can allow it by setting Zallavio-SearchEngine-IndexDirectory-SMB-Allowed to true in the application config (see Help), however there is a possible vulnerability if the Zallavio-SearchEngine-IndexDirectory setting is not also set.</exception>
        private static string ResolveIndexDir(ref string indexDirectory, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration config)
        {
            if (Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config) != null && Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config).Length > 0)
            {
                indexDirectory = Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config);
            }
            else
                CheckIndexDirectoryWhiteList(indexDirectory, config, hostingEnvironment);

            if(Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory-SMB-Allowed", config) == null || Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory-SMB-Allowed", config).ToLowerInvariant() != "true")
            {
                if (indexDirectory.Contains("\\\\"))
                {
                    throw new Exception("Specified index directory is an SMB shared path, eg. \\\\servername\\index but this is not allowed. You can allow it by setting Zallavio-SearchEngine-IndexDirectory-SMB-Allowed to true in the application config (see Help), however there is a possible vulnerability if the Zallavio-SearchEngine-IndexDirectory setting is not also set.");
                }
            }
            string serverPath;
            if (indexDirectory.Contains("\\"))
                serverPath = indexDirectory;
            else
                serverPath = MapPath(indexDirectory, hostingEnvironment);

            return serverPath;
        }

        /// <summary>
        /// Gets the search cloud.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="cache">The cache.</param>
        /// <param name="numberOfQueries">The number of queries.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>SearchCloudWrapper.</returns>
        internal static SearchCloudWrapper GetSearchCloud(string indexDirectory, ICache cache, int numberOfQueries, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            string serverPath = ResolveIndexDir(ref indexDirectory, hostingEnvironment, configuration);

            PopularAutoCompleteRegister par =
                new PopularAutoCompleteRegister(cache, serverPath);

            SearchCloudWrapper result = new SearchCloudWrapper()
            {
                Items = par.GetMostPopularSearches(numberOfQueries)
            };

            return result;
        }
        
        /// <summary>
        /// Gets the location and content categories.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="cache">The cache.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="config">The configuration.</param>
        /// <returns>CategoryListWrapper.</returns>
        internal static CategoryListWrapper GetLocationAndContentCategories(string indexDirectory, ICache cache, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration config)
        {

            ContentCategoryRecord[] contentCategories = null;
            LocationCategoryRecord[] locationCategories = null;

            List<StringAndIDWrapper> lc = null;
            List<StringAndIDWrapper> cc = null;

            string serverPath = ResolveIndexDir(ref indexDirectory, hostingEnvironment, config);
            //Try and get it from cache
            object oLC = cache.GetItem("Zallavio_Search_ContentCategories_" + indexDirectory.ToLower());
            object oCC = cache.GetItem("Zallavio_Search_LocationCategories_" + indexDirectory.ToLower());

            if (oLC != null)
                cc = (List<StringAndIDWrapper>)oLC;
            if (oCC != null)
                lc = (List<StringAndIDWrapper>)oCC;

            //if not, get it from the engine
            if (oLC == null || oCC == null)
            {

                //Find path of config
                Configuration config2 = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);

                //read location and content categories
                SearchAgent sa = new SearchAgent(ident, config2);

                contentCategories = sa.GetContentCategoryRecords();
                locationCategories = sa.GetLocationCategoryRecords();

                lc = new List<StringAndIDWrapper>(locationCategories.Length);

                //fill inside media management wrapper
                foreach (LocationCategoryRecord category in locationCategories)
                {
                    string categoryName = category.Name;
                    if (categoryName == "default")
                        categoryName = "All";
                    StringAndIDWrapper lci = new StringAndIDWrapper();
                    lci.Value = categoryName;
                    lci.Id = category.ID;
                    lc.Add(lci);
                }

                cc = new List<StringAndIDWrapper>(contentCategories.Length);

                foreach (ContentCategoryRecord category in contentCategories)
                {
                    if (category.Name != "default")
                    {

                        StringAndIDWrapper cci = new StringAndIDWrapper();
                        cci.Value = category.Name;
                        cci.Id = category.ID;
                        cc.Add(cci);
                    }
                }

                //add to cache:
                cache.AddItem("Zallavio_Search_ContentCategories_" + indexDirectory.ToLower(), cc, Path.Combine(serverPath, "content.xml"), TimeSpan.FromDays(365));

                cache.AddItem("Zallavio_Search_LocationCategories_" + indexDirectory.ToLower(), lc, Path.Combine(serverPath, "location.xml"), TimeSpan.FromDays(365));

                    
            }
            CategoryListWrapper outcome = new CategoryListWrapper()
            {
                LocationCategories = lc,
                ContentCategories = cc
            };

            return outcome;
        }

        /// <summary>
        /// Checks the index directory white list.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <exception cref="System.Exception">
        /// Specified index directory is not in the whitelist. Please add it to the Zallavio-SearchEngine-IndexDirectory-Whitelist appsetting.
        /// </exception>
        public static void CheckIndexDirectoryWhiteList(string indexDirectory, Microsoft.Extensions.Configuration.IConfiguration config, IHostingEnvironment hostingEnvironment)
        {
            if (indexDirectory != null && indexDirectory.Length > 0)
            {

                string whitelist = Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory-Whitelist", config); 
                if (whitelist == null || whitelist.Length == 0)
                {
                    whitelist = "~/app_data/*";
                }

                if (whitelist != null)
                {
                    string[] whiteListValues = whitelist.Split(';');

                    bool containedInWhiteList = false;

                    foreach (string listItem in whiteListValues)
                    {
                        if (listItem.EndsWith("*"))
                        {
                            string trimmedListItem = listItem.Substring(0, listItem.Length - 1);
                            if ((indexDirectory.StartsWith(trimmedListItem, StringComparison.OrdinalIgnoreCase) ||
                                indexDirectory.StartsWith(MapPath(trimmedListItem, hostingEnvironment), StringComparison.OrdinalIgnoreCase)) ||
                                indexDirectory.Equals(trimmedListItem, StringComparison.OrdinalIgnoreCase) ||
                                MapPath(trimmedListItem, hostingEnvironment).Equals(indexDirectory, StringComparison.OrdinalIgnoreCase))
                            {
                                containedInWhiteList = true;
                                break;
                            }
                        }
                        else
                        {
                            if (indexDirectory.Equals(listItem, StringComparison.OrdinalIgnoreCase) ||
                                MapPath(listItem, hostingEnvironment).Equals(indexDirectory, StringComparison.OrdinalIgnoreCase))
                            {
                                containedInWhiteList = true;
                                break;
                            }
                        }
                    }

                    if (!containedInWhiteList)
                    {
                        //For security reasons, don't allow creation paths that were not allowed in whitelist
                        throw new Exception("Specified index directory is not in the whitelist. Please add it to the Zallavio-SearchEngine-IndexDirectory-Whitelist appsetting.");
                    }
                }
                else
                {
                    throw new Exception("Specified index directory is not in the whitelist. Please add it to the Zallavio-SearchEngine-IndexDirectory-Whitelist appsetting.");
                }
            }
        }

        /// <summary>
        /// Gets the preview text.
        /// </summary>
        /// <param name="indexDirectory">The index directory.</param>
        /// <param name="u">The u.</param>
        /// <param name="p">The p.</param>
        /// <param name="mx">The mx.</param>
        /// <param name="cache">The cache.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="config">The configuration.</param>
        /// <returns>StringWrapper.</returns>
        internal static StringWrapper GetPreviewText(string indexDirectory, string u, int p, int mx, ICache cache, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration config)
        {

            string serverPath = ResolveIndexDir(ref indexDirectory, hostingEnvironment, config);

            Configuration config2 = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);

            SearchResultPreviewHelper sr_ph = new SearchResultPreviewHelper();
            string text = sr_ph.GetDocumentText(p == 1, mx, config2, u);
                
            StringWrapper st = new StringWrapper()
            {
                Value = text,
            };
            return st;
        }

        /// <summary>
        /// Gets the automatic complete.
        /// </summary>
        /// <param name="hd">if set to <c>true</c> [hd].</param>
        /// <param name="id">The id.</param>
        /// <param name="n">The n.</param>
        /// <param name="p">The p.</param>
        /// <param name="q">The q.</param>
        /// <param name="s">The s.</param>
        /// <param name="tl">if set to <c>true</c> [tl].</param>
        /// <param name="cache">The cache.</param>
        /// <param name="hostingEnvironment">The hosting environment.</param>
        /// <param name="config">The configuration.</param>
        /// <returns>SuggestionPairListWrapper.</returns>
        internal static SuggestionPairListWrapper GetAutoComplete(bool hd, string id, string n, string p, string q, string s, bool tl, ICache cache, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration config)
        {

            SearchBoxAutoCompleteHelper sabac_ph = new SearchBoxAutoCompleteHelper();
            string serverPath = ResolveIndexDir(ref id, hostingEnvironment, config);
            ArrayList results = sabac_ph.GetSuggestions(q, serverPath ,tl, (byte)short.Parse(n), p, cache, (AutoCompleteSuggestionSource)Enum.Parse(AutoCompleteSuggestionSource.IndexLexicon.GetType(), s), hd, config, hostingEnvironment);

            List<SuggestionResultPair> resultList = new List<SuggestionResultPair>();

            foreach (SuggestionResultPair pair in results)
                resultList.Add(pair);

            SuggestionPairListWrapper resultListWrapper = new SuggestionPairListWrapper()
            {
                Items = resultList
            };

            return resultListWrapper;
        }

    }


    /// <summary>
    /// Class StringAndIDWrapper.
    /// </summary>
    public class StringAndIDWrapper
    {
        /// <summary>
        /// The value
        /// </summary>
        private string _Value;
        /// <summary>
        /// The identifier
        /// </summary>
        private int _Id;
        /// <summary>
        /// The exception
        /// </summary>
        private string _Exception;
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public string Exception { 
            get { return _Exception; } 
            set { _Exception = value; } 
        }
    }

    /// <summary>
    /// Class StringWrapper.
    /// </summary>
    public class StringWrapper
    {
        /// <summary>
        /// The value
        /// </summary>
        private string _Value;
        /// <summary>
        /// The exception
        /// </summary>
        private string _Exception;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public string Exception
        {
            get { return _Exception; }
            set { _Exception = value; }
        }


        }

        /// <summary>
        /// Class SuggestionPairListWrapper.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        public class SuggestionPairListWrapper
        {

        /// <summary>
        /// The items
        /// </summary>
        private List<SuggestionResultPair> _Items;
            /// <summary>
            /// The exception
            /// </summary>
            private string _Exception;

            /// <summary>
            /// Gets or sets the items.
            /// </summary>
            /// <value>The items.</value>
        [System.Runtime.Serialization.DataMember]
            public List<SuggestionResultPair> Items
            {
                get { return _Items; }
                set { _Items = value; }
            }

            /// <summary>
            /// Gets or sets the exception.
            /// </summary>
            /// <value>The exception.</value>
        [System.Runtime.Serialization.DataMember]
            public string Exception
            {
                get { return _Exception; }
                set { _Exception = value; }
            }

        }


}
