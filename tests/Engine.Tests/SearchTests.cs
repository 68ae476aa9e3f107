/*
 * Tests search over a small on-disk index that SearchIndexFixture builds once for the whole class.
 * The fixture writes four text files under a temporary folder and indexes them with a price in
 * each document's custom data. It then gives the index a location, a security group and a content
 * category before closing it. Each test opens its own SearchAgent on that index directory and
 * checks word, phrase and wildcard matching, boolean operators, category and filter restrictions,
 * sorting, paging, ignored words, lexicon look-ups and invalid expressions. ResultSortTests sorts
 * result items in memory without any index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Search;

/// <summary>An index of four text files the tests make: animals/ (location "Animals", group "Staff" for fox.txt),
/// food/, content "Recipes" for bread.txt, and a Price in each document's custom data.</summary>
public class SearchIndexFixture : IDisposable
{
    /// <summary>
    /// A fresh GUID-named folder per fixture keeps repeated or parallel runs from sharing files;
    /// Dispose deletes it.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "search-" + Guid.NewGuid().ToString("N"));

    public SearchIndexFixture()
    {
        // The index folder and both document folders must exist before files are written and the
        // index is opened on them.
        Directory.CreateDirectory(Path.Combine(Root, "index"));
        Directory.CreateDirectory(Path.Combine(Root, "docs", "animals"));
        Directory.CreateDirectory(Path.Combine(Root, "docs", "food"));
        Write("animals/fox.txt", "The quick brown fox jumps over the lazy dog.", "Price=30");
        Write("animals/bear.txt", "A brown bear, quick thinking and a fox.", "Price=5");
        Write("food/bread.txt", "Brown bread recipes for quick lunches.", "Price=12");
        Write("food/soup.txt", "Soup of the day.", "");
        // The index is filled in one pass and closed in finally, so the agents the tests open
        // later read a finished index even if a step here throws.
        DocumentIndex index = new DocumentIndex(NewConfiguration());
        try
        {
            foreach (string file in new[] { "animals/fox.txt", "animals/bear.txt", "food/bread.txt", "food/soup.txt" })
            {
                Document document = new Document(Uri(file), index.Configuration);
                // CustomData is the Price text recorded by Write; soup.txt gets an empty string
                // and so carries no Price.
                document.CustomData = (string)prices[file];
                index.AddDocument(document);
            }
            // The location is given the animals/ folder URI, and AutoAssignDocumentLocation then
            // places fox.txt and bear.txt in it, as the Animals tests expect.
            index.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Animals", Uri("animals/")));
            index.AutoAssignDocumentLocation(false);
            // The group URI docs/animals/fox is a prefix of fox.txt's URI but not of bear.txt's;
            // after auto assignment the tests expect fox.txt to be found only when Staff is among
            // the searcher's groups.
            index.AddSecurityGroup(SecurityGroupRecord.CreateSecurityGroupRecord("Staff", Uri("animals/fox")));
            index.AutoAssignDocumentSecurityGroup(false);
            index.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("Recipes"));
            // Content categories are not assigned from URIs here, so bread.txt is fetched, given
            // Recipes by hand and written back with UpdateDocumentCategories.
            Document bread = index.GetDocument(new Uri(Uri("food/bread.txt")));
            bread.ContentCategories.Add(index.DataAccess.GetContentCategoryRecord("Recipes"));
            index.UpdateDocumentCategories(bread);
        }
        finally
        {
            index.Close();
        }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this table already exists when Write
    /// fills it, though it is declared below the constructor.
    /// </summary>
    private readonly Hashtable prices = new Hashtable();

    private void Write(string file, string text, string customData)
    {
        File.WriteAllText(Path.Combine(Root, "docs", file), text);
        prices[file] = customData;
    }

    /// <summary>
    /// Builds the absolute file URI the index stores for a document path, e.g. animals/fox.txt
    /// gives a file URI ending in /docs/animals/fox.txt; a trailing slash, as in animals/, is kept.
    /// </summary>
    public string Uri(string file)
    {
        return new Uri(Path.Combine(Root, "docs", file)).AbsoluteUri;
    }

    public Configuration NewConfiguration()
    {
        Configuration configuration = new Configuration();
        configuration.IndexDirectory = Path.Combine(Root, "index");
        configuration.WebProxySet = true;
        return configuration;
    }

    public void Dispose()
    {
        // An IOException during clean-up is swallowed so deleting the folder never fails the run.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

public class SearchTests : IClassFixture<SearchIndexFixture>
{
    private readonly SearchIndexFixture index;
    private readonly SearchAgent agent;

    public SearchTests(SearchIndexFixture index)
    {
        this.index = index;
        // xUnit makes a new class instance per test, so every test gets its own agent over the one
        // shared index.
        agent = new SearchAgent("", index.NewConfiguration());
    }

    /// <summary>Names of the documents found; by default as a member of the "Staff" group, which fox.txt needs.</summary>
    private string[] Found(string query, SearchOptions options = null)
    {
        // Without options the search runs as a Staff member with no location, content or filter,
        // and asks for results 1 through 10.
        SearchResult result = agent.Search(query, options ?? new SearchOptions(null, null, new[] { "Staff" }, null, null), 1, 10);
        // Only the last URI segment is kept and the names are sorted, so assertions do not depend
        // on ranking: .../docs/animals/fox.txt becomes fox.txt.
        return result.Select(item => item.UriString.Substring(item.UriString.LastIndexOf('/') + 1)).OrderBy(name => name).ToArray();
    }

    [Fact]
    public void FindsDocumentsByAWordAPhraseAndAWildcard()
    {
        Assert.Equal(new[] { "bear.txt", "fox.txt" }, Found("fox"));
        Assert.Equal(new[] { "fox.txt" }, Found("\"brown fox\""));
        // Both words occur in fox.txt and bear.txt but never side by side, so the phrase matches
        // nothing.
        Assert.Empty(Found("\"quick fox\""));
        Assert.Equal(new[] { "fox.txt" }, Found("\"jumps over the lazy\""));
        Assert.Equal(new[] { "bread.txt" }, Found("lunch*"));
        // quick is the only word starting with qu and it is in three files; soup.txt has none.
        Assert.Equal(new[] { "bear.txt", "bread.txt", "fox.txt" }, Found("qu*"));
    }

    [Fact]
    public void CombinesPartsWithAndOrNotAndBrackets()
    {
        Assert.Equal(new[] { "bear.txt", "fox.txt" }, Found("quick AND fox"));
        Assert.Equal(new[] { "fox.txt" }, Found("fox -bear"));
        // bear.txt and bread.txt each hold one bracketed word plus brown, while fox.txt holds
        // neither bracketed word.
        Assert.Equal(new[] { "bear.txt", "bread.txt" }, Found("(bear OR bread) brown"));
        Assert.Equal(new[] { "fox.txt" }, Found("fox NOT (bear OR bread)"));
        // The expression group's child contents are the positive words in order; the negated dog
        // is not among them.
        Assert.Equal(new[] { "quick", "fox" }, agent.CreateWholeExpressionGroup("quick (fox OR -dog)").GetChildElementContents().ToArray());
    }

    [Fact]
    public void RestrictsResultsToALocationAContentCategoryAndASecurityGroup()
    {
        // Without Staff, fox.txt is hidden, so of the two Animals documents only bear.txt is
        // found.
        Assert.Equal(new[] { "bear.txt" }, Found("brown", new SearchOptions("Animals", null, null, null, null)));
        // With no location, brown is in fox.txt, bear.txt and bread.txt, and fox.txt drops out
        // again for lack of the group.
        Assert.Equal(new[] { "bear.txt", "bread.txt" }, Found("brown", new SearchOptions(null, null, null, null, null)));
        Assert.Equal(new[] { "bread.txt" }, Found("brown", new SearchOptions(null, new[] { "Recipes" }, null, null, null)));
        Assert.Equal(new[] { "bear.txt", "fox.txt" }, Found("brown", new SearchOptions("Animals", null, new[] { "Staff" }, null, null)));
        // Price is compared as an integer: 30 fails < 20 while 5 and 12 pass, so fox.txt is
        // filtered out even with Staff.
        FilterCollection cheap = new FilterCollection { new Filter { Field = "Price", Operator = "<", Value = "20", FieldType = SortBy.FieldDataType.Int } };
        Assert.Equal(new[] { "bear.txt", "bread.txt" }, Found("brown", new SearchOptions(null, null, new[] { "Staff" }, cheap, null)));
    }

    [Fact]
    public void SortsByACustomFieldAndPages()
    {
        // The sort text is field;type;direction, so Price is read from custom data as an Int and
        // ordered highest first.
        SearchOptions byPrice = new SearchOptions(null, null, new[] { "Staff" }, null, SortBy.FromString("Price;Int;Descending"));
        // The last two arguments act as a 1-based inclusive range of positions: 1..2 returns the
        // top two, priced 30 and 12, while NumberOfResults still counts all three brown matches.
        SearchResult first = agent.Search("brown", byPrice, 1, 2);
        Assert.Equal(3, first.NumberOfResults);
        Assert.Equal(new[] { "30", "12" }, first.Select(item => item.CustomDataDictionary["Price"]).ToArray());
        // Positions 3..4 hold only the third match, bear.txt priced 5.
        SearchResult second = agent.Search("brown", byPrice, 3, 4);
        Assert.Equal("5", Assert.Single(second).CustomDataDictionary["Price"]);
    }

    [Fact]
    public void ReportsStopWordsAndUnknownWordsAsIgnored()
    {
        SearchResult result = agent.Search("the soup zebra", null, 1, 10);
        // the is a stop word and zebra is in no document; both are reported as ignored, and the
        // search still finds soup.txt by soup.
        Assert.Equal(new[] { "the", "zebra" }, result.IgnoredWords.ToArray());
        Assert.Equal("soup.txt", Assert.Single(result).UriString.Substring(result[0].UriString.LastIndexOf('/') + 1));
        // A query made only of ignored words finds nothing.
        Assert.Empty(agent.Search("the", null, 1, 10));
    }

    [Fact]
    public void GivesDocumentTextSuggestionsAndLexiconLookUps()
    {
        Assert.Contains("quick brown fox jumps", agent.GetDocumentText(index.Uri("animals/fox.txt")), StringComparison.OrdinalIgnoreCase);
        Assert.Null(agent.GetDocumentText(index.Uri("food/none.txt")));
        // Both br- words come back for a limit of five, brown first; a limit of one keeps only
        // brown.
        Assert.Equal(new[] { "brown", "bread" }, agent.GetSearchQuerySuggestions("br", 5).ToArray());
        Assert.Equal(new[] { "brown" }, agent.GetSearchQuerySuggestions("br", 1).ToArray());
        // With true the word must match a lexicon entry in full, case aside; with false the prefix
        // brea is enough.
        Assert.True(agent.LookUpWordInLexicon("Bread", true));
        Assert.True(agent.LookUpWordInLexicon("brea", false));
        Assert.False(agent.LookUpWordInLexicon("brea", true));
        // Each expression is counted on its own with no groups: brown gives bear.txt and
        // bread.txt, and the unbalanced (brown gives 0 rather than throwing.
        Assert.Equal(new ArrayList { 2, 0 }, agent.GetNumberOfResults(new ArrayList { "brown", "(brown" }));
    }

    [Fact]
    public void ADirectoryWithoutAnIndexGivesNoResultsAndStaysAsItIs()
    {
        Configuration configuration = index.NewConfiguration();
        // The none folder is never created, and the last assertion checks that these calls do not
        // create it either.
        configuration.IndexDirectory = Path.Combine(index.Root, "none");
        SearchAgent none = new SearchAgent("", configuration);
        Assert.Equal(0, none.Search("fox", null, 1, 10).NumberOfResults);
        Assert.Null(none.GetDocumentText(index.Uri("animals/fox.txt")));
        Assert.Empty(none.GetSearchQuerySuggestions("f", 5));
        Assert.False(Directory.Exists(configuration.IndexDirectory));
    }

    [Theory]
    [InlineData("(fox")]
    [InlineData("fox)")]
    [InlineData("\"brown fox")]
    [InlineData("fox AND")]
    [InlineData("OR fox")]
    [InlineData("fox NOT")]
    public void AnInvalidExpressionRaisesInvalidSearchExpressionException(string query)
    {
        // Each case leaves a bracket or quote open, or leaves an operator without an operand on
        // one side.
        Assert.Throws<InvalidSearchExpressionException>(() => agent.Search(query, null, 1, 10));
    }

    [Fact]
    public void ListsTheDocumentsOfALocationContentGroupAndSourceWithAFilterAndPaging()
    {
        Configuration configuration = index.NewConfiguration();
        XmlDataAccess data = new XmlDataAccess(configuration);
        // SearcherIO reads the index through the three category tables of XmlDataAccess and is
        // closed in finally so the index files are released.
        SearcherIO searcher = new SearcherIO(configuration, data.XmlLocationTable, data.XmlContentTable, data.XmlSecurityGroupTable);
        try
        {
            int total;
            // Listing ignores security groups: both Animals documents come back, fox.txt included,
            // and total gives the full match count.
            Assert.Equal(2, searcher.GetMatchingIndexedDocuments(0, 10, data.GetLocationCategoryRecord("Animals"), "", true, out total).Count);
            Assert.Equal(2, total);
            // The text filter BEAR matches bear.txt's URI regardless of case.
            Assert.Single(searcher.GetMatchingIndexedDocuments(0, 10, data.GetLocationCategoryRecord("Animals"), "BEAR", true, out total));
            Assert.Single(searcher.GetMatchingIndexedDocuments(0, 10, data.GetContentCategoryRecord("Recipes"), "", true, out total));
            Assert.Single(searcher.GetMatchingIndexedDocuments(0, 10, data.GetSecurityGroupRecord("Staff"), "", true, out total));
            // Over all four documents, bounds 0..10 return every one and bounds 1..3 return two,
            // so the second bound reads as an exclusive end; total stays 4.
            ArrayList page = searcher.GetMatchingIndexedDocuments(1, 3, new AllIndexableSourceRecords(), "", true, out total);
            Assert.Equal(2, page.Count);
            Assert.Equal(4, total);
            Assert.Equal(4, searcher.GetMatchingIndexedDocuments(0, 10, new UnassignedDocuments(), "", false, out total).Count);
            // Lexicon entries include lunches exactly as written in bread.txt.
            Assert.Contains("lunches", searcher.GetAllLexiconEntries().Cast<string>());
        }
        finally
        {
            searcher.Close();
        }
    }
}

public class ResultSortTests
{
    [Fact]
    public void DistanceSortPutsItemsWithoutALocationLast()
    {
        // The fourth part of the sort text is the reference point, and items are ordered by their
        // distance from it, read from the Where custom data.
        SearchOptions options = new SearchOptions(null, null, null, null, SortBy.FromString("Where;Distance;Ascending;51.5,0"));
        ResultItem far = new ResultItem(), near = new ResultItem(), nowhere = new ResultItem();
        far.CustomDataDictionary["Where"] = "40.7,-74.0";
        near.CustomDataDictionary["Where"] = "48.9,2.3";
        var items = new System.Collections.Generic.List<ResultItem> { nowhere, far, near };
        items.Sort(new ResultItemSorter(new Zallavio.SearchEngine.Events.SearchParameters("", options)));
        // 48.9,2.3 lies nearer 51.5,0 than 40.7,-74.0 does, and the item with no Where value goes
        // last.
        Assert.Equal(new[] { near, far, nowhere }, items.ToArray());
    }
}
