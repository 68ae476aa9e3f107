using System;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Raised when a search expression cannot be parsed (unbalanced brackets or quotes, a dangling operator).
    /// </summary>
    [Serializable]
    public class InvalidSearchExpressionException : Exception
    {
        public InvalidSearchExpressionException(string message) : base(message) { }
    }
}
