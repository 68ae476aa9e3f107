using System;
using System.Collections;

namespace Zallavio.SearchEngine.Suggestions
{
	public class FoundSpellingErrorEventArgs : EventArgs
	{
		private string _err;
		
		/// <summary>
		/// The misspelt word
		/// </summary>
		public string Word
		{
			get
			{
				return this._err;
			}
		}
		
		private ArrayList _suggs;
		
		/// <summary>
		/// A list of suggested, correct spellings
		/// </summary>
		public ArrayList Suggestions
		{
			get
			{
				return this._suggs;
			}
		}
		/// <summary>
		/// Creates an event args with the misspelt word, and a list of suggestions.
		/// </summary>
		public FoundSpellingErrorEventArgs(string misspelling, ArrayList suggestions)
		{
			this._err = misspelling;
			this._suggs = suggestions;
		}
	}
}
