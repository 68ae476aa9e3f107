/*
 * Turns the words of a query into a corrected search expression. BuildSuggestedExpression first
 * stores the dictionary paths, language, suggestion source, configuration and result count in
 * fields, because the word checks read them from there. For each word that needs a suggestion,
 * CreateSuggestions gathers candidates from the spell checker and/or the search lexicon.
 * FoundSpellingError is then raised so subscribers can see the candidates, and the first one is
 * recorded as a {word, replacement} pair in the suggestions list. rebuildQuery finally applies
 * those pairs to the query text, replacing whole tokens only.
 */
using System;
using System.Collections;
using ZallavioS.RapidSpell;

namespace Zallavio.SearchEngine.Suggestions
{
	/// <summary>
	/// Builds a corrected search expression from spelling suggestions for the words of a query.
	/// </summary>
	public partial class SearchSuggestionsModel
	{
		private RapidSpellChecker spellChecker;		
		/// <summary>
		/// Each entry is a two-element string array {misspelt word, replacement}; checkWord adds
		/// them and rebuildQuery applies them in order.
		/// </summary>
		private ArrayList suggestions;
		private string tempCustomDictionaryPath;
		private string tempDictionaryPath;
		private LanguageType language;
		protected int numberOfSearchResults;
		private SpellingSuggestionSource suggestionsSource;
		private Zallavio.SearchEngine.Configuration configuration;
	

		public event FoundSpellingErrorEventHandler FoundSpellingError;

		/// <summary>
		/// Returns null when no replacement pair has been recorded.
		/// </summary>
		public virtual string BuildSuggestedExpression(string mainDictionaryPath, string customDictionaryPath, LanguageType language, SpellingSuggestionSource suggestionsSource, Zallavio.SearchEngine.Configuration configuration, int numberOfResults, Search.GroupElement group,string query){
			tempDictionaryPath = mainDictionaryPath;
			tempCustomDictionaryPath = customDictionaryPath;
			this.language = language;
			this.suggestionsSource = suggestionsSource;
			this.configuration = configuration;
			numberOfSearchResults = numberOfResults;
			checkWords(group);
			return rebuildQuery(query);
		}

		/// <summary>
		/// Null or empty paths leave the checker's current dictionary in place. Compound-word
		/// checking is enabled only for Afrikaans and Netherlands.
		/// </summary>
		private void setupSpellChecker(){
			if(tempDictionaryPath != null && tempDictionaryPath.Length != 0)
				spellChecker.DictFilePath = tempDictionaryPath;
			spellChecker.AllowAnyCase = true;
			spellChecker.IgnoreWordsWithDigits = true;
            spellChecker.LookIntoHyphenatedText = true;
			if(tempCustomDictionaryPath != null && tempCustomDictionaryPath.Length != 0)
				spellChecker.SetUserDictionary(tempCustomDictionaryPath);
			spellChecker.SetIncludeUserDictionaryInSuggestions(true);
			if(language == LanguageType.Afrikaans || language == LanguageType.Netherlands)
				spellChecker.CheckCompoundWords = true;
		}

		/// <summary>
		/// With PresetDictionaryAndSearchLexicon or SearchLexicon every word is checked, so
		/// correctly spelt words can still be matched against the lexicon. With
		/// PresetDictionaryAndOptionalSearchLexicon every word is checked when the search returned
		/// zero results; otherwise only words the dictionary does not know are checked.
		/// </summary>
		protected virtual bool NeedSuggestionForWord(string word){
			if(SpellingSuggestionSource.PresetDictionary == suggestionsSource)
				return !spellChecker.LookUp(word);
			else if(SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon == suggestionsSource){
				return numberOfSearchResults == 0 || !spellChecker.LookUp(word);
			}else if(SpellingSuggestionSource.PresetDictionaryAndSearchLexicon == suggestionsSource)
				return true;
			else if(SpellingSuggestionSource.SearchLexicon == suggestionsSource)
				return true;
			else if(suggestionsSource == SpellingSuggestionSource.FromEventOnly)
				return !spellChecker.LookUp(word);
			else
				return !spellChecker.LookUp(word);
			
		}

		private void checkWord(string word){
			if(NeedSuggestionForWord(word)){
				FoundSpellingErrorEventArgs eArgs = new FoundSpellingErrorEventArgs(word,CreateSuggestions(word));
				OnFoundSpellingError(eArgs);
				// Only the first suggestion is used. A null or empty list records nothing, so no
				// replacement is made for that word.
				if(eArgs.Suggestions != null && eArgs.Suggestions.Count > 0)
					this.suggestions.Add(new string[] {word,(string)eArgs.Suggestions[0]});					
			}
		}

