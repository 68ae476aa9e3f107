/*
 * Parser fixes the stream-to-DocumentText contract and decodes streams. TxtDocumentParser walks
 * the text boundary by boundary with a WordBreaker, keeps the segments that end a word, and adds a
 * description cut from the start of the text. Subclasses override IsCurrentWordInTitle, reading
 * WordEnd, to flag title words.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using App.WordBoundaries;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Reads the text of a document from its stream.
    /// </summary>
    public abstract class Parser
    {
        /// <summary>
        /// Word that starts text indexed but not shown as the document's text.
        /// </summary>
        internal const string footerMarker = "zallaviofootermarker";

        protected Configuration configuration;

        protected Parser(Configuration configuration)
        {
            this.configuration = configuration;
        }

        public abstract DocumentText Read(Stream stream, Document document, Encoding encoding);

        protected static string ReadAll(Stream stream, Encoding encoding)
        {
            // A byte order mark in the stream overrides the given encoding; with no mark and no
            // encoding, UTF-8 is used.
            using (StreamReader reader = new StreamReader(stream, encoding ?? Encoding.UTF8, true))
                return reader.ReadToEnd();
        }
    }

    /// <summary>
    /// Splits plain text into words with the configuration's word breaking rules.
    /// </summary>
    public class TxtDocumentParser : Parser
    {
        internal WordBreaker WordBreakerRules;
        /// <summary>Index just after the word being read.</summary>
        protected int WordEnd;

        public TxtDocumentParser(Configuration configuration)
            : base(configuration)
        {
            WordBreakerRules = new WordBreaker(configuration);
        }

        public override DocumentText Read(Stream stream, Document document, Encoding encoding)
        {
            return Read(ReadAll(stream, encoding), document, encoding);
        }

        public virtual DocumentText Read(string text, Document document, Encoding encoding)
        {
            WordCollection words = new WordCollection();
            WordBreakerRules.SetText(text);
            for (int start = 0; start < text.Length; )
            {
                int end = WordBreakerRules.FindNextBoundary(start);
                // Segments for which IsWordEnd is false add no word, yet start still moves past
                // them.
                if (WordBreakerRules.IsWordEnd(end))
                {
                    // Set before the title check, so an override can tell where the current word
                    // ends.
                    WordEnd = end;
                    Word word = new Word(text.Substring(start, end - start));
                    word.Weight = 1;
                    if (IsCurrentWordInTitle()) word.InTitle = 1;
                    words.Add(word);
                }
                start = end;
            }
            string description = MakeDescription(text);
            // Without a document, as when DocumentText.AppendText parses extra text, only the
            // words and description are filled.
            if (document == null) return new DocumentText(null, null, description, words, null, null, null, null, null);
            string title = document.Title;
            // When the record has no title, the file name is used, for example "report.txt" from
            // ".../docs/report.txt".
            if (string.IsNullOrEmpty(title)) title = Path.GetFileName(document.Uri.LocalPath);
            return new DocumentText(document.Uri, title, description, words, null, null, null, null, null);
        }

        /// <summary>
        /// The start of the text, as the description of a document that gives none.
        /// </summary>
        protected static string MakeDescription(string text)
        {
            // At most 400 characters are looked at, runs of whitespace become one space, and the
            // result is cut to 200 characters, so "a\n\n  b" gives "a b".
            string description = Regex.Replace(text.Length > 400 ? text.Substring(0, 400) : text, @"\s+", " ").Trim();
            return description.Length > 200 ? description.Substring(0, 200) : description;
        }

        protected virtual bool IsCurrentWordInTitle()
        {
            return false;
        }
    }
}
