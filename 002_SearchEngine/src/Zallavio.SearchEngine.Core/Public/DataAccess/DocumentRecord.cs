using System;
using System.Collections;
using System.Globalization;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>What the index keeps about one document (the .dind record).</summary>
    public class DocumentRecord
    {
        private const string dateFormat = "yyyyMMddHHmmss";

        /// <summary>Whether the record was read from the index (rather than made for a new document).</summary>
        internal bool loadedFromIndex;
        /// <summary>How much of the record was read.</summary>
        internal FilterLoadLevel filterLoadLevel = FilterLoadLevel.Everything;

        public DocumentRecord(string uri) : this(new Uri(uri))
        {
        }

        public DocumentRecord(Uri uri)
        {
            Uri = uri;
        }

        public int DocumentId { get; set; }
        public Uri Uri { get; set; }
        public LocationCategoryRecord LocationCategory { get; set; } = LocationCategoryRecord.CreateDefaultLocationCategoryRecord();
        /// <summary>The ContentCategoryRecords of the document.</summary>
        public ArrayList ContentCategories { get; } = new ArrayList();
        public SecurityGroupRecordList SecurityGroups { get; } = new SecurityGroupRecordList();
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        public string CustomData { get; set; } = "";
        public string FileType { get; set; } = "";
        public bool DontIndex { get; set; }
        public bool LoginPage { get; set; }
        public int IndexableSourceId { get; set; }
        public long ContentLength { get; set; }
        public DateTime LastDateIndexed { get; set; } = DateTime.MinValue;

        /// <summary>LastDateIndexed as stored in the index.</summary>
        public string LastDateIndexedString
        {
            get { return LastDateIndexed.ToString(dateFormat, CultureInfo.InvariantCulture); }
            set
            {
                DateTime date;
                LastDateIndexed = DateTime.TryParseExact(value, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                    ? date : DateTime.MinValue;
            }
        }
    }
}
