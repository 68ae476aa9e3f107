using System;
using System.Collections;

namespace Zallavio.SearchEngine.Suggestions
{
	/// <summary>
	/// A misspelt word and its proposed suggestions can be accessed via this class.
	/// </summary>
	public class FoundSpellingErrorEventArgs : EventArgs
	{
		#region fields

		private string word;
		private ArrayList suggestions;

		#endregion

        #region properties

		/// <summary>
		/// The word that has been misspelt.
		/// </summary>
        public string Word
        {
            get { return word; }
        }

        /// <summary>
        /// Suggested correct versions of the word - can be null or empty.
        /// </summary>
        public ArrayList Suggestions
        {
            get { return suggestions; }
        }

        #endregion

        #region construction

        /// <summary>
        /// Subscribe to SearchSuggestionsModel.FoundSpellingError to hook into the moment when a misspelt
        /// word is detected.
        /// </summary>
        /// <param name="misspelling">The misspelt word</param>
        /// <param name="suggestions">Suggestions that RapidSpell offer to replace it with</param>
        public FoundSpellingErrorEventArgs(string misspelling, ArrayList suggestions)
        {
            this.word = misspelling;
            this.suggestions = suggestions;
        }

        #endregion
    } // end of event args class
}
