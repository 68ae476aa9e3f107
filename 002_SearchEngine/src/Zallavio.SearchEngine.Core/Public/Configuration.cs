using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Events;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// The settings of one index. Properties marked with <see cref="ConfigurationPropertyAttribute"/> are
    /// saved to configuration.xml in the index directory by <see cref="ConfigurationManager"/> and shown by the editors.
    /// </summary>
    public class Configuration
    {
        /// <summary>Size of the buffers used for index file reads and writes.</summary>
        public static int indexingIOBufferSize = 16384;
        /// <summary>Slots for content categories in each document record.</summary>
        public const int MaximumNumberOfContentCategoriesPerDocument = 10;
        /// <summary>Slots for security groups in each document record (index format 2012 onwards).</summary>
        public const int MaximumNumberOfSecurityGroupsPerDocument = 10;
        /// <summary>The index format this engine writes.</summary>
        public const int CurrentIndexVersion = 2012;

        internal int indexVersion = CurrentIndexVersion;
        internal int indexedDocBufferSize = 10;
        internal int deletedDocBufferSize = 100;
        internal int mergeFactor = 10;
        internal int maxMergeDocs = int.MaxValue;
        internal Hashtable dataSetBasedSource = new Hashtable();
        internal string[] defaultEnglishStopList = new string[] {
            "a", "about", "an", "and", "are", "as", "at", "be", "by", "for", "from", "how", "i", "in", "is", "it",
            "of", "on", "or", "that", "the", "this", "to", "was", "what", "when", "where", "who", "will", "with" };

        private string indexDirectory;
        private List<string> stopWords = new List<string>();
        private CentralEventDispatcher centralEventDispatcher = new CentralEventDispatcher();

        /// <summary>Directory holding the index files, the configuration and the category tables.</summary>
        public string IndexDirectory
        {
            get { return indexDirectory; }
            set
            {
                indexDirectory = value;
                if (value != null && Directory.Exists(value) && !File.Exists(Path.Combine(value, StopListFile.fileName)))
                    StopListFile.CreateDefault(value, this);
                StopListFile.LoadList(this);
                centralEventDispatcher.Initialize(this);
            }
        }

        /// <summary>Words left out of the index and of queries: sorted, lower case (see stoplist.txt).</summary>
        public List<string> StopWords
        {
            get { return stopWords; }
        }

        /// <summary>Raises the engine's actions to the plug-ins found in the index directory.</summary>
        public CentralEventDispatcher CentralEventDispatcher
        {
            get { return centralEventDispatcher; }
        }

        /// <summary>The proxy used for web requests; not saved.</summary>
        public IWebProxy WebProxy { get; set; }

        [ConfigurationProperty("Web", HelpText = "Whether a web proxy has been set for this index; if not, the system proxy is looked up when the index is opened.")]
        public bool WebProxySet { get; set; }

        [ConfigurationProperty("Indexing", HelpText = "Whether two URLs differing only in case are different documents.")]
        public bool URLCaseSensitive { get; set; }

        [ConfigurationProperty("Indexing", HelpText = "Keep the text of each document in the index, for previews and phrase search.")]
        public bool CreateForwardIndex { get; set; } = true;

        [ConfigurationProperty("Indexing", HelpText = "Whether numbers are indexed as words.")]
        public bool IndexNumbers { get; set; } = true;

        [ConfigurationProperty("Indexing", HelpText = "Index and search words without their accents (e.g. cafe matches café).")]
        public bool IgnoreDiacritics { get; set; }

        [ConfigurationProperty("Indexing", HelpText = "Days that must pass before an indexed document is checked again for changes.")]
        public int IndexingInterval { get; set; }

        [ConfigurationProperty("Indexing", HelpText = "Documents larger than this (in bytes) are not indexed.")]
        public long MaxDocumentSizeToIndex { get; set; } = 10485760;

        [ConfigurationProperty("Indexing", HelpText = "Number of documents that cannot be read before an import stops.")]
        public int ReaderExceptionsThreshold { get; set; } = 100;

        [ConfigurationProperty("Indexing", HelpText = "Characters that end a word.")]
        public string WordBreakingCharacters { get; set; } = " \t\r\n.,;:!?\"()[]{}<>/\\|=+*&^%$#@~`";

        [ConfigurationProperty("Indexing", HelpText = "Characters that never end a word, even if also listed as word breaking.")]
        public string WordNonBreakingCharacters { get; set; } = "-_'";

        [ConfigurationProperty("Indexing", HelpText = "Text between this start pattern and the end pattern is not indexed.")]
        public string IgnoreBlockBeginPattern { get; set; } = "";

        [ConfigurationProperty("Indexing", HelpText = "End of a block of text that is not indexed.")]
        public string IgnoreBlockEndPattern { get; set; } = "";

        [ConfigurationProperty("Indexing", HelpText = "Re-index a document even if its last modified date has not changed.")]
        public bool IgnoreLastModifiedDate { get; set; }

        [ConfigurationProperty("Indexing", HelpText = "Use the file size to tell whether a document has changed.")]
        public bool UseFileSizeToIdentifyChange { get; set; }

        [ConfigurationProperty("Web", HelpText = "Respect the robots.txt file and robots meta tags of web sites.")]
        public bool RespectsRobotsTXT { get; set; } = true;

        [ConfigurationProperty("Web", HelpText = "Follow links into sub-domains of the start URL's domain when crawling.")]
        public bool CrawlSubdomains { get; set; }

        [ConfigurationProperty("General", HelpText = "Write a log file (log.txt) in the index directory.")]
        public bool Logging { get; set; } = true;

        [ConfigurationProperty("General", HelpText = "Largest size (in bytes) of the log file; older entries are dropped.")]
        public int MaxLogSize { get; set; } = 1048576;

        [ConfigurationProperty("Search", HelpText = "Longest word offered as a search box suggestion.")]
        public int AutoCompleteSuggestionWordMaxLength { get; set; } = 25;

        /// <summary>Days between rebuilds by the Windows Service (edited on the Windows Service screen).</summary>
        public int ServiceRebuildFrequency { get; set; } = 1;
        public int ServiceRebuildHour { get; set; } = 2;
        public bool ServiceWillOptimizeIndex { get; set; } = true;
        public bool ServiceWillSendEmailLog { get; set; }
        public string SmtpEmailFrom { get; set; } = "";
        public string SmtpEmailTo { get; set; } = "";
        public string SmtpMailServer { get; set; } = "";
        /// <summary>Encrypted with <see cref="Utils.SSTCryptographer"/>.</summary>
        public string SmtpPassword { get; set; } = "";
        public int SmtpServerPort { get; set; } = 25;
        public string SmtpUsername { get; set; } = "";

        /// <summary>
        /// Reads a machine-wide setting of the installed product (e.g. "InstallDir") from globalconfig.xml
        /// next to the engine assembly; returns "" when it is not set.
        /// </summary>
        public static string ReadGlobalConfigKey(string key)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(Configuration).Assembly.Location), "globalconfig.xml");
            if (File.Exists(file))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(file);
                System.Xml.XmlNode node = doc.DocumentElement.SelectSingleNode(key);
                if (node != null)
                    return node.InnerText;
            }
            if (key == "InstallDir")
                return Path.GetDirectoryName(typeof(Configuration).Assembly.Location);
            return "";
        }
    }
}
