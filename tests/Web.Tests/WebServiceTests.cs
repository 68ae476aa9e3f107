/*
 * Tests the search web service over real HTTP, along with some of the code behind it.
 * WebServiceFixture imports three text files into an index once per class, adds a location for the
 * sub folder and a content category, and starts an ASP.NET Core host on a loopback port. The
 * host's whitelist covers the fixture's temporary root. Post sends JSON to a SearchAPI route and
 * parses the reply. Some tests go through the HTTP routes, while others call the search pieces
 * directly with a cache over MemoryCache.Default, as the service does after its checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Suggestions;
using Zallavio.SearchEngine.Web;
using Zallavio.SearchEngine.Web.AjaxService;
using Zallavio.SearchEngine.Web.AjaxService.APIController;
using Zallavio.SearchEngine.Web.AjaxService.WCF;

/// <summary>An index made by the engine and the search service started on 127.0.0.1 as Program starts it.</summary>
public class WebServiceFixture : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "web-" + Guid.NewGuid().ToString("N"));
    public readonly string IndexDir;
    public readonly string Docs;
    public readonly WebApplication App;
    public readonly HttpClient Client;

    public WebServiceFixture()
    {
        IndexDir = Path.Combine(Root, "index");
        Docs = Path.Combine(Root, "docs");
        Directory.CreateDirectory(IndexDir);
        Directory.CreateDirectory(Path.Combine(Docs, "sub"));
        File.WriteAllText(Path.Combine(Docs, "apples.txt"), "apples grow on trees in the orchard");
        File.WriteAllText(Path.Combine(Docs, "apricots.txt"), "apricots and apples are orange fruit");
        File.WriteAllText(Path.Combine(Docs, "sub", "plums.txt"), "plums are purple");
        Configuration configuration = new Configuration();
        configuration.IndexDirectory = IndexDir;
        configuration.WebProxySet = true;
        DocumentIndex index = new DocumentIndex(configuration);
        // Import indexes every file under docs, sub/plums.txt included, before the categories are
        // added.
        index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystemDocumentStore, Docs, "", "", "", ""));
        // The trailing slash makes the location URI the sub folder itself; after auto assignment,
        // the location search test expects plums.txt to be the only document there.
        index.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("sub", new Uri(Path.Combine(Docs, "sub")).AbsoluteUri + "/"));
        index.AutoAssignDocumentLocation(false);
        // No document is given the fruit category; it only shows up in the category list.
        index.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("fruit"));
        index.Close();

        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        // Port 0 lets the host pick a free port, and App.Urls gives the real address once
        // StartAsync has finished.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        // The whitelist entry admits any directory under Root, so the fixture's index passes and
        // /etc is refused.
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string> { { "Zallavio-SearchEngine-IndexDirectory-Whitelist", Root + "/*" } });
        // The controllers live in the assembly of SearchAPIController, so that assembly is added
        // as an application part for MapControllers to find them.
        builder.Services.AddControllers().AddNewtonsoftJson().AddApplicationPart(typeof(SearchAPIController).Assembly);
        App = builder.Build();
        App.MapControllers();
        App.StartAsync().Wait();
        // UseProxy false keeps loopback requests off any configured proxy.
        Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { BaseAddress = new Uri(App.Urls.First()) };
    }

    public JObject Post(string route, object body)
    {
        // The body is serialised with its property names as written, and a non-success status
        // fails with the route and status code in the message.
        HttpResponseMessage response = Client.PostAsync("api/SearchAPI/" + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
        Assert.True(response.IsSuccessStatusCode, route + ": " + response.StatusCode);
        return JObject.Parse(response.Content.ReadAsStringAsync().Result);
    }

    public string Uri(params string[] path)
    {
        // Joins Docs with the given parts, e.g. ("sub", "plums.txt") gives the file URI of
        // docs/sub/plums.txt.
        return new Uri(Path.Combine(new[] { Docs }.Concat(path).ToArray())).AbsoluteUri;
    }

    public void Dispose()
    {
        App.StopAsync().Wait();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

public class WebServiceTests : IClassFixture<WebServiceFixture>
{
    private readonly WebServiceFixture f;
    /// <summary>
    /// MemoryCache.Default is process-wide, so items cached here are visible to every test in the
    /// process.
    /// </summary>
    private readonly ICache cache = new MemoryCacheBasedCache(MemoryCache.Default);

    public WebServiceTests(WebServiceFixture fixture)
    {
        f = fixture;
    }

    [Fact]
    public void GetResultsAnswersTheLicenceErrorAtTheTrialLevelForAnyQuery()
    {
        foreach (string query in new[] { "apples", "" })
        {
            JObject answer = f.Post("GetResults", new { indexDirectory = f.IndexDir, query = query, resultPage = 1, resultsPerPage = 10 });
            // Even an empty query gets the licence error at the Trial level, and Results is null.
            Assert.StartsWith("License exception:", (string)answer["Exception"]);
            Assert.Contains("|Trial|", (string)answer["Exception"]);
            Assert.Equal(JTokenType.Null, answer["Results"].Type);
        }
    }

    [Fact]
    public void TheSearchBehindGetResultsFindsPagesAndSerialisesTheResults()
    {
        // SearchServiceCore.GetResults after its licence check: cached configuration, SearchAgent, SearchOptions, wrapper
        Configuration config = SearchResultPreviewHelper.GetCachedConfig(cache, f.IndexDir);
        SearchAgent agent = new SearchAgent("", config);
        agent.FilterLoadLevel = FilterLoadLevel.all;
        SearchOptions options = new SearchOptions(null, null, null, null, SortBy.FromString(null));
        // Range 2..2 returns one item while NumberOfResults counts both apples documents; which
        // one comes second depends on ranking, so either URI is accepted below.
        SearchResult result = agent.Search("apples", options, 2, 2);
        Assert.Equal(2, result.NumberOfResults);
        Assert.Single(result);
        // QueryKeywords come from the agent's QueryGroup after the search, converted to a string
        // array.
        SearchResultWrapper wrapper = new SearchResultWrapper { Results = result, NumberOfResults = result.NumberOfResults, IgnoredWords = result.IgnoredWords,
            QueryKeywords = (string[])agent.QueryGroup.GetChildElementContents().ToArray(typeof(string)) };
        JObject json = JObject.Parse(JsonConvert.SerializeObject(wrapper));
        Assert.Contains((string)json["Results"][0]["UriString"], new[] { f.Uri("apples.txt"), f.Uri("apricots.txt") });
        Assert.Equal(new[] { "apples" }, json["QueryKeywords"].ToObject<string[]>());

        // Restricted to sub, only plums.txt can match, through purple.
        SearchResult inLocation = agent.Search("purple OR apples", new SearchOptions("sub", null, null, null, null), 1, 10);
        Assert.Equal(f.Uri("sub", "plums.txt"), inLocation[0].UriString);
        Assert.Equal(1, inLocation.NumberOfResults);
        // An empty query gives no results.
        Assert.Equal(0, agent.Search("", options, 1, 10).NumberOfResults);
    }

    [Fact]
    public void SearchCloudHoldsTheRegisteredSearchesOfWordsInTheIndex()
    {
        // orchard is registered twice and counted twice, while orchad is not an index word and the
        // cloud leaves it out.
        foreach (string query in new[] { "orchard", "orchard", "purple", "orchad" })
            PopularAutoCompleteRegister.RegisterSearch(query, f.IndexDir, cache, "/", null);
        JObject cloud = f.Post("GetSearchCloud", new { indexDirectory = f.IndexDir, numberOfQueries = 10 });
        Assert.Equal(JTokenType.Null, cloud["Exception"].Type);
        Dictionary<string, int> tallies = cloud["Items"].ToDictionary(i => (string)i["Query"], i => (int)i["Tally"]);
        Assert.Equal(2, tallies["orchard"]);
        Assert.Equal(1, tallies["purple"]);
        Assert.False(tallies.ContainsKey("orchad"));

        // With the PopularSearches source, the prefix orc is completed to orchard, which finds one
        // document.
        JObject suggestions = f.Post("GetAutoComplete", new { hd = false, id = f.IndexDir, n = "5", p = "", q = "orc", s = "PopularSearches", tl = true });
        Assert.Equal("orchard", (string)suggestions["Items"][0]["Query"]);
        Assert.Equal(1, (int)suggestions["Items"][0]["NumberOfResults"]);
    }

    [Fact]
    public void TalliesAreWrittenToTheIndexDirectoryWhenTheCacheLetsThemGo()
    {
        string dir = Path.Combine(f.Root, "Tally");
        Directory.CreateDirectory(dir);
        foreach (string file in Directory.GetFiles(f.IndexDir))
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        MemoryCache memoryCache = new MemoryCache("tally");
        // A private cache lets the test dispose it, and the test expects disposal to write the
        // tally to SearchTally.txt in the registered directory.
        PopularAutoCompleteRegister.RegisterSearch("plums", dir, new MemoryCacheBasedCache(memoryCache), "/", null);
        memoryCache.Dispose();
        // The file holds the query and its count separated by a tab.
        Assert.Equal("plums\t1", File.ReadAllText(Path.Combine(dir, "SearchTally.txt")).Trim());
        // A new register over a fresh cache reads the tally back from the file.
        List<AutoCompletePopularSearchHelper.QueryTally> read = new PopularAutoCompleteRegister(new MemoryCacheBasedCache(new MemoryCache("read")), dir).GetMostPopularSearches(5);
        Assert.Equal("plums", read.Single().Query);
    }

    [Fact]
    public void AutoCompleteSuggestsIndexWordsWithTheirNumberOfResults()
    {
        // Only the last word ap is completed and fruit stays in front. Each suggestion counts 1:
        // only apricots.txt holds both fruit and apples, and fruit apricots likewise finds
        // apricots.txt alone.
        JObject answer = f.Post("GetAutoComplete", new { hd = true, id = f.IndexDir, n = "5", p = "", q = "fruit ap", s = "IndexLexicon", tl = true });
        Assert.Equal(JTokenType.Null, answer["Exception"].Type);
        var items = answer["Items"].Select(i => (string)i["Query"] + "|" + (int)i["NumberOfResults"]).ToArray();
        Assert.Equal(new[] { "fruit apples|1", "fruit apricots|1" }, items.OrderBy(s => s).ToArray());
    }

    [Fact]
    public void CategoryListsNameTheLocationsAndContentsAndAreCachedUnderTheResolvedDirectory()
    {
        JObject answer = f.Post("GetLocationAndContentCategories", new { indexDirectory = f.IndexDir });
        Assert.Equal(JTokenType.Null, answer["Exception"].Type);
        Assert.Contains("sub", answer["LocationCategories"].Select(c => (string)c["Value"]));
        // Besides sub, the location list holds an All entry.
        Assert.Contains("All", answer["LocationCategories"].Select(c => (string)c["Value"]));
        Assert.Equal(new[] { "fruit" }, answer["ContentCategories"].Select(c => (string)c["Value"]).ToArray());
        Assert.False((bool)answer["CategoriesEnabled"]);

        // with the service's own index directory set, a request may omit it: read and stored under the one key
        IConfiguration config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { { "Zallavio-SearchEngine-IndexDirectory", f.IndexDir } }).Build();
        // With a null directory, the service reads the index directory from the configuration key
        // set above. The content list it returns is the very object cached under the fixed prefix
        // plus the lower-cased directory.
        CategoryListWrapper lists = SearchServiceCore.GetLocationAndContentCategories(null, cache, null, config);
        Assert.Equal("fruit", lists.ContentCategories.Single().Value);
        Assert.Same(lists.ContentCategories, cache.GetItem("Zallavio_Search_ContentCategories_" + f.IndexDir.ToLower()));
    }

    [Fact]
    public void PreviewTextIsTheDocumentTextCutToTheMaximum()
    {
        // mx 10 keeps the first ten characters, apples gro, and appends an ellipsis.
        JObject answer = f.Post("GetPreviewText", new { indexDirectory = f.IndexDir, u = f.Uri("apples.txt"), p = 0, mx = 10 });
        Assert.Equal("apples gro...", (string)answer["Value"]);
    }

    [Fact]
    public void AnIndexDirectoryOutsideTheWhitelistIsRefused()
    {
        JObject answer = f.Post("GetSearchCloud", new { indexDirectory = "/etc", numberOfQueries = 5 });
        Assert.Contains("not in the whitelist", (string)answer["Exception"]);
    }

    [Fact]
    public void AMisspeltQueryGetsASuggestedExpressionFromTheLexiconAndTheDictionary()
    {
        Configuration config = SearchResultPreviewHelper.GetCachedConfig(cache, f.IndexDir);
        SearchAgent agent = new SearchAgent("", config);
        string query = "appels -orchad";
        SearchSuggestionsModel model = new SearchSuggestionsModel();
        List<string> misspelt = new List<string>();
        // FoundSpellingError fires once for each misspelt word, in query order.
        model.FoundSpellingError += (sender, e) => misspelt.Add(e.Word);
        // The lexicon source corrects each word from the index's own words and keeps the minus
        // sign, so appels -orchad becomes apples -orchard.
        string expression = model.BuildSuggestedExpression(null, null, LanguageType.English, SpellingSuggestionSource.SearchLexicon, config,
            agent.Search(query, null, 1, 10).NumberOfResults, agent.CreateWholeExpressionGroup(query), query);
        Assert.Equal("apples -orchard", expression);
        Assert.Equal(new[] { "appels", "orchad" }, misspelt);

        string dictionaries = Path.Combine(f.IndexDir, "Dictionaries");
        Directory.CreateDirectory(dictionaries);
        // The dictionary file is named from the English language's attribute and holds only three
        // words.
        File.WriteAllLines(Path.Combine(dictionaries, DictionaryFilenameAttribute.GetAttribute(LanguageType.English).Filename), new[] { "apples", "grow", "trees" });
        query = "apples \"grow on treez\"";
        // With the preset dictionary, treez inside the phrase becomes trees and the quotes stay.
        expression = new SearchSuggestionsModel().BuildSuggestedExpression(Path.Combine(dictionaries, "DICT-EN-US-USEnglish.dict"), null, LanguageType.English,
            SpellingSuggestionSource.PresetDictionary, config, 1, agent.CreateWholeExpressionGroup(query), query);
        Assert.Equal("apples \"grow on trees\"", expression);
        // A correctly spelt query yields null, because no suggestion is built.
        Assert.Null(new SearchSuggestionsModel().BuildSuggestedExpression(null, null, LanguageType.English, SpellingSuggestionSource.SearchLexicon, config, 0,
            agent.CreateWholeExpressionGroup("apples"), "apples"));
    }
}
