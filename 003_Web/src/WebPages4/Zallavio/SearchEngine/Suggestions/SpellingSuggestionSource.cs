/*
 * Lists five options for where spelling suggestions come from, alone or combined.
 */
namespace Zallavio.SearchEngine.Suggestions
{
    public enum SpellingSuggestionSource
    {
        FromEventOnly,
        PresetDictionary,
        SearchLexicon,
        PresetDictionaryAndOptionalSearchLexicon,
        PresetDictionaryAndSearchLexicon
    }
}