		/// <summary>
		/// May be overridden to determine which suggestions to offer for a particular word. 
		/// </summary>
		/// <param name="word">The misspelt word that a suggestion is required for.</param>
		protected virtual ArrayList CreateSuggestions(string word){
			ArrayList listFromDict = null;
			string fromSearchLexicon = null;
			ArrayList finalResult = new ArrayList();

			// An empty list means that only FoundSpellingError subscribers can supply suggestions
			// for this source.
			if(suggestionsSource == SpellingSuggestionSource.FromEventOnly)
				return finalResult;
			if(suggestionsSource == SpellingSuggestionSource.PresetDictionaryAndOptionalSearchLexicon){
				if(numberOfSearchResults == 0)
					fromSearchLexicon = getSuggestionFromSearchLexicon(word);
				listFromDict = spellChecker.FindSuggestions(word);
			}else if(suggestionsSource == SpellingSuggestionSource.PresetDictionaryAndSearchLexicon){
				fromSearchLexicon = getSuggestionFromSearchLexicon(word);
				listFromDict = spellChecker.FindSuggestions(word);
			}else if(suggestionsSource == SpellingSuggestionSource.PresetDictionary){
				listFromDict = spellChecker.FindSuggestions(word);
			}else if(suggestionsSource == SpellingSuggestionSource.SearchLexicon){
				fromSearchLexicon = getSuggestionFromSearchLexicon(word);
			}

			// The lexicon candidate is placed first, so it wins over dictionary suggestions. It is
			// left out when it is the word itself, which is what getSuggestionFromSearchLexicon
			// returns for a case-insensitive lexicon match.
			if(fromSearchLexicon != null && fromSearchLexicon != word)
				finalResult.Add(fromSearchLexicon);
			if(listFromDict != null)
				finalResult.AddRange(listFromDict);
			// Null tells checkWord that the word needs no replacement.
			if(finalResult.Count>0 && finalResult[0].ToString().Equals(word))
				return null;
			return finalResult;
		}

		private string getSuggestionFromSearchLexicon(string word){
			// The whole lexicon is read once for every word that is checked.
			Search.SearcherIO mySearcherIO = new Search.SearcherIO(configuration);	
			ArrayList lexicon = mySearcherIO.GetAllLexiconEntries();
			mySearcherIO.Close();
			string bestWord = null;
			string loweredQueryWord = word.ToLower();
			string loweredLexiconWord;
			// A candidate must score above 700, or above 600 for words shorter than 4 characters.
			// For example, a score of 650 qualifies for "teh" but not for "searh". Because the
			// comparison is strict, ties keep the earlier lexicon entry.
			int maxSimilarityScore = 700;
			int currentBestScore = 0; //needs 70% to be suggested
			int thisWordScore = 0;
			if(word.Length < 4)
				maxSimilarityScore = 600;
			foreach(string lexiconEntry in lexicon){
				loweredLexiconWord = lexiconEntry.ToLower();
				if(loweredLexiconWord.Equals(loweredQueryWord))
					return word; //word is already in the lexicon, so needs no processing to correct it.
				int thisTwoWordScore = spellChecker.suggestionScore2(loweredLexiconWord,loweredQueryWord);
				thisWordScore = thisTwoWordScore;
				if(thisWordScore > currentBestScore && thisWordScore > maxSimilarityScore){
					currentBestScore = thisWordScore;
					bestWord = lexiconEntry;
				}
			}
			return bestWord;
		}

		protected virtual void OnFoundSpellingError(FoundSpellingErrorEventArgs eArgs) {
			if(FoundSpellingError != null)
				FoundSpellingError(this,eArgs);
		}

		/// <summary>
		/// Replaces only whole tokens: a match must be preceded by the start, a space, a quote or a
		/// space-plus-hyphen, and followed by the end, a space or a quote. Trace for ("teh tehran",
		/// "teh", "the"): index 0 is replaced, giving "the tehran". The match at index 4 is
		/// followed by 'r', so it is skipped.
		/// </summary>
		private string Replace(string sourceString, string fromString, string toString)
		{
			int currentIndex =  0;
			int foundIndex;
			while((foundIndex = sourceString.IndexOf(fromString,currentIndex)) > -1){
				if((foundIndex == 0 || sourceString[foundIndex-1] == ' ' || sourceString[foundIndex-1] == '\"' || (foundIndex>1 &&
					 sourceString[foundIndex-2] == ' ' && sourceString[foundIndex-1] == '-')) && 
					(foundIndex + fromString.Length == sourceString.Length || sourceString[foundIndex+fromString.Length] == ' ' || sourceString[foundIndex+fromString.Length] == '\"')){					
					// Scanning resumes after the inserted text, so a replacement that contains
					// fromString is not matched again.
					currentIndex = foundIndex + toString.Length;
					sourceString = sourceString.Substring(0,foundIndex) + toString + sourceString.Substring(foundIndex + fromString.Length);
				}
				else
					currentIndex = foundIndex + fromString.Length;
			}
			return sourceString; 
		}

		private string rebuildQuery(string query)
		{
			if(suggestions.Count == 0)
				return null;
			string correctSearch = query;
			// Each pair works on the output of the previous replacement.
			for(int i = 0; i < suggestions.Count; i++){
				correctSearch = Replace(correctSearch,((string[])suggestions[i])[0],((string[])suggestions[i])[1]);
			}
			return correctSearch;

		}

		public SearchSuggestionsModel()
		{
			spellChecker = new RapidSpellChecker(@"rapidspell72dll\ActiveDictionary.cws"); // This dictionary is set later
			suggestions = new ArrayList();
			// Empty paths make setupSpellChecker skip setting either dictionary until
			// BuildSuggestedExpression supplies real ones.
			tempCustomDictionaryPath = "";
			tempDictionaryPath = "";
		}
	}
}
