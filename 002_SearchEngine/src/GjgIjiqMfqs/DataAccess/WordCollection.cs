/*
 * Provides a list type for Word items, with an optional starting capacity.
 */
namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// Passing c only reserves room; the new list still starts empty.
    /// </summary>
    public class WordCollection : System.Collections.Generic.List<Word> { public WordCollection(){} public WordCollection(int c):base(c){} }
}
