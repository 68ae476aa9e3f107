namespace Zallavio.SearchEngine.Suggestions
{
    using System;
    
	/// <summary>
	///		<para>
	///			Valid sources of spelling suggestions for the Match interface
	///		</para>
	/// </summary>
	public enum SpellingSuggestionSource
	{
		/// <summary>
		/// This will call the FoundSpellingError event, which you should then handle. It will not suggest anything from the search index or preset dictionary.
		/// </summary>
		FromEventOnly,

		/// <summary>
		/// Value to indicate the dictionary of possible spelling suggestions is preset as a local file containing words on separate lines. This file is set using Match.DictionaryPath.
		/// </summary>
		PresetDictionary,

		/// <summary>
		/// Value to indicate the dictionary of possible spelling suggestions is loaded from a search index lexicon. This lexicon must have been created using the "Create Index Lexicon" option of the Indexer Console Application v.4.0.1 or higher, or by Match.CreateDictionaryFile() called in code, and passing the correct index directory. If the index is connected to a remote web server, it will request a lexicon from the web server. If the index is local, it will retrieve the lexicon from the local indexDirectory directly.
		/// </summary>
		SearchLexicon,

		/// <summary>
		/// Optional Local Dictionary first, and if the preset dictionary has no suggestions, then the search lexicon. Note that GetSpellingSuggestion() and ContainsPossibleSpellingErrors() both use an optional preset dictionary - and aspx controls do not load search index lexicons.
		/// </summary>
		PresetDictionaryAndOptionalSearchLexicon,
	
		/// <summary>
		/// Use both Local Dictionary and SearchLexicon simultaneously.
		/// </summary>
		PresetDictionaryAndSearchLexicon
	}
}
