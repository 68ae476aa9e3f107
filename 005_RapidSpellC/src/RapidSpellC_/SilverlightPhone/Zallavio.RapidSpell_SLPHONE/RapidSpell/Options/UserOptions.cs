namespace Zallavio.RapidSpell.Options
{
    using System;

    public class UserOptions
    {
    }

    /// <summary>
    /// Carries the word a user dictionary edit view adds or removes.
    /// </summary>
    public class UserDictionaryEditEventArgs : EventArgs
    {
        public UserDictionaryEditEventArgs(string word)
        {
            Word = word;
        }

        public string Word { get; private set; }
    }
}
