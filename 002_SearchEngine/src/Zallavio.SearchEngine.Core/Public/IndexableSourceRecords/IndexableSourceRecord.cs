using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// A source of documents imported into the index, as saved in indexableSourceRecord.xml.
    /// Location, Query, UniqueColumn and ResultURL mean what the source type's IndexableSourceFieldsAttribute says.
    /// </summary>
    public class IndexableSourceRecord
    {
        public int ID { get; set; } = -1;
        public SourceType SourceType { get; set; } = SourceType.Other;
        public string Location { get; set; } = "";
        public string Query { get; set; } = "";
        public string UniqueColumn { get; set; } = "";
        public string ResultURL { get; set; } = "";
        /// <summary>The extension data (see <see cref="GetExtensionData"/>) as XML; "" when none.</summary>
        public string ExtensionData { get; set; } = "";

        /// <summary>The extension data as an object whose [ConfigurationProperty] properties the Index Manager edits.</summary>
        public virtual object GetExtensionData()
        {
            IndexableSourceExtensionData data = new IndexableSourceExtensionData();
            if (!string.IsNullOrEmpty(ExtensionData))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ExtensionData);
                foreach (XmlElement el in doc.DocumentElement.ChildNodes)
                {
                    PropertyInfo prop = data.GetType().GetProperty(el.Name);
                    if (prop != null && prop.CanWrite)
                        prop.SetValue(data, ConfigurationManager.ReadValue(prop.PropertyType, el), null);
                }
            }
            return data;
        }

        /// <summary>
        /// Sets the extension data from the Index Manager's editors: PropertyInfo of the extension data object to
        /// its editor, whose Value property holds the edited value.
        /// </summary>
        public virtual void SetExtensionData(Hashtable valueEditors)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ExtensionData");
            doc.AppendChild(root);
            foreach (DictionaryEntry entry in valueEditors)
            {
                PropertyInfo prop = (PropertyInfo)entry.Key;
                PropertyInfo valueProp = entry.Value.GetType().GetProperty("Value");
                XmlElement el = doc.CreateElement(prop.Name);
                ConfigurationManager.WriteValue(el, valueProp.GetValue(entry.Value, null));
                root.AppendChild(el);
            }
            ExtensionData = doc.OuterXml;
        }

        public void CopyFrom(IndexableSourceRecord record)
        {
            ID = record.ID;
            SourceType = record.SourceType;
            Location = record.Location;
            Query = record.Query;
            UniqueColumn = record.UniqueColumn;
            ResultURL = record.ResultURL;
            ExtensionData = record.ExtensionData;
        }

        public override string ToString()
        {
            return Location;
        }
    }

    /// <summary>The options of a source edited under "More options".</summary>
    public class IndexableSourceExtensionData
    {
        [ConfigurationProperty("Options", HelpText = "Named values passed to the source (e.g. to your DataSet provider).",
            KeyAttributeName = "Name", ValueAttributeName = "Value", ChildType = typeof(string))]
        public Hashtable Parameters { get; set; } = new Hashtable();
    }

    /// <summary>A web site crawled from its start URL (Location).</summary>
    public class WebsiteBasedIndexableSourceRecord : IndexableSourceRecord
    {
        public string GetWebsiteStartUrl()
        {
            return Location;
        }
    }

    /// <summary>A folder of documents (Location) reached by a virtual path URL (Query).</summary>
    public class FileSystemFolderBasedSourceRecord : IndexableSourceRecord
    {
        public string GetVirtualPath()
        {
            return Query;
        }
    }

    /// <summary>Creates the record class that belongs to a source type.</summary>
    public static class IndexableSourceRecordFactory
    {
        public static IndexableSourceRecord CreateRecord(SourceType type, string location, string query, string uniqueColumn,
            string resultURL, string extensionData)
        {
            IndexableSourceRecord record;
            switch (type)
            {
                case SourceType.Website:
                    record = new WebsiteBasedIndexableSourceRecord();
                    break;
                case SourceType.FileSystemDocumentStore:
                    record = new FileSystemFolderBasedSourceRecord();
                    break;
                default:
                    record = new IndexableSourceRecord();
                    break;
            }
            record.SourceType = type;
            record.Location = location ?? "";
            record.Query = query ?? "";
            record.UniqueColumn = uniqueColumn ?? "";
            record.ResultURL = resultURL ?? "";
            record.ExtensionData = extensionData ?? "";
            return record;
        }
    }
}
