/*
 * Declares the handler signature taking a sender and FoundSpellingErrorEventArgs.
 */
namespace Zallavio.SearchEngine.Suggestions
{
    public delegate void FoundSpellingErrorEventHandler(object sender, FoundSpellingErrorEventArgs e);
}
