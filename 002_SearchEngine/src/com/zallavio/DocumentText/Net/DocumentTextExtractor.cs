using System;
using System.Xml;
using System.Text;
using System.IO;

namespace DocumentTextExtraction
{
  class DocumentTextExtractor
  {
    private string filePath;
    private string mainPartName;
    private Stream inputStream;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentTextExtractor"/> class
    /// with the specified path to office file.
    /// </summary>
    /// <param name="path">Path to file to extract text from</param>
    public DocumentTextExtractor(string path)
    {
      filePath = "";
      mainPartName = "";
      filePath = path;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentTextExtractor"/> class
    /// with the specified stream.
    /// </summary>
    /// <param name="stream">Stream containing file content.  Doesn't take ownership, caller responsible for closing and freeing.</param>
    public DocumentTextExtractor(Stream stream)
    {
      filePath = "";
      mainPartName = "";
      inputStream = stream;
    }

    /// <summary>
    /// Extracts the text from the office file.
    /// </summary>
    /// <returns>An empty string if the text could not be extracted, otherwise the 
    /// extracted text content from the file</returns>
    public string ExtractText()
    {
      if ((filePath == null || filePath.Length == 0) && inputStream == null) throw new Exception("give me data");

      mainPartName = FindMainPartName();

      if (mainPartName == null || mainPartName.Length == 0)
        throw new Exception("unknown type of office file");

      return ExtractPartsText();
    }

    /// <summary>
    /// Reads the main part of the office file from its content types.
    /// </summary>
    /// <returns>The value read from the content types with any leading '/' removed. 
    /// Otherwise returns an empty string</returns>
    private string FindMainPartName()
    {
      uoFF9Pqv4NhEJBfVWqg.ArchiveReader reader;
      if (inputStream != null)
        reader = new uoFF9Pqv4NhEJBfVWqg.ArchiveReader(inputStream);
      else
        reader = new uoFF9Pqv4NhEJBfVWqg.ArchiveReader(filePath);

      foreach (e5gEFSiWbVdxxhJX6Y.ArchiveEntry entry in reader)
      {
        if (string.Compare(entry.GetName(), "[Content_Types].xml", true) == 0)
        {
          Stream s = reader.OpenEntryStream(entry);
          XmlDocument xmlDoc = new XmlDocument();
          xmlDoc.XmlResolver = null;
          xmlDoc.PreserveWhitespace = true;
          xmlDoc.Load(s);
          s.Close();
  
          XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
          nsMgr.AddNamespace("default", "http://schemas.openxmlformats.org/package/2006/content-types");
          
          XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("/default:Types/default:Override[@PartName='/word/document.xml']", nsMgr);

          if (node != null)
          {
            string contentType = ((XmlElement) node).GetAttribute("PartName");

            return contentType.TrimStart(new char[] {'/'});

          }
          else
            return "";
        }
      }
      return "";
    }


    /// <summary>
    /// Extracts the text from the parts of the word document.
    /// </summary>
    /// <returns>An empty string if a part could not be read, otherwise the 
    /// extracted text of the parts</returns>
    private string ExtractPartsText()
    {
      StringBuilder stringBuilder = new StringBuilder();
      uoFF9Pqv4NhEJBfVWqg.ArchiveReader kMZipReader;
      if (filePath != null && filePath.Length > 0)
        kMZipReader = new uoFF9Pqv4NhEJBfVWqg.ArchiveReader(filePath);
      else
        kMZipReader = new uoFF9Pqv4NhEJBfVWqg.ArchiveReader(inputStream);
      foreach (e5gEFSiWbVdxxhJX6Y.ArchiveEntry entry in kMZipReader)
      {
        if (string.Compare(entry.GetName(), mainPartName, true) != 0 &&
            entry.GetName().IndexOf("header") <= -1 &&
            entry.GetName().IndexOf("footer") <= -1 &&
            entry.GetName().IndexOf("comments.xml") <= -1
            && entry.GetName().IndexOf("footnotes.xml") <= -1)
        {
          continue;
        }

        Stream stream = kMZipReader.OpenEntryStream(entry);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.PreserveWhitespace = true;
        xmlDoc.Load(stream);
        stream.Close();

        XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
        nsMgr.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

        XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(grabTag(entry.GetName()), nsMgr);
        if (node == null)
        {
          /* Check if officeDocument (Transitional) / strict */
          nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
          nsMgr.AddNamespace("w", "http://purl.oclc.org/ooxml/wordprocessingml/main");
          node = xmlDoc.DocumentElement.SelectSingleNode(grabTag(entry.GetName()), nsMgr);
        }

        if (node == null) continue;

        stringBuilder.Append(buildString(node));
        stringBuilder.Append(System.Environment.NewLine);
      }
      kMZipReader.Close();
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Finds and returns the Tag for the part of the office file
    /// </summary>
    /// <param name="fileName">Name of the part in the office file</param>
    /// <returns>Tag based on the name of the part</returns>
    private string grabTag(string fileName)
    {
      if (fileName.IndexOf("comments.xml") > -1)
          return "/w:comments";
      else if (fileName.IndexOf("header") > -1)
          return "/w:hdr";
      else if (fileName.IndexOf("footer") > -1)
          return "/w:ftr";
      else if (fileName.IndexOf("document.xml") > -1)
          return "/w:document";
      else if (fileName.IndexOf("footnote") > -1)
          return "/w:footnotes";
      else
          return "";
    }
  
    /// <summary>
    /// Builds a string from the specified node.
    /// </summary>
    /// <param name="node">Node whose child elements are read.</param>
    /// <returns>Parsed node inner text</returns>
    private string buildString(XmlNode node)
    {
      if (node == null || node.NodeType != XmlNodeType.Element)
        return string.Empty;

      StringBuilder sb = new StringBuilder();

      foreach (XmlNode node2 in node.ChildNodes)
      {
        if (node2.NodeType != XmlNodeType.Element)
        {
          continue;
        }

        string strName = node2.LocalName;
        string strAttribute;
        switch (strName)
        {
          case "t":

            sb.Append(node2.InnerText.TrimEnd());

            // To preserve xml:space="preserve" tag
            strAttribute = ((XmlElement) node2).GetAttribute("space");
            if (strAttribute != null && strAttribute == "preserve") sb.Append(' ');

            break;
          case "delText":
          case "br":
          case "cr":
            sb.Append(System.Environment.NewLine);
            break;
          case "tab":
            sb.Append("\t");
            break;
          case "p":
            sb.Append(buildString(node2));
            sb.Append(System.Environment.NewLine);
            break;
          case "body":
            sb.Append(buildString(node2));
            sb.Append(System.Environment.NewLine);
            sb.Append(System.Environment.NewLine);
            break;
          default:
            sb.Append(buildString(node2));
            break;
        }
      }
      return sb.ToString();
    }
  }
}
