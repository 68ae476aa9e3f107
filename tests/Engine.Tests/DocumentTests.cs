/*
 * Tests how Document reads plain text, HTML, XML, ODS, DOCX, PDF, HTTP pages and data rows into
 * words. It also checks change detection and the Text helpers. Each test writes its input into a
 * fresh temporary directory through WriteFile, which returns the file URI. Read then builds a
 * Document from that URI, calls ReadText and closes the response stream, and Words lists the words
 * in the order the document produced them. ODS and DOCX inputs are built in memory as zip
 * archives, and the PDF with the PdfPig builder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;

public class DocumentTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "doctests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Tests change fields of this configuration, such as the ignore patterns and the change rules.
    /// xUnit makes a new instance for each test, so those changes last only for that test.
    /// </summary>
    private readonly Configuration config = new Configuration { WebProxySet = true };

    public DocumentTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private string WriteFile(string name, byte[] bytes)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, bytes);
        return new Uri(path).AbsoluteUri;
    }

    private string WriteFile(string name, string text)
    {
        return WriteFile(name, Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Names and contents alternate: each even position holds an entry name and the next position
    /// holds its text.
    /// </summary>
    private static byte[] Zip(params string[] namesAndContents)
    {
        MemoryStream memory = new MemoryStream();
        // The archive must be disposed before ToArray so its central directory is written.
        // leaveOpen keeps the memory stream usable after that.
        using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            for (int i = 0; i < namesAndContents.Length; i += 2)
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(namesAndContents[i]).Open()))
                    w.Write(namesAndContents[i + 1]);
        return memory.ToArray();
    }

    private Document Read(string url)
    {
        Document document = new Document(url, config);
        document.ReadText();
        // Closing the stream releases the file before Dispose deletes the directory.
        document.CloseResponseStream();
        return document;
    }

    private static string[] Words(Document document)
    {
        return document.docText.Words.Select(w => w.WordContent).ToArray();
    }

    [Fact]
    public void TextFileIsSplitIntoWords()
    {
        Document document = Read(WriteFile("notes.txt", "Alpha beta,gamma. Don't stop-now"));
        // Spaces, commas and periods split words, while apostrophes and hyphens stay inside them.
        Assert.Equal(new[] { "Alpha", "beta", "gamma", "Don't", "stop-now" }, Words(document));
        // A text file has no title of its own, so the title is its file name.
        Assert.Equal("notes.txt", document.Title);
    }

    [Fact]
    public void HtmlPageGivesTitleDescriptionLinksAndSkipsIgnoreBlocks()
    {
        // Everything between these two markers, here the secret.html link and the word "ignored",
        // is left out of both words and links.
        config.IgnoreBlockBeginPattern = "<!--skip-->";
        config.IgnoreBlockEndPattern = "<!--/skip-->";
        string url = WriteFile("page.html",
            "<html><head><title>Fish &amp; Chips</title><meta name=\"description\" content=\"A page about food\">" +
            "<meta name=\"keywords\" content=\"vinegar\"><script>var hidden = 1;</script></head><body>" +
            "<p>Crispy <b>batter</b></p><!--skip--><a href=\"secret.html\">menu</a> ignored<!--/skip-->" +
            "<a href=\"sub/other.html#part\">next</a> <a href='http://127.0.0.1/abs.html'>abs</a> <a href=\"mailto:x@y.z\">mail</a>" +
            "</body></html>");
        Document document = Read(url);

        Assert.Equal("Fish & Chips", document.Title);
        Assert.Equal("A page about food", document.Description);
        // The title words come first, lower-cased, with &amp; decoded. Body text and link texts
        // follow; the script contents are dropped, and the mailto link still adds its text. The
        // keywords meta comes after the footer marker.
        Assert.Equal(new[] { "fish", "chips", "Crispy", "batter", "next", "abs", "mail", Parser.footerMarker, "vinegar" }, Words(document));
        // Words[1] is "chips" from the title, and Words[2] is "Crispy" from the body.
        Assert.True(document.docText.Words[1].InTitle > 0);
        Assert.False(document.docText.Words[2].InTitle > 0);
        // Relative links are resolved against the page URL with the fragment dropped, and absolute
        // links are kept. Neither the mailto link nor the skipped link appears.
        Assert.Equal(new[] { new Uri(new Uri(url), "sub/other.html"), new Uri("http://127.0.0.1/abs.html") },
            document.docText.Links.Cast<Uri>().ToArray());
    }

    [Fact]
    public void HtmlRobotsMetaNoIndexAndNoFollow()
    {
        Document document = Read(WriteFile("robots.htm",
            "<html><head><meta name=\"ROBOTS\" content=\"NOINDEX, NOFOLLOW\"></head><body>secret <a href=\"a.html\">a</a></body></html>"));
        // NOINDEX leaves the document with no words, and NOFOLLOW leaves it with no links.
        Assert.Empty(document.docText.Words);
        Assert.Empty(document.docText.Links);
    }

    [Fact]
    public void XmlFileGivesItsTextNodes()
    {
        Document document = Read(WriteFile("data.xml", "<?xml version=\"1.0\"?><root><item>one</item><item kind=\"x\">two<![CDATA[three]]></item></root>"));
        // Text nodes and CDATA are read in document order, and the attribute value "x" is not.
        Assert.Equal(new[] { "one", "two", "three" }, Words(document));
    }

    [Fact]
    public void OdsSpreadsheetGivesItsCells()
    {
        byte[] ods = Zip("mimetype", "application/vnd.oasis.opendocument.spreadsheet",
            "content.xml", "<office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" " +
            "xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\">" +
            "<office:body><office:spreadsheet><table:table><table:table-row><table:table-cell><text:p>North</text:p></table:table-cell>" +
            "<table:table-cell><text:p>Sales</text:p></table:table-cell></table:table-row></table:table></office:spreadsheet></office:body></office:document-content>");
        Assert.Equal(new[] { "North", "Sales" }, Words(Read(WriteFile("sheet.ods", ods))));
    }

    [Fact]
    public void DocxGivesBodyHeaderAndFootnotes()
    {
        const string w = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"";
        byte[] docx = Zip(
            "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
            "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>",
            "word/document.xml", "<w:document " + w + "><w:body><w:p><w:r><w:rPr><w:b/></w:rPr><w:t>First</w:t></w:r></w:p>" +
            "<w:p><w:r><w:t>Second</w:t><w:tab/><w:t>Third</w:t></w:r></w:p></w:body></w:document>",
            "word/_rels/header1.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"/>",
            "word/header1.xml", "<w:hdr " + w + "><w:p><w:r><w:t>Heading</w:t></w:r></w:p></w:hdr>",
            "word/footnotes.xml", "<w:footnotes " + w + "><w:footnote><w:p><w:r><w:t>Note</w:t></w:r></w:p></w:footnote></w:footnotes>");
        Document document = Read(WriteFile("letter.docx", docx));
        // Body text comes first, then the header, then the footnotes. The tab splits "Second" from
        // "Third".
        Assert.Equal(new[] { "First", "Second", "Third", "Heading", "Note" }, Words(document));
    }

    [Fact]
    public void PdfGivesItsPageText()
    {
        PdfDocumentBuilder builder = new PdfDocumentBuilder();
        PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
        PdfPageBuilder page = builder.AddPage(PageSize.A4);
        page.AddText("Quarterly report", 12, new PdfPoint(25, 700), font);
        page.AddText("Revenue grew", 12, new PdfPoint(25, 680), font);
        Document document = Read(WriteFile("report.pdf", builder.Build()));
        // The words of the file name, "report" and "pdf", come before the page text, and the title
        // falls back to the file name.
        Assert.Equal(new[] { "report", "pdf", "Quarterly", "report", "Revenue", "grew" }, Words(document));
        Assert.Equal("report.pdf", document.Title);
    }

    [Fact]
    public void HttpPageIsReadAfterRedirectAndFailuresRaiseReaderException()
    {
        // Same free port probe as TestWebSite; the port is then handed to an HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = "http://127.0.0.1:" + port + "/";
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add(root);
            listener.Start();
            Thread server = new Thread(() =>
            {
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        if (path == "/start")
                            context.Response.Redirect(root + "page");
                        else if (path == "/page")
                        {
                            byte[] body = Encoding.UTF8.GetBytes("<html><head><title>Served</title></head><body>Local words</body></html>");
                            context.Response.ContentType = "text/html; charset=utf-8";
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        else
                            context.Response.StatusCode = 404;
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            server.IsBackground = true;
            server.Start();

            Document document = Read(root + "start");
            // LastResponseUri is the address after the redirect, not the one that was asked for.
            Assert.Equal(root + "page", document.LastResponseUri.AbsoluteUri);
            Assert.Equal("Served", document.Title);
            // As with a file, the lower-cased title word comes first.
            Assert.Equal(new[] { "served", "Local", "words" }, Words(document));

            // A 404 is raised as a ReaderException that wraps the WebException.
            ReaderException missing = Assert.Throws<ReaderException>(() => Read(root + "missing"));
            Assert.IsType<WebException>(missing.InnerException);
            // TestUri returns something non-null for a URI that cannot be read and null for one
            // that can.
            Assert.NotNull(Reader.TestUri(new Uri(root + "missing"), config, null));
            Assert.Null(Reader.TestUri(new Uri(root + "page"), config, null));
            // Stopping the listener makes GetContext throw, and the catch in the server thread
            // ends it.
            listener.Stop();
        }
        // A missing local file and a file that is not a valid PDF also raise ReaderException.
        Assert.Throws<ReaderException>(() => Read(new Uri(Path.Combine(dir, "absent.txt")).AbsoluteUri));
        Assert.Throws<ReaderException>(() => Read(WriteFile("broken.pdf", "not a pdf")));
    }

    [Fact]
    public void DatabaseRowIsReadFromItsFields()
    {
        System.Data.DataTable table = new System.Data.DataTable();
        table.Columns.Add("id", typeof(int));
        table.Columns.Add("name");
        table.Columns.Add("notes");
        table.Rows.Add(7, "Widget", DBNull.Value);
        // Columns are read in the order of the list, not the table: "name" gives "Widget", the
        // DBNull "notes" gives nothing, and "id" gives "7".
        Document document = new Documents.DataRowDocument(table.Rows[0], new DocumentRecord("idxsrc://1/7"), config,
            new System.Collections.ArrayList { "name", "notes", "id" });
        document.ReadText();
        Assert.Equal(new[] { "Widget", "7" }, Words(document));
    }

    [Fact]
    public void NumbersAndDiacriticsAreRecognised()
    {
        // A sign and a decimal point are accepted. An empty string, a lone sign and trailing
        // letters are not numbers.
        Assert.True(Zallavio.SearchEngine.Index.Text.IsNumber("-12.5"));
        Assert.False(Zallavio.SearchEngine.Index.Text.IsNumber(""));
        Assert.False(Zallavio.SearchEngine.Index.Text.IsNumber("-"));
        Assert.False(Zallavio.SearchEngine.Index.Text.IsNumber("12a"));
        Assert.Equal("cafe", Zallavio.SearchEngine.Index.Text.RemoveDiacritics("caf\u00e9"));
    }

    [Fact]
    public void ChangeIsDetectedBySizeOrDateAsConfigured()
    {
        // "twelve bytes" is 12 bytes in UTF-8, which matches the ContentLength of 12.
        string url = WriteFile("same.txt", "twelve bytes");
        // Setting the indexed date a minute ahead makes the file's write time earlier, so by date
        // the document is unchanged.
        DocumentRecord record = new DocumentRecord(url) { ContentLength = 12, LastDateIndexed = DateTime.Now.AddMinutes(1) };
        Document document = new Document(record, config);
        document.LoadResponseStream();
        document.CloseResponseStream();

        Assert.False(document.IsDocumentChanged());
        // With the date ignored and size not yet in use, the document counts as changed.
        config.IgnoreLastModifiedDate = true;
        Assert.True(document.IsDocumentChanged());
        // With size in use, equal lengths of 12 mean unchanged; after the record says 13, the
        // lengths differ and it counts as changed.
        config.UseFileSizeToIdentifyChange = true;
        Assert.False(document.IsDocumentChanged());
        record.ContentLength = 13;
        Assert.True(document.IsDocumentChanged());
        // The check is strictly greater than: 12 bytes exceed a threshold of 11 but not one of 12.
        Assert.True(document.IsLargerThanMaxIndexThreshold(11));
        Assert.False(document.IsLargerThanMaxIndexThreshold(12));
    }
}
