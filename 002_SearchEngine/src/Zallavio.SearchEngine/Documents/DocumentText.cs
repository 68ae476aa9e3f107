using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// The text read from a document: its words, title, description, links and the categories its meta data names.
    /// </summary>
    public class DocumentText
    {
        public Uri Uri;
        public string Title;
        public string Description;
        public WordCollection Words;
        /// <summary>The absolute URIs the document links to (for the crawler).</summary>
        public ArrayList Links;
        public string MetaLocationName;
        public string[] MetaContentNames;
        public string[] MetaSecurityGroupNames;
        public string MetaCustomData;

        public DocumentText(Uri uri, string title, string description, WordCollection words, ArrayList links,
            string metaLocationName, string[] metaContentNames, string[] metaSecurityGroupNames, string metaCustomData)
        {
            Uri = uri;
            Title = title;
            Description = description;
            Words = words;
            Links = links;
            MetaLocationName = metaLocationName;
            MetaContentNames = metaContentNames;
            MetaSecurityGroupNames = metaSecurityGroupNames;
            MetaCustomData = metaCustomData;
        }

        /// <summary>
        /// Adds the words of more text behind a footer marker, so that they are indexed but not shown as the document's text.
        /// </summary>
        public void AppendText(string text, Configuration configuration)
        {
            if (Words == null) Words = new WordCollection();
            Words.Add(new Word(Parser.footerMarker));
            Words.AddRange(new TxtDocumentParser(configuration).Read(text, null, null).Words);
        }
    }
}
