using System;
using System.Net;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>A document could not be read; indexing goes on with the next document.</summary>
    public class ReaderException : Exception
    {
        public ReaderException(string message) : base(message)
        {
        }

        public ReaderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace Zallavio.SearchEngine.Index
{
    /// <summary>A web document could not be read while indexing.</summary>
    public class ReaderExceptionOccurredEventArgs : EventArgs
    {
        public ReaderExceptionOccurredEventArgs(WebException exception, Uri uri)
        {
            Exception = exception;
            Uri = uri;
        }

        /// <summary>The failed request's exception (its Response holds the server's status).</summary>
        public WebException Exception { get; }
        /// <summary>The document that could not be read.</summary>
        public Uri Uri { get; }
    }

    public delegate void ReaderExceptionOccurredEventHandler(object sender, ReaderExceptionOccurredEventArgs e);
}
