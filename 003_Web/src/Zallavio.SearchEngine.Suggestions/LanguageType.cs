namespace Zallavio.SearchEngine.Suggestions
{
    /// <summary>
    /// Languages of the spelling suggestion dictionaries, each with its dictionary file in the index's Dictionaries folder
    /// </summary>
    public enum LanguageType
    {
        [DictionaryFilename("DICT-EN-US-USEnglish.dict")]
        English,
        [DictionaryFilename("DICT-DE-DE-German.dict")]
        GERMAN,
        [DictionaryFilename("DICT-NL-NL-Dutch.dict")]
        DUTCH
    }
}
