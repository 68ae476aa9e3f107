using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// Tells which format an index directory is in, and converts a v2010 index (document records without
    /// security groups) to the current format (IndexConvertor.2.cs).
    /// </summary>
    public static partial class IndexConvertor
    {
        /// <summary>Whether the index can be opened as it is; true for a new or empty directory.</summary>
        public static bool IsIndexFormatCurrent(string indexDirectory)
        {
            return GetIndexVersion(indexDirectory) >= Configuration.CurrentIndexVersion;
        }

        /// <summary>Whether the index was written by the 2010 version (and can be converted).</summary>
        public static bool Isv2010IndexFormat(string indexDirectory)
        {
            return GetIndexVersion(indexDirectory) == 2010;
        }

        /// <summary>
        /// The version recorded in configuration.xml: the current one when there is none yet, 2010 when the file
        /// predates the version mark.
        /// </summary>
        internal static int GetIndexVersion(string indexDirectory)
        {
            string file = Path.Combine(indexDirectory, ConfigurationManager.fileName);
            if (!File.Exists(file))
                return Configuration.CurrentIndexVersion;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement version = doc.DocumentElement[ConfigurationManager.versionElement];
            return version == null ? 2010 : int.Parse(version.InnerText, CultureInfo.InvariantCulture);
        }
    }
}
