using System.IO;
using Xunit;
using ZallavioS.RapidSpell;

public class SpellingTests
{
    [Fact]
    public void CheckerLooksUpWordsByItsRulesAndSuggestsTheClosestFirst()
    {
        string dict = Path.GetTempFileName();
        File.WriteAllLines(dict, new[] { "search", "engine", "index", "haus", "tür", "Paris" });
        var checker = new RapidSpellChecker("key");
        checker.DictFilePath = dict;

        Assert.True(checker.LookUp("search"));
        Assert.False(checker.LookUp("SEARCH"));
        Assert.False(checker.LookUp("engine2"));
        Assert.False(checker.LookUp("search-engine"));
        Assert.False(checker.LookUp("haustür"));

        checker.AllowAnyCase = true;
        checker.IgnoreWordsWithDigits = true;
        checker.LookIntoHyphenatedText = true;
        checker.CheckCompoundWords = true;
        Assert.True(checker.LookUp("SEARCH"));
        Assert.True(checker.LookUp("paris"));
        Assert.True(checker.LookUp("engine2"));
        Assert.True(checker.LookUp("search-engine"));
        Assert.False(checker.LookUp("search-engin"));
        Assert.True(checker.LookUp("haustür"));

        Assert.Equal(new object[] { "search" }, checker.FindSuggestions("serch").ToArray());
        Assert.Empty(checker.FindSuggestions("zzzzzz"));
        Assert.True(checker.suggestionScore2("the", "teh") > 600);

        string user = Path.GetTempFileName();
        File.WriteAllLines(user, new[] { "zallavio" });
        checker.SetUserDictionary(user);
        Assert.True(checker.LookUp("Zallavio"));
        Assert.Empty(checker.FindSuggestions("zalavio"));
        checker.SetIncludeUserDictionaryInSuggestions(true);
        Assert.Equal("zallavio", checker.FindSuggestions("zalavio")[0]);
        File.Delete(dict);
        File.Delete(user);
    }
}
