/*
 * Carries one document through its indexing pass. LoadResponseStream opens it through the
 * document's own Reader, from ReadUri when that is set and from Uri otherwise. ReadText then picks
 * a parser from the extension or the reader's content type and keeps the parsed DocumentText, and
 * FinalizeIndexing copies the word count, length and date into the DocumentRecord.
 * IsDocumentChanged and IsLargerThanMaxIndexThreshold compare the reader's size and date with the
 * record. The stream stays open in a field until CloseResponseStream or Dispose releases it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using App.DelimiterParsing;
using App.DocumentTitles;
using DocumentTextExtraction;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// A document to index: its record in the index, its stream and the text read from it.
    /// </summary>
    public class Document : IDisposable
    {
        /// <summary>
        /// Holds the indexed data; most public properties read or write through to it, and ReadText
        /// and FinalizeIndexing overwrite its title, description, file type, length and date.
        /// </summary>
        private DocumentRecord documentRecord;
        protected Configuration configuration;
        protected Stream stream;
        /// <summary>
        /// One Reader per document; its ContentType, Encoding, ContentLength and LastModified
        /// describe this document's response.
        /// </summary>
        private Reader reader;
        internal DocumentText docText;
        /// <summary>
        /// Zero until FinalizeIndexing finds at least one word.
        /// </summary>
        private int numberOfOccurrencesIndexed;
        /// <summary>Where the document is read from when its URI only names it (a folder's file under a virtual path); else null.</summary>
        internal Uri ReadUri;

        public Document(string url, Configuration configuration)
            : this(new DocumentRecord(url), configuration)
        {
        }

        public Document(DocumentRecord documentRecord, Configuration configuration)
        {
            this.documentRecord = documentRecord;
            this.configuration = configuration;
            reader = new Reader(configuration);
        }

        public DocumentRecord DocumentRecord
        {
            get { return documentRecord; }
        }

        public Uri Uri
        {
            get { return documentRecord.Uri; }
            set { documentRecord.Uri = value; }
        }

        /// <summary>
        /// The URI the server answered from, after any redirects; null until the document is read, and when read from its ReadUri.
        /// </summary>
        public Uri LastResponseUri
        {
            // When ReadUri was used, the reader answered for a different address, so its response
            // URI would not belong to this document.
            get { return ReadUri == null ? reader.LastResponseUri : null; }
        }

        public int DocumentId
        {
            get { return documentRecord.DocumentId; }
            set { documentRecord.DocumentId = value; }
        }

        public string Title
        {
            get { return documentRecord.Title; }
        }

        public string Description
        {
            get { return documentRecord.Description; }
        }

        public string CustomData
        {
            get { return documentRecord.CustomData; }
            set { documentRecord.CustomData = value; }
        }

        public DateTime LastDateIndexed
        {
            get { return documentRecord.LastDateIndexed; }
        }

        public bool DontIndex
        {
            get { return documentRecord.DontIndex; }
        }

        public LocationCategoryRecord LocationCategory
        {
            get { return documentRecord.LocationCategory; }
            set { documentRecord.LocationCategory = value; }
        }

        public ArrayList ContentCategories
        {
            get { return documentRecord.ContentCategories; }
        }

        public SecurityGroupRecordList SecurityGroups
        {
            get { return documentRecord.SecurityGroups; }
        }

        internal Reader Reader
        {
            get { return reader; }
        }

        internal int NumberOfOccurrencesIndexed
        {
            get { return numberOfOccurrencesIndexed; }
        }

        /// <summary>
        /// True while a stream is open, that is after LoadResponseStream or ReadText and before
        /// CloseResponseStream or Dispose.
        /// </summary>
        internal bool IsOnlineDocumentDataLoaded
        {
            get { return stream != null; }
        }

        internal void LoadResponseStream()
        {
            stream = reader.GetStream(ReadUri ?? Uri);
        }

        internal void CloseResponseStream()
        {
            if (stream != null) stream.Close();
            stream = null;
        }

        /// <summary>
        /// Reads the document's text into docText with the parser its type calls for.
        /// </summary>
        internal void ReadText()
        {
            // The stream is opened first, because GetFileType may fall back to the reader's
            // content type.
            if (stream == null) LoadResponseStream();
            string fileType = GetFileType();
            documentRecord.FileType = fileType;
            Encoding encoding = reader.Encoding;
            try
            {
                switch (fileType)
                {
                    case "html":
                        docText = new HtmlDocumentParser(configuration).Read(stream, this, encoding);
                        break;
                    case "xml":
                        docText = new XmlDocumentParser(configuration).Read(stream, this, encoding);
                        break;
                    case "ods":
                        // The ODS, DOCX and PDF readers get a seekable copy when the response
                        // stream cannot seek.
                        docText = new OdsDocumentParser(configuration).Read(ToSeekable(stream), this, encoding);
                        break;
                    case "docx":
                        // DOCX text is extracted first and then split into words as plain text.
                        docText = new TxtDocumentParser(configuration).Read(new DocumentTextExtractor(ToSeekable(stream)).ExtractText(), this, encoding);
                        break;
                    case "pdf":
                        docText = new PdfDocumentParser(configuration).Read(ToSeekable(stream), this, encoding);
                        break;
                    case "csv":
                        docText = new CommaDelimitedTxtParser(configuration).Read(stream, this, encoding);
                        break;
                    default:
                        docText = new TxtDocumentParser(configuration).Read(stream, this, encoding);
                        break;
                }
            }
            catch (Exception e) when (!(e is ReaderException))
            {
                // A ReaderException from a parser passes through unchanged; any other exception is
                // wrapped with the file type and URI, so indexing can report it and go on with the
                // next document.
                throw new ReaderException("Cannot read the " + fileType + " text of " + Uri.AbsoluteUri + ": " + e.Message, e);
            }
            // A parser that returns null still leaves a DocumentText, built from the record's own
            // title and description, so the two lines below keep those values.
            if (docText == null) docText = new DocumentText(Uri, Title, Description, null, null, null, null, null, null);
            documentRecord.Title = docText.Title;
            documentRecord.Description = docText.Description;
        }

        /// <summary>
        /// The type of the document: its extension where it names one the parsers know, else its content type.
        /// </summary>
        private string GetFileType()
        {
            // The extension decides first: "/docs/Report.PDF" gives "pdf", and "/news.php" gives
            // "html".
            string extension = Path.GetExtension(Uri.AbsolutePath).TrimStart('.').ToLowerInvariant();
            switch (extension)
            {
                case "htm": case "html": case "shtml": case "asp": case "aspx": case "php": case "jsp":
                    return "html";
                case "xml": case "ods": case "docx": case "pdf": case "csv": case "txt":
                    return extension;
            }
            // Only reached for an unknown or missing extension. The content type is matched in
            // order, so "application/xhtml+xml" counts as html before the xml check is reached.
            string contentType = (reader.ContentType ?? "").ToLowerInvariant();
            if (contentType.Contains("html")) return "html";
            if (contentType.Contains("pdf")) return "pdf";
            if (contentType.Contains("opendocument.spreadsheet")) return "ods";
            if (contentType.Contains("wordprocessingml")) return "docx";
            if (contentType.Contains("csv")) return "csv";
            if (contentType.Contains("xml")) return "xml";
            // Otherwise the bare extension is returned, for example "json", which ReadText sends
            // to the plain text parser; with no extension the result is "txt".
            return extension.Length > 0 ? extension : "txt";
        }

        private static Stream ToSeekable(Stream s)
        {
            // Copies a non-seekable stream fully into memory and rewinds it; a seekable stream is
            // returned as it is.
            if (s.CanSeek) return s;
            MemoryStream memory = new MemoryStream();
            s.CopyTo(memory);
            memory.Position = 0;
            return memory;
        }

        /// <summary>
        /// Copies what was read into the record before it is written to the index.
        /// </summary>
        internal void FinalizeIndexing()
        {
            // With no words, the count keeps its previous value.
            if (docText != null && docText.Words != null && docText.Words.Count > 0)
                numberOfOccurrencesIndexed = docText.Words.Count;
            // A negative content length means the size is unknown, and the stored length is then
            // left as it was.
            if (reader.ContentLength >= 0) documentRecord.ContentLength = reader.ContentLength;
            // Local time; IsDocumentChanged later compares the server's last-modified date against
            // it.
            documentRecord.LastDateIndexed = DateTime.Now;
        }

        /// <summary>
        /// True if the document changed since it was indexed: by its size when the configuration says so,
        /// else by its last-modified date unless the configuration ignores it.
        /// </summary>
        internal bool IsDocumentChanged()
        {
            // The size check runs only when both sizes are known, since a stored length of 0 means
            // none was recorded. For example, 5000 against a stored 4800 returns true, while 5000
            // against a stored 0 falls through to the date check.
            if (configuration.UseFileSizeToIdentifyChange && reader.ContentLength >= 0 && documentRecord.ContentLength > 0)
                return reader.ContentLength != documentRecord.ContentLength;
            // Without a usable last-modified date, the document is always taken as changed, so it
            // is read again.
            if (configuration.IgnoreLastModifiedDate || reader.LastModified == DateTime.MinValue)
                return true;
            return reader.LastModified > documentRecord.LastDateIndexed;
        }

        internal bool IsLargerThanMaxIndexThreshold(long maxSize)
        {
            // A maxSize of 0 or less means no limit, and an unknown (negative) length never
            // exceeds it.
            return maxSize > 0 && reader.ContentLength > maxSize;
        }

        public void Dispose()
        {
            CloseResponseStream();
            docText = null;
        }
    }
}
