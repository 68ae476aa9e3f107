/*
 * Saves and restores a Configuration's settings by reflection: each element is named after a
 * property, so no fixed list of settings is kept. SaveSettings writes an IndexVersion element
 * followed by one element per property that IsSaved accepts, each filled in by WriteValue.
 * RetrieveConfiguration takes the version from IndexConvertor.GetIndexVersion and sets each
 * matching property from ReadValue. Both directions use invariant culture, so a file written under
 * one thread culture reads back the same under another.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// Reads and saves an index's <see cref="Configuration"/> as configuration.xml in its index directory.
    /// </summary>
    public class ConfigurationManager
    {
        internal const string fileName = "configuration.xml";
        /// <summary>
        /// RetrieveConfiguration skips this element, so the version never goes through property
        /// reflection.
        /// </summary>
        internal const string versionElement = "IndexVersion";
        private readonly string indexDirectory;

        public ConfigurationManager(string indexDirectory)
        {
            this.indexDirectory = indexDirectory;
        }

        /// <summary>
        /// Sets the configuration's index directory and loads its saved settings; settings not saved keep their defaults.
        /// </summary>
        public void RetrieveConfiguration(Configuration configuration)
        {
            string file = Path.Combine(indexDirectory, fileName);
            // Set whether or not the file exists. With no configuration.xml this is the current
            // version, and with a file that has no IndexVersion element it is 2010.
            configuration.indexVersion = DataAccess.IndexConvertor.GetIndexVersion(indexDirectory);
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    // Skips comments and whitespace nodes, and skips the version element already
                    // handled above.
                    if (!(node is XmlElement) || node.Name == versionElement)
                        continue;
                    // An element that names no property is ignored, so an unknown setting in the
                    // file is dropped without an error.
                    PropertyInfo prop = typeof(Configuration).GetProperty(node.Name);
                    if (prop != null && IsSaved(prop))
                        prop.SetValue(configuration, ReadValue(prop.PropertyType, (XmlElement)node), null);
                }
            }
            // Assigned after the loop, and IsSaved excludes IndexDirectory, so the directory the
            // manager was built with always wins over the file.
            configuration.IndexDirectory = indexDirectory;
        }

        /// <summary>Writes the configuration to configuration.xml in the index directory.</summary>
        public void SaveSettings(Configuration configuration)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("Configuration");
            doc.AppendChild(root);
            XmlElement version = doc.CreateElement(versionElement);
            version.InnerText = configuration.indexVersion.ToString(CultureInfo.InvariantCulture);
            root.AppendChild(version);
            foreach (PropertyInfo prop in typeof(Configuration).GetProperties())
            {
                if (!IsSaved(prop))
                    continue;
                XmlElement el = doc.CreateElement(prop.Name);
                // A null value still gets an element, left empty. An empty Hashtable element reads
                // back as an empty table, and an empty string element reads back as "".
                WriteValue(el, prop.GetValue(configuration, null));
                root.AppendChild(el);
            }
            Directory.CreateDirectory(indexDirectory);
            doc.Save(Path.Combine(indexDirectory, fileName));
        }

        /// <summary>
        /// The editable properties of <see cref="Configuration"/>: category name to an ArrayList of their PropertyInfo.
        /// </summary>
        public static Hashtable GetConfigurationProperties()
        {
            return GetConfigurationProperties(typeof(Configuration));
        }

        public static Hashtable GetConfigurationProperties(Type type)
        {
            Hashtable categories = new Hashtable();
            foreach (PropertyInfo prop in type.GetProperties())
            {
                // Only the first attribute's Category is used, and properties without the
                // attribute are left out. Each list keeps the order of GetProperties.
                object[] atts = prop.GetCustomAttributes(typeof(ConfigurationPropertyAttribute), true);
                if (atts.Length == 0)
                    continue;
                string category = ((ConfigurationPropertyAttribute)atts[0]).Category;
                if (!categories.ContainsKey(category))
                    categories[category] = new ArrayList();
                ((ArrayList)categories[category]).Add(prop);
            }
            return categories;
        }

        /// <summary>
        /// Accepts writable properties with a public setter whose type can be written as text:
        /// string, primitives, enums and Hashtable. DateTime and decimal are not primitive, so
        /// properties of those types are not saved.
        /// </summary>
        private static bool IsSaved(PropertyInfo prop)
        {
            return prop.CanWrite && prop.GetSetMethod() != null && prop.Name != "IndexDirectory"
                && (prop.PropertyType == typeof(string) || prop.PropertyType.IsPrimitive || prop.PropertyType.IsEnum
                    || prop.PropertyType == typeof(Hashtable));
        }

        internal static void WriteValue(XmlElement el, object value)
        {
            // Each entry becomes an Item child with Key and Value attributes, written in the
            // table's enumeration order.
            if (value is Hashtable table)
            {
                foreach (DictionaryEntry entry in table)
                {
                    XmlElement item = el.OwnerDocument.CreateElement("Item");
                    item.SetAttribute("Key", Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    item.SetAttribute("Value", Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
                    el.AppendChild(item);
                }
            }
            else if (value != null)
                el.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object ReadValue(Type type, XmlElement el)
        {
            if (type == typeof(Hashtable))
            {
                Hashtable table = new Hashtable();
                // Keys and values come back as strings whatever types were written; for example,
                // an int value 5 is read back as "5".
                foreach (XmlElement item in el.SelectNodes("Item"))
                    table[item.GetAttribute("Key")] = item.GetAttribute("Value");
                return table;
            }
            if (type.IsEnum)
                return Enum.Parse(type, el.InnerText);
            // Throws when the text does not convert. For example, an empty element for an int
            // property raises FormatException and stops RetrieveConfiguration.
            return Convert.ChangeType(el.InnerText, type, CultureInfo.InvariantCulture);
        }
    }
}
