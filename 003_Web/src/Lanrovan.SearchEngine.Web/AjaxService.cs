/*
 * Answers the search front end's Ajax calls. Each entry point turns the given server path into an
 * index directory through ResolveIndexPath, loads the cached index Configuration and returns a
 * small wrapper object. ExecuteSearch does the most work: it checks the license against as many as
 * five configured keys and throws LicenseException if none pass, then decrypts excluded URLs, runs
 * a paged SearchAgent search and rewrites alias URLs. On the first page it also queues a
 * popular-search registration, and when Edition2License is Regular it builds a spelling
 * suggestion. The static license fields are created in the static constructor and shared by all
 * calls.
 */
using System;
using System.Collections.Generic;
using Zallavio.SearchEngine.Search;
using System.Xml.Serialization;
using Zallavio.SearchEngine.Web;
using Zallavio.SearchEngine.Web.AjaxService;
using AjaxService = Zallavio.SearchEngine.Web.AjaxService;
using System.Collections;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using System.Threading;
using Zallavio.SearchEngine.DataAccess;
using System.ComponentModel;
using Zallavio.SearchEngine.Suggestions;
using System.Linq;
using Zallavio.SearchEngine.Utils;
using Microsoft.Extensions.Configuration;
using Zallavio.SearchEngine;
using LicenseValidation;

namespace SearchEngineHost
{
    /// <summary>
    /// Holds only static members, so its license state is shared by every request in the process.
    /// </summary>
    internal class SearchAjaxHost
    {

        #region static fields
        /// <summary>
        /// Passed to every SearchAgent this class creates. It starts from the static constructor's
        /// value and is overwritten when one of the numbered extra keys validates in ExecuteSearch,
        /// so later calls, GetCategoryLists included, use that key.
        /// </summary>
        private static string licenseKey;
        /// <summary>
        /// Controls whether ExecuteSearch builds spelling suggestions and which Edition number the
        /// result wrapper reports.
        /// </summary>
        private static LicenseLevel Edition2License;
        /// <summary>
        /// IsValid asks licenseChecker only when this level is Regular; at any other level every
        /// validation returns false.
        /// </summary>
        private static LicenseLevel WebServerOrSiteSyncLicense;
        private static LicenseChecker licenseChecker;
        #endregion

