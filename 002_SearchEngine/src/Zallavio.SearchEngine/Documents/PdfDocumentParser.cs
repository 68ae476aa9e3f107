/*
 * Reads each page's text in content order with PdfPig, separating pages by line breaks so words do
 * not join across them. It then splits the text with ReadWithTitle, using the first title found
 * among the PDF's own Title entry, the record's title and the file name.
 */
using System.IO;
using System.Text;
using App.DocumentTitles;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Reads the text of a PDF document page by page through PdfPig; its title words come first.
    /// </summary>
    internal class PdfDocumentParser : TitleTxtParser
    {
        public PdfDocumentParser(Configuration configuration)
            : base(configuration)
        { }

        public override DocumentText Read(Stream stream, Document document, Encoding encoding)
        {
            StringBuilder text = new StringBuilder();
            string title;
            // Document.ReadText passes a seekable stream here.
            using (PdfDocument pdf = PdfDocument.Open(stream))
            {
                title = pdf.Information.Title;
                foreach (Page page in pdf.GetPages())
                    text.Append(ContentOrderTextExtractor.GetText(page)).Append('\n');
            }
            if (string.IsNullOrEmpty(title)) title = document.Title;
            if (string.IsNullOrEmpty(title)) title = Path.GetFileName(document.Uri.LocalPath);
            DocumentText documentText = ReadWithTitle(title, text.ToString(), document, encoding);
            // Set again after ReadWithTitle so that the chosen title is the one stored.
            documentText.Title = title;
            documentText.Description = MakeDescription(text.ToString());
            return documentText;
        }
    }
}
