/*
 * Serves the AJAX search endpoints by turning request arguments and app settings into
 * search-engine calls: a paged search, the most popular searches, content and location category
 * lists, document preview text and autocomplete suggestions. Each endpoint first lets a non-empty
 * SharedIndexServerPath setting replace the requested path. It then resolves a '~' path against
 * the web root, unless the path holds '${temp}', and loads the engine configuration through the
 * shared cache. RunSearch must also pass a license check before it searches, and it adds spelling
 * suggestions only at the Enterprise edition level. The static index name and license objects are
 * shared by every call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Suggestions;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web;
using Zallavio.SearchEngine.Web.AjaxService;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

namespace SearchServiceHelpers {
    internal class SearchAjaxHelper {

        #region private static fields

        /// <summary>
        /// Index name passed to every SearchAgent created here. RunSearch overwrites it with the
        /// first numbered license key that validates, and because the field is static, later
        /// requests, including GetCategoryLists, keep using that value.
        /// </summary>
        static string index = @"temp";
        /// <summary>
        /// Edition level that decides whether RunSearch builds spelling suggestions and which
        /// Edition code it reports; nothing in this class assigns it after construction.
        /// </summary>
        private static Zallavio.SearchEngine.LicenseLevel editionLicense = new Zallavio.SearchEngine.LicenseLevel();
        /// <summary>
        /// IsLicenseKeyValid consults the validator only when this level is Enterprise, so at any
        /// other level every key check fails and RunSearch throws.
        /// </summary>
        private static Zallavio.SearchEngine.LicenseLevel activationLicense = new Zallavio.SearchEngine.LicenseLevel();
        private static LicenseValidator licenseValidator = new LicenseValidator();
        
        #endregion

        #region private static methods
        
        /// <summary>
        /// Returns the url plus a line break and a 'Product Editions:' heading in three cases: the
        /// url contains '?rp', the mode is noerr, noerr2 or noerr3, or the debug setting is 'true'
        /// in any casing. Outside the noerr modes, explanatory text comes before the heading. In
        /// every other case the url is discarded and a fixed trial notice is returned. Example:
        /// mode 'noerr2' gives url, newline, newline, 'Product Editions:', newline.
        /// </summary>
        internal static string BuildEditionUrl(string url, string mode, Microsoft.Extensions.Configuration.IConfiguration config) {
            var isRips = url != null && url.Contains(@"?rp");
            var isNoerr = mode == "noerr" || mode == "noerr2" || mode == "noerr3";

            // A missing debug setting is treated as empty, so it never selects the detailed
            // branch.
            if (isRips || isNoerr || (Utils.AppSetting("debug", config) ?? "").ToLowerInvariant() == "true") {
                url = url + System.Environment.NewLine;
                if(isNoerr)
                    url += System.Environment.NewLine + "Product Editions:" + System.Environment.NewLine;
                else
                    url += System.Environment.NewLine + "This data is only available if the following parameter is set in the RenderConfiguration method in the Zallavio.SearchEngine.Web.config file: <parameter name=\"debug\" value=\"true\" />" + System.Environment.NewLine + "Also note that triggering a debug exception is only possible when the product is not activated." + System.Environment.NewLine + "Product Editions:" + System.Environment.NewLine;

                return url;
            } else
                return @"Note: This Zallavio product can run in a trial mode that lets you evaluate the product on your own web site. The product will stop running 40 days after being installed or upgraded. To remove this message and remove the restriction to 40 days, please contact sales@vendor.example to purchase the product, or visit www.vendor.example/extended where you can extend the trial for free - by up to 3 additional 40-day periods.";
        }

        /// <summary>
        /// Reads the CryptoKey setting from the classic ConfigurationManager, not from the injected
        /// IConfiguration used elsewhere. Without that setting, the single-argument Decrypt
        /// overload is used.
        /// </summary>
        private static string DecryptValue(string encryptedString) {
            string key = System.Configuration.ConfigurationManager.AppSettings[@"CryptoKey"];
            if (key != null)
                return SSTCryptographer.Decrypt(encryptedString, key);
            else
                return SSTCryptographer.Decrypt(encryptedString);
        }

        /// <summary>
        /// Builds the preset dictionary path from IndexDirectory and 'lexicon' plus the filename
        /// given by the language's DictionaryFilenameAttribute. It returns null when that filename
        /// is null or empty and throws when config is null.
        /// </summary>
        private static string GetDictionaryPath(LanguageType language, Zallavio.SearchEngine.Configuration config) {
            if (config == null)
                throw new InvalidOperationException("The ServerPath parameter must be specified.");

            string filename = DictionaryFilenameAttribute.GetAttribute(language).Filename;
            if (filename != null && filename.Length > 0) {
                return Path.Combine(config.IndexDirectory, "lexicon" + filename);
            }
            return null;
        }

        /// <summary>
        /// Parses the name case-insensitively, and null or empty input keeps en_US. An unknown name
        /// is logged under Preferences and also yields en_US, so a bad setting does not stop the
        /// search.
        /// </summary>
        private static Zallavio.SearchEngine.Suggestions.LanguageType ParseLanguageType(string spellLangName, Zallavio.SearchEngine.Configuration config) {
            LanguageType language = Zallavio.SearchEngine.Suggestions.LanguageType.en_US;
            try {
                if(spellLangName != null && spellLangName.Length > 0)
                    language = (LanguageType)Enum.Parse(typeof(Zallavio.SearchEngine.Suggestions.LanguageType), spellLangName, true);
            }
            catch (Exception ex) {
                Log.WriteLogEntry(@"Preferences", "Error parsing '" + spellLangName + @"' in SearchResultService: " + ex.Message + " " + ex.StackTrace, config);
            }
            return language;
        }

        /// <summary>
        /// Same pattern as ParseLanguageType. Null, empty or unparseable text keeps
        /// PresetDictionaryAndOptionalSearchLexicon, and a parse failure is logged under
        /// Preferences.
        /// </summary>
        private static Zallavio.SearchEngine.Suggestions.SpellingSuggestionSource ParseSpellingSource(string spellSource, Zallavio.SearchEngine.Configuration config) {
            Zallavio.SearchEngine.Suggestions.SpellingSuggestionSource spellingSource = Zallavio.SearchEngine.Suggestions.SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon;
            try {
                if (spellSource != null && spellSource.Length > 0)
                    spellingSource = (SpellingSuggestionSource)Enum.Parse(typeof(SpellingSuggestionSource), spellSource, true);
            }
            catch (Exception ex) {
                Log.WriteLogEntry(@"Preferences", "Error parsing '" + spellSource + @"' in SearchResultService: " + ex.Message + " " + ex.StackTrace, config);
            }
            return spellingSource;
        }
        
        /// <summary>
        /// Turns a null key into an empty string before validation. The result is true only when
        /// the activation level is Enterprise and the validator accepts the key, company, license
        /// key and type. Any exception thrown by the validator counts as false.
        /// </summary>
        private static bool IsLicenseKeyValid(string licenseKey, string company, string key, string type = @"") {
            if (licenseKey == null)
                licenseKey = @"";

            bool call = false;
            try {
                if (activationLicense.Level == Zallavio.SearchEngine.LicenseType.Enterprise) {
                    call = licenseValidator.x1v4V3FpJ(key, company, licenseKey, type);
                }
            } catch (Exception) {
                call = false;
            }
            return call;
        }
        #endregion

        #region static methods

        /// <summary>
        /// Removes every '~' in the path, not only the leading one, and combines the rest with
        /// WebRootPath. Paths without a leading '~' are returned unchanged.
        /// </summary>
        private static string ResolveServerPath(string path, IHostingEnvironment hostingEnvironment) {
            if (path.StartsWith(@"~")) {
                path = path.Replace(@"~", @"");
                if (string.IsNullOrEmpty(hostingEnvironment.WebRootPath))
                {
                    // This writes the current directory into the shared hosting environment, so
                    // later callers also see it as the web root.
                    hostingEnvironment.WebRootPath = Directory.GetCurrentDirectory();
                }
                return Path.Combine(hostingEnvironment.WebRootPath, path);
            } else {
                return path;
            }
        }

        /// <summary>
        /// Checks the license and resolves the index folder, then runs one page of the search and
        /// rewrites result URLs. The query is recorded in the background for the first page, a
        /// spelling suggestion is added at the Enterprise level, and everything is packed into the
        /// AJAX result wrapper. Throws LicenseException when no configured key validates.
        /// </summary>
        internal static Zallavio.SearchEngine.Web.AjaxService.SearchResultWrapper RunSearch(string path, string query, int pageNumber, int numResultsPerPage, string languageType,
          string[] contentCategoryIds, ICache cache, Zallavio.SearchEngine.Search.FilterCollection filters,
      string[] languageTypes, string sortBy, string spellLanguage, string spellDictionary, string spellSource,
      string company, string key, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration webConfigHolder) {

            // The unnumbered SearchEngineLicenseKey is tried first. SearchEngineLicenseKey2
            // through SearchEngineLicenseKey5 follow in order until one validates, and missing
            // numbered settings are skipped.
            var licenseResult = IsLicenseKeyValid(Utils.AppSetting("SearchEngineLicenseKey", webConfigHolder), company, key);
            int i = 2;
            while (!licenseResult && i < 6) {
                var licenseKey = Utils.AppSetting("SearchEngineLicenseKey" + i, webConfigHolder);
                if (licenseKey != null) {
                    licenseResult = IsLicenseKeyValid(licenseKey, company, key);
                    // Only a numbered key that validates replaces the static index name; success
                    // with the unnumbered key leaves the name as it was.
                    if (licenseResult)
                        index = licenseKey;
                }
                i++;
            }

            // The exception message joins company, key, activation level, any tried-keys text and
            // the executing assembly's full name with semicolons.
            if (!licenseResult) {
                var triedKeys = "";
                var extKey = "";
                var extList = new string[] { "" };
                if (activationLicense.Level == Zallavio.SearchEngine.LicenseType.Enterprise) {
                    extKey = licenseValidator.I7LF23bJG();
                    extList = licenseValidator.w1YSosHHX();
                }

                // Tried-keys text is added only when the validator's first result is 'sm', and
                // then only the first entry of its list is shown.
                if (extKey == "sm") {
                        triedKeys = "The following keys were also tried: " + extList[0];
                }
                throw new LicenseException(typeof(SearchAjaxHelper), null, "The attempted operation is not allowed under the current customer license. The activation key to do this operation is: " + company + ";" + key + ";" + activationLicense.Level.ToString() + ";" + triedKeys + ";" + Assembly.GetExecutingAssembly().FullName);
            }

            // A non-empty SharedIndexServerPath setting replaces the caller's path, so all
            // requests then use that one location.
            if (Utils.AppSetting("SharedIndexServerPath", webConfigHolder) is string && Utils.AppSetting("SharedIndexServerPath", webConfigHolder).Length > 0)
                path = Utils.AppSetting("SharedIndexServerPath", webConfigHolder);

            string serverPath = path;
            // Paths holding the '${temp}' token pass through untouched; all others go through the
            // '~' resolution.
            if (path.Contains(@"${temp}"))
                serverPath = path;
            else
                serverPath = ResolveServerPath(path, hostingEnvironment);
                
            // Each requested language type arrives encrypted and is decrypted separately. A null
            // or empty array leaves the filter null.
            string[] decryptedLanguageTypes = null;
            if (languageTypes != null && languageTypes.Length > 0) {
                decryptedLanguageTypes = new string[languageTypes.Length];
                for (int j = 0; j < decryptedLanguageTypes.Length; j++) {
                    decryptedLanguageTypes[j] = DecryptValue(languageTypes[j]);
                }
            }

            // The configuration is looked up in the shared cache by the resolved server path.
            Zallavio.SearchEngine.Configuration config = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);
            SearchAgent search = new SearchAgent(index, config);

            SearchOptions options = null;
            // An empty category array becomes null before the options are built.
            if (contentCategoryIds.Length == 0)
                contentCategoryIds = null;

            options = new SearchOptions(languageType, contentCategoryIds, decryptedLanguageTypes, filters, SortBy.FromString(sortBy));
            // Requests the 1-based result positions of one page: page 3 with 10 per page asks for
            // 21 through 30.
            Zallavio.SearchEngine.Search.SearchResult result = search.Search(query, options, (pageNumber - 1) * numResultsPerPage + 1, pageNumber * numResultsPerPage);

            var replace1 = Utils.AppSetting("ReplaceInUrlString1", webConfigHolder);
            var replace2 = Utils.AppSetting("ReplaceInUrlString2", webConfigHolder);
            // Rewriting happens only when both ReplaceInUrlString settings exist. For an index
            // that is not URL-case-sensitive, only the search text is lower-cased; the URI is left
            // as is and the replacement itself stays ordinal.
            if (replace1 != null && replace2 != null) {
                for (int j = 0; j < result.Count; j++) {
                    if (!config.URLCaseSensitive)
                        result[j].UriString = result[j].UriString.Replace(replace1.ToLower(), replace2);
                    else
                        result[j].UriString = result[j].UriString.Replace(replace1, replace2);
                }
            }

            // Only first-page requests are recorded for popularity, so requests for later pages
            // are not counted. The work runs on a thread-pool thread and the response does not
            // wait for it.
            if (pageNumber == 1) {
                var appPath = Utils.AppSetting(@"AppPath", webConfigHolder) ?? "";
                // The IP-to-country CSV paths are a comma-separated setting; when that setting is
                // missing, null is passed on.
                var ips = Utils.AppSetting(@"SearchTermStatsIpToCountryCsvPaths", webConfigHolder)?.Split(',');
                ThreadPool.QueueUserWorkItem(delegate (object o) {
                    PopularAutoCompleteRegister.RegisterSearch(query, serverPath, cache, appPath, ips);
                });
            }

            string suggestedSearchExpression = "";
            // Spelling suggestions are built only at the Enterprise edition level; otherwise the
            // suggested expression stays empty.
            if (editionLicense.Level == Zallavio.SearchEngine.LicenseType.Enterprise) {
                SearchSuggestionsModel spell = new SearchSuggestionsModel();
                LanguageType spellOptions = ParseLanguageType(spellLanguage, config);
                // A custom dictionary name becomes a path in the index directory with the same
                // 'lexicon' prefix that GetDictionaryPath uses for the preset dictionary.
                if (spellDictionary != null && spellDictionary.Length > 0)
                    spellDictionary = Path.Combine(config.IndexDirectory, "lexicon" + spellDictionary);

                SpellingSuggestionSource spellSourceCdo = ParseSpellingSource(spellSource, config);

                suggestedSearchExpression = spell.BuildSuggestedExpression(GetDictionaryPath(spellOptions, config),
                    spellDictionary, spellOptions, spellSourceCdo, config, result.NumberOfResults,
                    search.CreateWholeExpressionGroup(query), query);
            }

            Zallavio.SearchEngine.Web.AjaxService.SearchResultWrapper toReturn = new Zallavio.SearchEngine.Web.AjaxService.SearchResultWrapper();
            // Live data samples are copied into an array when present, and otherwise sent as null.
            if (result != null && result.LiveDataSamples != null)
                toReturn.LiveDataSamples = result.LiveDataSamples.ToArray();
            else
                toReturn.LiveDataSamples = null;
            toReturn.Results = result;
            // Edition is encoded as 1 for Premium, 2 for Basic and 3 for any other level,
            // including Enterprise.
            toReturn.Edition = editionLicense.Level == Zallavio.SearchEngine.LicenseType.Premium ? 1 : editionLicense.Level == Zallavio.SearchEngine.LicenseType.Basic ? 2 : 3;
            toReturn.NumberOfResults = result.NumberOfResults;
            toReturn.IgnoredWords = result.IgnoredWords;
            toReturn.SuggestedSearchExpression = suggestedSearchExpression;
            // Query keywords are the child element contents of the agent's QueryGroup, converted
            // to a string array.
            toReturn.QueryKeywords = (string[])search.QueryGroup.GetChildElementContents().ToArray(typeof(string));

            return toReturn;
        }

        /// <summary>
        /// Resolves the index folder the same way as RunSearch and returns at most the requested
        /// number of most popular searches from the register built on that folder.
        /// </summary>
        internal static Zallavio.SearchEngine.Web.AjaxService.SearchCloudWrapper GetSearchCloud(
            string path,
            ICache cache,
            int numberOfMostPopularSearches,
            IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration webConfigHolder) {

            if (Utils.AppSetting("SharedIndexServerPath", webConfigHolder) is string && Utils.AppSetting("SharedIndexServerPath", webConfigHolder).Length > 0)
                path = Utils.AppSetting("SharedIndexServerPath", webConfigHolder);

            string serverPath = null;
            if (path.Contains(@"${temp}"))
                serverPath = path;
            else
                serverPath = ResolveServerPath(path, hostingEnvironment);

            PopularAutoCompleteRegister register = new PopularAutoCompleteRegister(cache, serverPath);
            Zallavio.SearchEngine.Web.AjaxService.SearchCloudWrapper result = new Zallavio.SearchEngine.Web.AjaxService.SearchCloudWrapper();
            result.Items = register.GetMostPopularSearches( numberOfMostPopularSearches);
            return result;
        }

        /// <summary>
        /// Returns the content and location category lists. Both are read from the cache under keys
        /// built from the lower-cased path, and if either entry is missing, both are rebuilt from
        /// the index and stored again.
        /// </summary>
        internal static Zallavio.SearchEngine.Web.AjaxService.CategoryListWrapper GetCategoryLists(string path, ICache cache, IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration webConfigHolder) {
            ContentCategoryRecord[] contentCategories = null;
            LocationCategoryRecord[] locationCategories = null;
            List<StringAndIDWrapper> locationResult = null;
            List<StringAndIDWrapper> contentResult = null;
            
            object contentListObj = cache.GetItem(@"search_category_list_cdo_" + path.ToLower());
            object locationListObj = cache.GetItem(@"search_category_list_location_" + path.ToLower());
            if (contentListObj != null)
                contentResult = (List<StringAndIDWrapper>)contentListObj;
            if (locationListObj != null)
                locationResult = (List<StringAndIDWrapper>)locationListObj;

            if (contentListObj == null || locationListObj == null) {
                if (Utils.AppSetting("SharedIndexServerPath", webConfigHolder) is string && Utils.AppSetting("SharedIndexServerPath", webConfigHolder).Length > 0)
                    path = Utils.AppSetting("SharedIndexServerPath", webConfigHolder);

                string serverPath = null;
                if (path.Contains(@"${temp}"))
                    serverPath = path;
                else
                    serverPath = ResolveServerPath(path, hostingEnvironment);

                Zallavio.SearchEngine.Configuration config = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);
                // The static index name is used here too, so it reflects any numbered license key
                // an earlier RunSearch accepted.
                SearchAgent search = new SearchAgent(index, config);
                contentCategories = search.GetContentCategoryRecords();
                locationCategories = search.GetLocationCategoryRecords();

                locationResult = new List<StringAndIDWrapper>(locationCategories.Length);
                foreach (var cat in locationCategories) {
                    string catName = cat.Name;
                    // A location named '[none]' is kept with an empty display name, whereas a
                    // content category named '[none]' is dropped entirely.
                    if (catName == @"[none]")
                        catName = "";
                    StringAndIDWrapper item = new StringAndIDWrapper();
                    item.Value = catName;
                    item.Id = cat.ID;
                    locationResult.Add(item);
                }

                contentResult = new List<StringAndIDWrapper>(contentCategories.Length);
                foreach (var cat in contentCategories) {
                    if (cat.Name != @"[none]") {
                        StringAndIDWrapper item = new StringAndIDWrapper();
                        item.Value = cat.Name;
                        item.Id = cat.ID;
                        contentResult.Add(item);
                    }
                }

                // Each list is cached for 365 days, and a file in the server folder
                // (temp_cache_cdo.txt or temp_cache_location.txt) is passed to the cache with it.
                cache.AddItem(@"search_category_list_cdo_" + path.ToLower(), contentResult, Path.Combine(serverPath, @"temp_cache_cdo.txt"), TimeSpan.FromDays(365));
                cache.AddItem(@"search_category_list_location_" + path.ToLower(), locationResult, Path.Combine(serverPath, @"temp_cache_location.txt"), TimeSpan.FromDays(365));
            }
            Zallavio.SearchEngine.Web.AjaxService.CategoryListWrapper response = new Zallavio.SearchEngine.Web.AjaxService.CategoryListWrapper();
            response.LocationCategories = locationResult;
            response.ContentCategories = contentResult;
            return response;
        }

        /// <summary>
        /// Returns preview text for one result URL through SearchResultPreviewHelper. pageNumber
        /// only sets the first-page flag passed to the helper, and numPreviewCharacters is
        /// forwarded unchanged.
        /// </summary>
        internal static Zallavio.SearchEngine.Web.AjaxService.StringWrapper GetDocumentText(
            string path,
            string url,
            int pageNumber,
            int numPreviewCharacters,
            ICache cache,
            IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration webConfigHolder) {

            if (Utils.AppSetting("SharedIndexServerPath", webConfigHolder) is string && Utils.AppSetting("SharedIndexServerPath", webConfigHolder).Length > 0)
                path = Utils.AppSetting("SharedIndexServerPath", webConfigHolder);

            string serverPath = null;
            if (path.Contains(@"${temp}"))
                serverPath = path;
            else
                serverPath = ResolveServerPath(path, hostingEnvironment);

            Zallavio.SearchEngine.Configuration config = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);
            SearchResultPreviewHelper previewHelper = new SearchResultPreviewHelper();
            string text = previewHelper.GetDocumentText(pageNumber == 1, numPreviewCharacters, config, url);
            Zallavio.SearchEngine.Web.AjaxService.StringWrapper response = new Zallavio.SearchEngine.Web.AjaxService.StringWrapper();
            response.Value = text;
            return response;
        }

        /// <summary>
        /// Gets autocomplete suggestions for the typed phrase from the resolved index folder and
        /// returns them as a list of SuggestionResultPair items.
        /// </summary>
        internal static Zallavio.SearchEngine.Web.AjaxService.SuggestionPairListWrapper GetSuggestionPairs(bool hasService, string path,
            string minChars, 
            string maxSuggestions,
            string phrase,
            string suggestionSource,
            bool limitStartWord, 
            ICache cache,
            IHostingEnvironment hostingEnvironment,
            Microsoft.Extensions.Configuration.IConfiguration webConfigHolder) {

            SearchBoxAutoCompleteHelper register = new SearchBoxAutoCompleteHelper();
            if (Utils.AppSetting("SharedIndexServerPath", webConfigHolder) is string && Utils.AppSetting("SharedIndexServerPath", webConfigHolder).Length > 0)
                path = Utils.AppSetting("SharedIndexServerPath", webConfigHolder);

            string serverPath = null;
            if (path.Contains(@"${temp}"))
                serverPath = path;
            else
                serverPath = ResolveServerPath(path, hostingEnvironment);

            // minChars is parsed as a short and then narrowed to a byte, so values wrap modulo 256
            // (300 becomes 44, -1 becomes 255), and non-numeric text throws FormatException.
            // suggestionSource must exactly name an AutoCompleteSuggestionSource member, case
            // included, or Enum.Parse throws.
            var inputSuggestions = register.GetSuggestions(phrase, serverPath, limitStartWord, (byte)short.Parse(minChars), maxSuggestions, cache,
                (AutoCompleteSuggestionSource)Enum.Parse(AutoCompleteSuggestionSource.IndexLexicon.GetType(), suggestionSource), hasService);
            List<SuggestionResultPair> suggestions = new List<SuggestionResultPair>();
            // Each item is cast to SuggestionResultPair; an item of any other type throws
            // InvalidCastException.
            foreach (var item in inputSuggestions)
                suggestions.Add((Zallavio.SearchEngine.Web.SuggestionResultPair)item);

            Zallavio.SearchEngine.Web.AjaxService.SuggestionPairListWrapper result = new Zallavio.SearchEngine.Web.AjaxService.SuggestionPairListWrapper();
            result.Items = suggestions;
            return result;
        }
        #endregion
    }
}
