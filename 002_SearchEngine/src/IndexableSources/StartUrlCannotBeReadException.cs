using System.Net;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Thrown by a web site import when its start URL cannot be read.
    /// </summary>
    public class StartUrlCannotBeReadException : ReaderException
    {
        public StartUrlCannotBeReadException(string message, WebException inner) : base(message, inner)
        {
        }
    }
}
