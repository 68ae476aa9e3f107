using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Zallavio.SearchEngine.Events;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Opens the stream of a document from a file: or http(s): URI and keeps what the response told about it.
    /// </summary>
    public class Reader
    {
        private Configuration configuration;
        internal Uri LastResponseUri;
        internal string ContentType;
        internal Encoding Encoding;
        internal DateTime LastModified = DateTime.MinValue;
        internal long ContentLength = -1;

        public Reader(Configuration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Opens the stream of the document at the URI, following redirects.
        /// </summary>
        /// <exception cref="ReaderException">when the URI cannot be read</exception>
        public Stream GetStream(Uri uri)
        {
            try
            {
                WebRequest request = WebRequest.Create(uri);
                if (configuration.WebProxySet) request.Proxy = configuration.WebProxy;
                HttpWebRequest httpRequest = request as HttpWebRequest;
                if (httpRequest != null) httpRequest.AllowAutoRedirect = true;
                WebResponse response = request.GetResponse();
                LastResponseUri = response.ResponseUri;
                ContentType = response.ContentType;
                ContentLength = response.ContentLength;
                HttpWebResponse httpResponse = response as HttpWebResponse;
                if (httpResponse != null)
                {
                    if (httpResponse.Headers[HttpResponseHeader.LastModified] != null) LastModified = httpResponse.LastModified;
                    if (!string.IsNullOrEmpty(httpResponse.CharacterSet) && ContentType != null && ContentType.Contains("charset"))
                        Encoding = Encoding.GetEncoding(httpResponse.CharacterSet);
                }
                else if (uri.IsFile)
                {
                    LastModified = File.GetLastWriteTime(uri.LocalPath);
                }
                return response.GetResponseStream();
            }
            catch (WebException e)
            {
                throw new ReaderException("Cannot read " + uri.AbsoluteUri + ": " + e.Message, e);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException || e is ArgumentException)
            {
                throw new ReaderException("Cannot read " + uri.AbsoluteUri + ": " + e.Message, new WebException(e.Message, e));
            }
        }

        /// <summary>
        /// Tries to read the URI; returns the failure, or null when it can be read.
        /// </summary>
        internal static WebException TestUri(Uri uri, Configuration configuration, CentralizedInternalEventNotifier eventNotifier)
        {
            try
            {
                new Reader(configuration).GetStream(uri).Close();
                return null;
            }
            catch (ReaderException e)
            {
                return (WebException)e.InnerException;
            }
        }

        /// <summary>
        /// The text of the given fields of a database row, one field a line, as a stream.
        /// </summary>
        internal static Stream GetStream(DataRow row, ArrayList fields, Configuration configuration)
        {
            StringBuilder text = new StringBuilder();
            foreach (object field in fields)
            {
                object value = row[field.ToString()];
                if (value != null && value != DBNull.Value) text.Append(value).Append('\n');
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
        }
    }
}
