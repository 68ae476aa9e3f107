/*
 * Extracts the text and CDATA content of an XML stream, joined by single spaces, and passes that
 * string to the inherited text reader along with the document and encoding.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Reads the text nodes of an XML document.
    /// </summary>
    public class XmlDocumentParser : TxtDocumentParser
    {
        public XmlDocumentParser(Configuration configuration)
            : base(configuration)
        { }

        public override DocumentText Read(Stream stream, Document document, Encoding encoding)
        {
            StringBuilder text = new StringBuilder();
            // DTD declarations are skipped and no resolver is set, so no external entity or schema
            // is loaded while reading.
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                while (reader.Read())
                    if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                        text.Append(reader.Value).Append(' ');
            return Read(text.ToString(), document, encoding);
        }
    }
}