        /// <summary>
        /// Appends two suffixes to uRL when uRL contains a marker string, when originalURL equals
        /// one of three values, or when a setting (lower-cased) equals a given value. Otherwise it
        /// returns a separate string and drops uRL. Only the second suffix depends on whether
        /// originalURL matched.
        /// </summary>
        internal static string AppendModeSuffix(string uRL, string originalURL, IConfiguration config)
        {
            // The null check lets a null uRL skip the substring test instead of throwing.
            bool urlMatches = uRL != null && uRL.Contains(KeyedTransform.KeyedByteTransform.BZMrALqnAu(~1729140932 ^ -1729139509));
            bool originalMatches = originalURL == KeyedTransform.KeyedByteTransform.BZMrALqnAu(1653539409 ^ 1653540065)
                || originalURL == KeyedTransform.KeyedByteTransform.BZMrALqnAu(1297463114 ^ -1840942051 ^ -552548915)
                || originalURL == KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1455564706 ^ -1455563046);
            // The ?? "" turns a missing setting into an empty string so ToLowerInvariant does not
            // throw.
            if (urlMatches || originalMatches
                || (Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1160787742 ^ 1160788764), config) ?? "").ToLowerInvariant() == KeyedTransform.KeyedByteTransform.BZMrALqnAu(671151116 ^ 671152222))
            {
                // String concatenation treats null as empty, so a null uRL that qualified only
                // through the setting comes back as just the two suffixes.
                uRL += KeyedTransform.KeyedByteTransform.BZMrALqnAu(671151116 ^ 671152210);
                if (originalMatches)
                    uRL += KeyedTransform.KeyedByteTransform.BZMrALqnAu(2091488197 ^ 2091491185);
                else
                    uRL += KeyedTransform.KeyedByteTransform.BZMrALqnAu(1735757643 ^ 1735754313);
                return uRL;
            }
            return KeyedTransform.KeyedByteTransform.BZMrALqnAu(2026271402 ^ 2026274668);
        }

        /// <summary>
        /// Reads the secret from the classic ConfigurationManager app settings, not from the
        /// IConfiguration used elsewhere. When that setting is absent it falls back to the
        /// one-argument SSTCryptographer.Decrypt overload.
        /// </summary>
        private static string DecryptedHiddenField(string cipherText)
        {
            string sstSecretKey = System.Configuration.ConfigurationManager.AppSettings[KeyedTransform.KeyedByteTransform.BZMrALqnAu(714566834 ^ 714564170)];
            if (sstSecretKey != null)
                return Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(cipherText, sstSecretKey);
            return Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(cipherText);
        }

        /// <summary>
        /// Builds the preset dictionary path for a language by putting a prefix before the
        /// attribute's file name inside the index directory. Returns null when the language has no
        /// file name. A null Configuration throws before any lookup.
        /// </summary>
        private static string getSuggestionDictionary(LanguageType lang, Configuration c)
        {
            if (c == null)
                throw new InvalidOperationException(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-852472604 << 5 ^ -1509321794));
            string name = DictionaryFilenameAttribute.GetAttribute(lang).Filename;
            if (name != null && name.Length > 0)
            {
                return Path.Combine(c.IndexDirectory, KeyedTransform.KeyedByteTransform.BZMrALqnAu(714566834 ^ 714570912) + name);
            }
            return null;
        }

        /// <summary>
        /// Parses the name case-insensitively; as with any Enum.Parse, numeric strings are accepted
        /// too. Null, empty or unparseable input leaves Neutral. A parse failure is logged with the
        /// input, the message and the stack trace and is not rethrown, so a bad client value does
        /// not abort the search.
        /// </summary>
        private static LanguageType getSuggestionLanguage(string lang, Configuration c)
        {
            LanguageType myLang = LanguageType.Neutral;
            try
            {
                if (lang != null && lang.Length > 0)
                    myLang = (LanguageType)Enum.Parse(typeof(LanguageType), lang, true);
            }
            catch (Exception ex)
            {
                Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry(KeyedTransform.KeyedByteTransform.BZMrALqnAu(714566834 ^ 714570882), KeyedTransform.KeyedByteTransform.BZMrALqnAu(-181044196 ^ -595009095 ^ 700288481) + lang +
                    KeyedTransform.KeyedByteTransform.BZMrALqnAu(~1729140932 ^ -1729136715)
                    + ex.Message + KeyedTransform.KeyedByteTransform.BZMrALqnAu(530206836 ^ 530207064)
                    + ex.StackTrace, c);
            }
            return myLang;
        }

        /// <summary>
        /// Works like getSuggestionLanguage, but the fallback is
        /// PresetDictionaryAndOptionalSearchLexicon when the source is null, empty or not a valid
        /// name.
        /// </summary>
        private static SpellingSuggestionSource getSuggestionSource(string source, Configuration c)
        {
            SpellingSuggestionSource mySource = SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon;
            try
            {
                if (source != null && source.Length > 0)
                    mySource = (SpellingSuggestionSource)Enum.Parse(typeof(SpellingSuggestionSource), source, true);
            }
            catch (Exception ex)
            {
                Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry(KeyedTransform.KeyedByteTransform.BZMrALqnAu(62744311 << 3 ^ 501950344), KeyedTransform.KeyedByteTransform.BZMrALqnAu(1021630449 ^ 1021625991) + source +
                    KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1330576884 << 1 ^ 1633818104)
                    + ex.Message + KeyedTransform.KeyedByteTransform.BZMrALqnAu(-397483306 ^ -397483014)
                    + ex.StackTrace, c);
            }
            return mySource;
        }

        /// <summary>
        /// ExecuteSearch passes (key, security, serverSecurity, ""), so the key arrives as domain.
        /// ValidateLicense takes the values in a different order: customer, password, domain,
        /// packageType. Any exception from the checker counts as invalid.
        /// </summary>
        private static bool IsValid(string domain, string password, string customer, string packageType)
        {
            // A null key becomes empty so the checker never receives null for the domain.
            if (domain == null)
                domain = "";
            bool isValid = false;
            try
            {
                if (WebServerOrSiteSyncLicense.Level == LicenseType.Regular)
                {
                    isValid = licenseChecker.ValidateLicense(customer, password, domain, packageType);
                }
            }
            catch (Exception)
            {
                isValid = false;
            }
            return isValid;
        }



        /// <summary>
        /// A path starting with a given prefix has every occurrence of a second string removed
        /// (String.Replace is not limited to the start) and is then combined with WebRootPath.
        /// Other paths come back unchanged. If the remainder is rooted, Path.Combine returns it as
        /// is.
        /// </summary>
        private static string ReplaceVirtualPath(string path, IHostingEnvironment hosting)
        {
            if (path.StartsWith(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1572749501 ^ -1572749473)))
            {
                path = path.Replace(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1916005013 ^ 1916005001), "");
                // An unset web root is filled with the current directory on the shared hosting
                // object, so later calls see that value too.
                if (string.IsNullOrEmpty(hosting.WebRootPath))
                {
                    hosting.WebRootPath = Directory.GetCurrentDirectory();
                }
                return Path.Combine(hosting.WebRootPath, path);
            }
            return path;
        }

        #region Ajax service

        /// <summary>
        /// Returns one page of results; pageNo counts from 1. The license check comes before any
        /// index access, so an unlicensed call throws without touching the index.
        /// additionalExpressions must not be null, because its Length is read.
        /// </summary>
        internal static AjaxService.SearchResultWrapper ExecuteSearch(string serverPath, string query, int pageNo, int numResultsPerPage,
            string searchType, string[] additionalExpressions, ICache cache, 
            FilterCollection filterCollection, string[] excludedURLs, string sortByExp,
            string language, string spellingDictionary,
            string source, string security, string serverSecurity, string virtualLocation,
            IHostingEnvironment hosting, IConfiguration config, FilterLoadLevel filterLoadLevel)
        {
            //check license
            bool isLicensed = IsValid(Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(270324629 >> 3 ^ 33786002), config), security, serverSecurity, "");
            // Tries the settings numbered 2 through 5 in order and stops at the first key that
            // validates. That key then becomes licenseKey for this search and for later ones.
            for (int i = 2; !isLicensed && i < 6; i++)
            {
                string moreLicenseKey = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1809522417 ^ 1809517585) + i.ToString(), config);
                if (moreLicenseKey != null)
                {
                    isLicensed = IsValid(moreLicenseKey, security, serverSecurity, "");
                    if (isLicensed)
                        licenseKey = moreLicenseKey;
                }
            }
            // Gathers diagnostics for the exception message. The package text is filled only when
            // the checker is consulted and its status equals a specific value.
            if (!isLicensed)
            {
                string packageTypeString = "";
                string licenseStatus = "";
                // A one-element default keeps attributes[0] readable when the checker is not
                // consulted.
                string[] attributes = new string[] { "" };
                if (WebServerOrSiteSyncLicense.Level == LicenseType.Regular)
                {
                    licenseStatus = licenseChecker.GetLicenseStatus();
                    attributes = licenseChecker.GetLicenseData();
                }
                if (licenseStatus == KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1223599550 ^ -1223598980))
                {
                    packageTypeString = KeyedTransform.KeyedByteTransform.BZMrALqnAu(-589318993 >> 2 ^ -147325429) + attributes[0];
                }

                // The message combines both security values, the license level, the package text
                // and the executing assembly's full name.
                throw new System.ComponentModel.LicenseException(typeof(SearchAjaxHost),
                    null,
                    KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1046153951 ^ -1046157747)
                    + security
                    + KeyedTransform.KeyedByteTransform.BZMrALqnAu(2018377172 ^ 2018375142)
                    + serverSecurity
                    + KeyedTransform.KeyedByteTransform.BZMrALqnAu(~780753816 ^ -780751787)
                    + WebServerOrSiteSyncLicense.Level
                    + KeyedTransform.KeyedByteTransform.BZMrALqnAu(-636046513 ^ 947084141 ^ -496639984) +
                    packageTypeString + KeyedTransform.KeyedByteTransform.BZMrALqnAu(176872545 ^ 176870483) +
                    System.Reflection.Assembly.GetExecutingAssembly().FullName);
            }

            //check resource is located under virtual directory using config...
            serverPath = ResolveIndexPath(ref serverPath, hosting, config);

            //decrypt excluded URLs
            string[] decryptedExcludedURLs = null;
            // Null or empty input leaves decryptedExcludedURLs null, and SearchOptions receives
            // that null.
            if (excludedURLs != null && excludedURLs.Length > 0)
            {
                decryptedExcludedURLs = new string[excludedURLs.Length];
                for (int i = 0; i < decryptedExcludedURLs.Length; i++)
                    decryptedExcludedURLs[i] = DecryptedHiddenField(excludedURLs[i]);
            }

            //get search agent
            Configuration config1 = SearchResultPreviewHelper.GetCachedConfig(cache, serverPath);
            SearchAgent sa = new SearchAgent(licenseKey, config1);
            sa.FilterLoadLevel = filterLoadLevel;

            //perform search on index lexicon
            SearchOptions so = null;
            // An empty expression array is turned into null before SearchOptions is built.
            if (additionalExpressions.Length == 0)
                additionalExpressions = null;
            so = new SearchOptions(searchType, additionalExpressions, decryptedExcludedURLs,
                filterCollection,
                SortBy.FromString(sortByExp));

            // Asks for the page as an inclusive 1-based range. For example, pageNo 3 with 10 per
            // page requests results 21 through 30.
            SearchResult sr = sa.Search(query, so, (pageNo - 1) * numResultsPerPage + 1, pageNo * numResultsPerPage);

            //replace URLs for alias path
            string aliasPath = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1809522417 ^ 1809517925), config);
            string aliasPath2 = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(333476519 ^ 333472123), config);
            // Both alias settings must be present. String.Replace is ordinal, so when URLs are not
            // case sensitive only the lower-cased alias is matched in each result URI.
            if (aliasPath != null && aliasPath2 != null)
                for (int i = 0; i < sr.Count; i++)
                {
                    if (!config1.URLCaseSensitive)
                        sr[i].UriString = sr[i].UriString.Replace(aliasPath.ToLower(), aliasPath2);
                    else
                        sr[i].UriString = sr[i].UriString.Replace(aliasPath, aliasPath2);
                }

            //do things after first page load only
            if (pageNo == 1)
            {
                //get popular auto-complete register instance to register search
                string appPath = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(2089138943 ^ 2089135839), config) ?? "";
                // A missing server list gives null for ips; Split does not trim, so "a, b" yields
                // " b" with its space.
                string serverListStr = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-747001166 ^ -746996162), config);
                string[] ips = serverListStr == null ? null : serverListStr.Split(',');

                //get popular auto complete register instance in async thread, only done
                //after first search is done only
                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    // Runs on a thread-pool thread so the search response does not wait for the
                    // registration. The closure captures the query, the already resolved
                    // serverPath, the cache, appPath and ips.
                    PopularAutoCompleteRegister.RegisterSearch(query, serverPath, cache, appPath, ips);
                });
            }

            // create the spelling suggestions
            string suggestedExpression = "";
            // Without a Regular Edition2License the suggestion stays an empty string.
            if (Edition2License.Level == LicenseType.Regular)
            {
                SearchSuggestionsModel b = new SearchSuggestionsModel();
                LanguageType suggestLanguage = getSuggestionLanguage(language, config1);
                // A client-supplied dictionary name is placed in the index directory under the
                // same kind of prefix getSuggestionDictionary uses.
                if (spellingDictionary != null && spellingDictionary.Length > 0)
                    spellingDictionary = Path.Combine(config1.IndexDirectory, KeyedTransform.KeyedByteTransform.BZMrALqnAu(1021630449 ^ 1021626339) + spellingDictionary);
                SpellingSuggestionSource suggestSource = getSuggestionSource(source, config1);
                // Combines the preset language dictionary (null when the language has none), the
                // custom dictionary, the suggestion source, the result count and the
                // whole-expression group built from the query.
                suggestedExpression = b.BuildSuggestedExpression(
                    getSuggestionDictionary(suggestLanguage, config1),
                    spellingDictionary,
                    suggestLanguage,
                    suggestSource,
                    config1, sr.NumberOfResults, sa.CreateWholeExpressionGroup(query), query);
            }

            //create wrapper and return
            SearchResultWrapper wrapper = new SearchResultWrapper();
            if (sr != null && sr.LiveDataSamples != null)
                wrapper.LiveDataSamples = sr.LiveDataSamples.ToArray();
            else
                wrapper.LiveDataSamples = null;

            wrapper.Results = sr;
            // Maps the edition level to a number: WebServerOrSmbSiteSync gives 1, Trial gives 2
            // and any other level gives 3.
            wrapper.Edition = Edition2License.Level == LicenseType.WebServerOrSmbSiteSync ? 1 : 
                (Edition2License.Level == LicenseType.Trial ? 2 : 3);
            wrapper.NumberOfResults = sr.NumberOfResults;
            wrapper.IgnoredWords = sr.IgnoredWords;
            wrapper.SuggestedSearchExpression = suggestedExpression;
            // The non-generic ToArray(Type) result is cast to string[] for serialization.
            wrapper.QueryKeywords = (string[])sa.QueryGroup.GetChildElementContents().ToArray(typeof(string));

            return wrapper;
        }

        /// <summary>
        /// A non-empty override setting replaces serverPath, and through ref the caller's variable
        /// as well. Unless a second setting equals a given value, a path containing a certain
        /// string is refused with an exception. A path containing another marker is used unchanged;
        /// every other path goes through ReplaceVirtualPath.
        /// </summary>
        private static string ResolveIndexPath(ref string serverPath, IHostingEnvironment hosting, IConfiguration config)
        {
            //allow index resource to be overriden in config
            if (Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-839004914 ^ -839001602), config) != null &&
                Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-2079995196 ^ -2079990220), config).Length > 0)
                serverPath = Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(843191193 >> 3 ^ 105404035), config);

            // The setting is read twice: the first read's null check protects the ToLowerInvariant
            // call on the second.
            if (!(Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(176474126 ^ 176479542), config) != null &&
                Utils.AppSetting(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1869171867 ^ 583475535 ^ 1303279852), config).ToLowerInvariant() == KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1369695929 >> 6 ^ -21398473))
                && serverPath.Contains(KeyedTransform.KeyedByteTransform.BZMrALqnAu(~1729140932 ^ -1729140961)))
                throw new Exception(KeyedTransform.KeyedByteTransform.BZMrALqnAu(-52362582 ^ -52357326));

            string actualServerPath;
            if (serverPath.Contains(KeyedTransform.KeyedByteTransform.BZMrALqnAu(780476405 ^ 780470237)))
                actualServerPath = serverPath;
            else
                actualServerPath = ReplaceVirtualPath(serverPath, hosting);
            return actualServerPath;
        }

        /// <summary>
        /// Searches for cloud of popular searches
        /// </summary>
        internal static AjaxService.SearchCloudWrapper GetPopularSearches(string serverPath, 
            ICache cache,
            int limit,
            IHostingEnvironment hosting, IConfiguration config)
        {
            // limit goes straight to GetMostPopularSearches.
            string actualServerPath = ResolveIndexPath(ref serverPath, hosting, config);
            PopularAutoCompleteRegister par = new PopularAutoCompleteRegister(cache, actualServerPath);
            AjaxService.SearchCloudWrapper wrapper = new AjaxService.SearchCloudWrapper();
            wrapper.Items = par.GetMostPopularSearches(limit);
            
            return wrapper;
        }

        /// <summary>
        /// Cache keys combine a prefix with the lower-cased serverPath. If either list is missing,
        /// both are rebuilt from the index through SearchAgent and stored again.
        /// </summary>
        internal static AjaxService.CategoryListWrapper GetCategoryLists(string serverPath, ICache cache, IHostingEnvironment hosting, IConfiguration config)
        {
            ContentCategoryRecord[] contentCategories = null;
            LocationCategoryRecord[] locationCategories =  null;
            List<AjaxService.StringAndIDWrapper> locationCategoriesOut = null;
            List<AjaxService.StringAndIDWrapper> contentCategoriesOut = null;

            //get from cache if possible
            object ccJson=cache.GetItem(KeyedTransform.KeyedByteTransform.BZMrALqnAu(688837620 ^ 688835546) + serverPath.ToLower());
            object lcJson=cache.GetItem(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1873764356 ^ 97864734 ^ 1786393704) + serverPath.ToLower());
            // The cast expects the cached object to be this list type; any other type throws
            // InvalidCastException.
            if (ccJson != null)
                contentCategoriesOut = (List<AjaxService.StringAndIDWrapper>)ccJson;
            if (lcJson != null)
                locationCategoriesOut = (List<AjaxService.StringAndIDWrapper>)lcJson;

            //if not in cache, run search agent
            string actualServerPath;
            // Both lists are rebuilt when either one is missing from the cache.
            if (ccJson == null || lcJson == null)
            {
                actualServerPath = ResolveIndexPath(ref serverPath, hosting, config);
                Configuration configuration = SearchResultPreviewHelper.GetCachedConfig(cache, actualServerPath);
                SearchAgent sa = new SearchAgent(licenseKey, configuration);
                contentCategories = sa.GetContentCategoryRecords();
                locationCategories = sa.GetLocationCategoryRecords();

                locationCategoriesOut = new List<AjaxService.StringAndIDWrapper>(locationCategories.Length);
                foreach (LocationCategoryRecord locCat in locationCategories)
                {
                    string catName = locCat.Name;
                    // One location name is swapped for a display string; all other names pass
                    // through unchanged.
                    if (catName == KeyedTransform.KeyedByteTransform.BZMrALqnAu(~-574875976 ^ 574878207))
                        catName = KeyedTransform.KeyedByteTransform.BZMrALqnAu(-132218704 << 3 ^ -1057743542);
                    AjaxService.StringAndIDWrapper catWrapper = new AjaxService.StringAndIDWrapper();
                    catWrapper.Value = catName;
                    // The record ID is cast to int for the wrapper.
                    catWrapper.Id = (int)locCat.ID;
                    locationCategoriesOut.Add(catWrapper);
                }

                contentCategoriesOut = new List<AjaxService.StringAndIDWrapper>(contentCategories.Length);
                foreach (ContentCategoryRecord conCat in contentCategories)
                {
                    // One content category name is left out of the output list.
                    if (conCat.Name != KeyedTransform.KeyedByteTransform.BZMrALqnAu(1475490883 ^ 1475489019))
                    {
                        AjaxService.StringAndIDWrapper catWrapper = new AjaxService.StringAndIDWrapper();
                        catWrapper.Value = conCat.Name;
                        catWrapper.Id = (int)conCat.ID;
                        contentCategoriesOut.Add(catWrapper);
                    }
                }

                //cache categories in file based cache for 365 days...
                cache.AddItem(KeyedTransform.KeyedByteTransform.BZMrALqnAu(1207878657 ^ 1207884847) + serverPath.ToLower(), contentCategoriesOut, Path.Combine(actualServerPath, KeyedTransform.KeyedByteTransform.BZMrALqnAu(-322329073 ^ -322322725)), TimeSpan.FromDays(365));
                // Each entry is stored with a path inside the index directory and a 365-day
                // TimeSpan.
                cache.AddItem(KeyedTransform.KeyedByteTransform.BZMrALqnAu(62744311 << 3 ^ 501952458) + serverPath.ToLower(), locationCategoriesOut, Path.Combine(actualServerPath, KeyedTransform.KeyedByteTransform.BZMrALqnAu(-844531160 ^ -844537146)), TimeSpan.FromDays(365));
            }

            CategoryListWrapper wrapper = new CategoryListWrapper();
            wrapper.LocationCategories = locationCategoriesOut;
            wrapper.ContentCategories = contentCategoriesOut;
            return wrapper;
        }

        /// <summary>
        /// hitCount is only compared with 1, and that result becomes GetDocumentText's first
        /// argument; hitLength and filePath are passed through.
        /// </summary>
        internal static AjaxService.StringWrapper GetDocumentPreview(string serverPath, string filePath, int hitCount, int hitLength, ICache cache, IHostingEnvironment hosting, IConfiguration config)
        {
            string actualServerPath = ResolveIndexPath(ref serverPath, hosting, config);
            
            Configuration configuration = SearchResultPreviewHelper.GetCachedConfig(cache, actualServerPath);
            SearchResultPreviewHelper helper = new SearchResultPreviewHelper();
            string html = helper.GetDocumentText(hitCount == 1, hitLength, configuration, filePath);
            AjaxService.StringWrapper wrapper = new AjaxService.StringWrapper();
            wrapper.Value = html;
            return wrapper;
        }


        /// <summary>
        /// fuzzySpelling is parsed as a short and truncated to a byte in the default unchecked
        /// context, so "300" becomes 44 and "-1" becomes 255; non-numeric text throws
        /// FormatException. highlightClass is parsed as an AutoCompleteSuggestionSource name,
        /// case-sensitively.
        /// </summary>
        internal static AjaxService.SuggestionPairListWrapper GetAutoCompleteSuggestions(bool isCssOn, string serverPath,
            string fuzzySpelling, string matchesPerType, string expression, string highlightClass,
            bool caseSensitive, ICache cache, IHostingEnvironment hosting, IConfiguration config)
        {
            SearchBoxAutoCompleteHelper helper = new SearchBoxAutoCompleteHelper();
            string actualServerPath = ResolveIndexPath(ref serverPath, hosting, config);

            //get registry items...
            ArrayList items = helper.GetSuggestions(expression, actualServerPath, caseSensitive, 
                (byte)short.Parse(fuzzySpelling),
                matchesPerType, cache, (AutoCompleteSuggestionSource)Enum.Parse(AutoCompleteSuggestionSource.IndexLexicon.GetType(), highlightClass), isCssOn);
            
            //copy array items to generic list
            List<SuggestionResultPair> items2 = new List<SuggestionResultPair>();
            // foreach casts each ArrayList element, so an element of another type throws
            // InvalidCastException.
            foreach (SuggestionResultPair item in items)
                items2.Add(item);

            //copy generic list to wrapper class so that ws can access it...
            AjaxService.SuggestionPairListWrapper wrapper = new AjaxService.SuggestionPairListWrapper();
            wrapper.Items = items2;
            return wrapper;
        }
        #endregion

    	/// <summary>
    	/// Runs once, before any static member is used, so every entry point finds the license
    	/// objects already created.
    	/// </summary>
    	static SearchAjaxHost()
		{
			licenseKey = KeyedTransform.KeyedByteTransform.BZMrALqnAu(-1486046213 >> 6 ^ -23221275);
			Edition2License = new LicenseLevel();
			WebServerOrSiteSyncLicense = new LicenseLevel();
			licenseChecker = new LicenseChecker();
		}
    }
}
