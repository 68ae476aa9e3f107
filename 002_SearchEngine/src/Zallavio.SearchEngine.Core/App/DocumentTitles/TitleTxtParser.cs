using System.Text;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Documents;

namespace App.DocumentTitles
{
    /// <summary>
    /// Text parser that reads a title in front of the document text,
    /// so that words belonging to the title can be recognised.
    /// </summary>
    internal class TitleTxtParser : TxtDocumentParser
    {
        private string titleText;
        private string combinedText;

        public TitleTxtParser(Configuration config)
            : base(config)
        { }

        internal DocumentText ReadWithTitle(string title, string text, Document document, Encoding encoding)
        {
            if ((object)title == null) title = "";
            titleText = title.ToLower() + " ";
            combinedText = titleText + text;
            return Read(combinedText, document, encoding);
        }

        protected override bool IsCurrentWordInTitle()
        {
            return WordEnd <= titleText.Length;
        }
    }
}
