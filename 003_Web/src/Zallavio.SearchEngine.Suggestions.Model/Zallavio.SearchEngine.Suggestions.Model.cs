/*
 * Produces a corrected copy of a search query. BuildSuggestedExpression stores its arguments in
 * fields, configures the shared RapidSpellChecker, walks the parsed group with
 * FindCorrectElementRecursive, and then rewrites the query text. For each word it is given,
 * CheckElementSpelling asks NeedSuggestionForWord whether to check it. CreateSuggestions then
 * gathers candidates from the preset dictionary, the index lexicon, or both, depending on the
 * suggestion source. FoundSpellingError lets handlers change that list, and the first remaining
 * entry is stored as a wrong/right pair. BuildSuggestedQueryExpression applies the stored pairs to
 * the raw query with whole-word replacement.
 */
using ZallavioS.RapidSpell;
using Zallavio.SearchEngine.Search;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zallavio.SearchEngine.Suggestions
{
    /// <summary>
    /// Model class that is used to build a spelling suggestion expression
    /// </summary>
    public partial class SearchSuggestionsModel
    {
        /// <summary>
        /// One checker serves the whole instance; ConfigSpellChecker reapplies its settings on
        /// every BuildSuggestedExpression call.
        /// </summary>
        private RapidSpellChecker rapidSpell = new RapidSpellChecker("qq98________");
        /// <summary>
        /// Each entry is a two-element string array, [misspelt word, replacement], and entries are
        /// applied to the query in the order they were added.
        /// </summary>
        private ArrayList wrongRightWordPairStorage = new ArrayList();
        private string _CustomDictionaryPath = "";
        private string _MainDictionaryPath = "";
        private LanguageType _Language;

        /// <summary>
        /// Occurs when an error is found in the spelling of a word
        /// </summary>
        public event FoundSpellingErrorEventHandler FoundSpellingError;

        /// <summary>
        /// Result count of the original query. PresetDictionaryAndOptionalSearchLexicon uses a
        /// value of zero to decide whether to check every word and consult the lexicon.
        /// </summary>
        protected int numberOfSearchResults;
        private SpellingSuggestionSource _suggSource;
        private Configuration _Configuration;

        /// <summary>
        /// Builds a spelling suggestion expression from an existing query expression
        /// </summary>
        /// <param name="mainDictionaryPath">Path to the main dictionary (a rapidspell dict file)</param>
        /// <param name="customDictionaryPath">Path to the custom dictionary (a rapidspell dict file)</param>
        /// <param name="language">Language type to use when finding spelling errors</param>
        /// <param name="suggestionsSource">Where the suggestions should be found from</param>
        /// <param name="configuration">The configuration parameters</param>
        /// <param name="numberOfResults">The number of results found in the original query</param>
        /// <param name="group">An element containing the loaded parsed query</param>
        /// <param name="query">The original query</param>
        public virtual string BuildSuggestedExpression(string mainDictionaryPath, string customDictionaryPath, LanguageType language
            , SpellingSuggestionSource suggestionsSource, Configuration configuration, int numberOfResults, GroupElement group, string query)
        {
            _MainDictionaryPath = mainDictionaryPath;
            _CustomDictionaryPath = customDictionaryPath;
            _Language = language;
            _suggSource = suggestionsSource;
            _Configuration = configuration;
            numberOfSearchResults = numberOfResults;
            // Configuration has to come before the walk, because every lookup and suggestion call
            // during the walk uses the checker's dictionaries and options.
            ConfigSpellChecker();
            FindCorrectElementRecursive(group);

            // Returns null when no word got a replacement.
            return BuildSuggestedQueryExpression(query);
        }

        private void ConfigSpellChecker()
        {
            // A null or empty path leaves the checker's current dictionary setting unchanged, and
            // the same holds for the user dictionary below.
            if (_MainDictionaryPath != null && _MainDictionaryPath.Length > 0)
                rapidSpell.DictFilePath = _MainDictionaryPath;
            
            rapidSpell.AllowAnyCase = true;
            rapidSpell.IgnoreWordsWithDigits = true;
            rapidSpell.LookIntoHyphenatedText = true;

            if (_CustomDictionaryPath != null && _CustomDictionaryPath.Length > 0)
                rapidSpell.SetUserDictionary(_CustomDictionaryPath);

			rapidSpell.SetIncludeUserDictionaryInSuggestions(true);

            // Compound-word checking is switched on only for German and Dutch. Other languages
            // keep whatever value the checker already had.
            if (_Language == LanguageType.GERMAN || _Language == LanguageType.DUTCH)
                rapidSpell.CheckCompoundWords = true;
        }

        /// <summary>
        /// Decides if spelling suggestions are needed for a given word
        /// </summary>
        protected virtual bool NeedSuggestionForWord(string word)
        {
            // The two lexicon-backed sources always return true, so every word is sent to the
            // lexicon even when the dictionary knows it. The optional-lexicon source checks every
            // word only when the query found nothing. FromEventOnly and any unlisted source fall
            // back to a plain dictionary miss.
            if (SpellingSuggestionSource.PresetDictionary == _suggSource)
                return !rapidSpell.LookUp(word);
            else if (SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon == _suggSource)
            {
                return numberOfSearchResults == 0 || !rapidSpell.LookUp(word);
            }
            else if (SpellingSuggestionSource.PresetDictionaryAndSearchLexicon == _suggSource)
            {
                return true;
            }
            else if (SpellingSuggestionSource.SearchLexicon == _suggSource)
            {
                return true;
            }
            else if (_suggSource == SpellingSuggestionSource.FromEventOnly)
            {
                return !rapidSpell.LookUp(word);
            }
            else
                return !rapidSpell.LookUp(word);
        }

        private void CheckElementSpelling(string word)
        {
            if (NeedSuggestionForWord(word))
            {
                // CreateSuggestions can return null. Handlers get the list, or null, through the
                // event args and may change the list's contents. Only the first entry left after
                // the event is used.
                FoundSpellingErrorEventArgs evArgs = new FoundSpellingErrorEventArgs(word, CreateSuggestions(word));
                OnFoundSpellingError(evArgs);
                if (evArgs.Suggestions != null && evArgs.Suggestions.Count > 0)
                {
                    string[] wordPair = new string[2];
                    wordPair[0] = word;
                    wordPair[1] = (string)evArgs.Suggestions[0];
                    wrongRightWordPairStorage.Add(wordPair);
                }
            }
        }

        /// <summary>
        /// Creates a suggestions list based on generic rules
        /// </summary>
        protected virtual ArrayList CreateSuggestions(string word)
        {
            // The lexicon suggestion is added first, so it wins over dictionary suggestions when a
            // word is replaced. Example with SearchLexicon: for "serch" with "search" in the
            // index, the result is ["search"]. FromEventOnly gathers nothing here and returns an
            // empty list, so only entries that handlers add can lead to a replacement.
            ArrayList suggestions = new ArrayList();
            ArrayList dictionarySoggestions = null;
            string indexSuggestion = null;
            switch (_suggSource)
            {
                case SpellingSuggestionSource.FromEventOnly:
                    break;

                case SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon:
                    if (numberOfSearchResults == 0)
                        indexSuggestion = FindLexiconSuggestion(word); //then do it from lexicon
                    dictionarySoggestions = rapidSpell.FindSuggestions(word); //get normal ones
                    break;

                case SpellingSuggestionSource.PresetDictionaryAndSearchLexicon:
                    indexSuggestion = FindLexiconSuggestion(word);
                    dictionarySoggestions = rapidSpell.FindSuggestions(word); //get normal ones
                    break;

                case SpellingSuggestionSource.PresetDictionary:
                    dictionarySoggestions = rapidSpell.FindSuggestions(word);
                    break;

                case SpellingSuggestionSource.SearchLexicon:
                    indexSuggestion = FindLexiconSuggestion(word);
                    break;
            }

            // FindLexiconSuggestion returns the word itself when the lexicon contains it. Such a
            // result is skipped, so a known word never suggests itself.
            if (indexSuggestion != null && indexSuggestion != word)
                suggestions.Add(indexSuggestion);
            if (dictionarySoggestions != null)
                suggestions.AddRange(dictionarySoggestions);
            // If the first candidate is the word itself, null is returned and the word is treated
            // as correct, even when other candidates follow.
            if (suggestions.Count > 0 && suggestions[0].ToString().Equals(word))
                return null;
            return suggestions;
        }

        /// <summary>
        /// Reads every lexicon entry of the configured index on each call and compares
        /// case-insensitively. An exact match returns targetWord unchanged. Otherwise the entry
        /// with the highest suggestionScore2 wins if it scores above 700, or above 600 for words
        /// shorter than 4 characters. The winner keeps its casing from the index. Ties keep the
        /// earlier entry because the comparison is strict, and null means no entry passed the
        /// threshold.
        /// </summary>
        private string FindLexiconSuggestion(string targetWord)
        {
            SearcherIO searcherIO = new SearcherIO(_Configuration);
            ArrayList allEntries = searcherIO.GetAllLexiconEntries();
            searcherIO.Close();
            string indexSuggestion = null;
            string lowerCaseTargetWord = targetWord.ToLower();
            string lowerCaseWordInIndex;

            int threshold = 700;
            int highestScore = 0;
            int score = 0;
            if (targetWord.Length < 4) threshold = 600;

            foreach (string wordInIndex in allEntries)
            {
                lowerCaseWordInIndex = wordInIndex.ToLower();
                if (lowerCaseWordInIndex.Equals(lowerCaseTargetWord))
                    return targetWord; //the word exists in lexicon
                int scoreOnce = rapidSpell.suggestionScore2(lowerCaseWordInIndex, lowerCaseTargetWord);
                score = scoreOnce;
                if (score > highestScore && score > threshold)
                {
                    highestScore = score;
                    indexSuggestion = wordInIndex;
                }
            }
            return indexSuggestion;
        }

        protected virtual void OnFoundSpellingError(FoundSpellingErrorEventArgs eArgs)
        {
            // Nothing happens when no handler is attached; the suggestions stay as
            // CreateSuggestions built them.
            if (FoundSpellingError != null)
                FoundSpellingError(this, eArgs);
        }

        /// <summary>
        /// Replaces only whole occurrences of oldWord. The left boundary must be the start of the
        /// text, a space, a quote, or a space followed by '-'; the right boundary must be the end,
        /// a space or a quote. Example: replacing "teh" with "the" in "teh tehran" gives "the
        /// tehran", because "tehran" has no boundary after "teh".
        /// </summary>
        private string ReplaceWord(string text, string oldWord, string newWord)
        {
            int nextIndexOfOldWord = 0;
            int foundWordLoc;
            while ((foundWordLoc = text.IndexOf(oldWord, nextIndexOfOldWord)) > -1) //-1 if not found
            {
                if ((foundWordLoc == 0 //at start
                    || text[foundWordLoc - 1] == ' '  //preceded by space
                    || text[foundWordLoc - 1] == '"' //preceded by quote
                    || (foundWordLoc > 1 && text[foundWordLoc - 2] == ' ' && text[foundWordLoc - 1] == '-')) //preceded by a minus-sign (negator)
                    &&
                    (foundWordLoc + oldWord.Length == text.Length //at the end
                    || text[foundWordLoc + oldWord.Length] == ' ' //followed by space
                    || text[foundWordLoc + oldWord.Length] == '"')) //followed by quote
                {
                    // The search resumes after the inserted word, so a replacement that contains
                    // oldWord (old "a", new "aa") is not matched again and cannot loop.
                    nextIndexOfOldWord = foundWordLoc + newWord.Length;
                    text = text.Substring(0, foundWordLoc) //up to wordLoc
                        + newWord + text.Substring(foundWordLoc + oldWord.Length);
                }
                else
                {
                    // A non-whole-word hit is skipped by moving past it, so the same position is
                    // not found again.
                    nextIndexOfOldWord = foundWordLoc + oldWord.Length;
                }
            }
            return text;
        }

        private string BuildSuggestedQueryExpression(string queryExpression)
        {
            // Returning null rather than the unchanged query lets the caller tell that no
            // suggestion exists.
            if (wrongRightWordPairStorage.Count == 0) return null;

            string sugQuery = queryExpression;
            for (int i = 0; i < wrongRightWordPairStorage.Count; i++)
                sugQuery = ReplaceWord(sugQuery, ((string[])wrongRightWordPairStorage[i])[0], ((string[])wrongRightWordPairStorage[i])[1]);

            return sugQuery;
        }
    }
}
