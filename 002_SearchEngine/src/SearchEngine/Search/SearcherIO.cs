/*
 * Lists the documents and lexicon words of an index through one IndexReader that is opened lazily
 * and kept until Close. Each GetMatchingIndexedDocuments overload turns its source or category
 * into a predicate and hands it to GetMatching. GetMatching walks the document enumerator once,
 * applies the predicate and a case-insensitive URI or title filter, and keeps only the matches
 * whose running number falls in from..to. The cancelled flag is shared between GetMatching and
 * CancelGetMatchingIndexedDocuments, and GetMatching resets it at the start of each call.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Lists the indexed documents of a source, location, content category or security group, and the words of
    /// the index lexicon.
    /// </summary>
    public class SearcherIO
    {
        private readonly Configuration configuration;
        private readonly XmlLocationTable locationTable;
        private readonly XmlContentTable contentTable;
        private readonly XmlSecurityGroupTable securityGroupTable;
        /// <summary>
        /// Null until Open succeeds and again after Close; every listing shares it.
        /// </summary>
        private IndexReader reader;
        /// <summary>
        /// Volatile so that a cancel set on another thread is seen by the GetMatching loop; because
        /// GetMatching resets it on entry, a cancel issued before a call starts has no effect.
        /// </summary>
        private volatile bool cancelled;

        public SearcherIO(Configuration configuration)
        {
            this.configuration = configuration;
            XmlDataAccess dataAccess = new XmlDataAccess(configuration);
            locationTable = dataAccess.XmlLocationTable;
            contentTable = dataAccess.XmlContentTable;
            securityGroupTable = dataAccess.XmlSecurityGroupTable;
        }

        public SearcherIO(Configuration configuration, XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            this.configuration = configuration;
            this.locationTable = locationTable;
            this.contentTable = contentTable;
            this.securityGroupTable = securityGroupTable;
        }

        /// <summary>
        /// Documents of a source (all documents for AllIndexableSourceRecords, those of no known source for
        /// UnassignedDocuments) whose URI or title contains the filter: the matches from..to (0-based, to excluded),
        /// and in total the number of all matches (with getCount; else of those read).
        /// </summary>
        public ArrayList GetMatchingIndexedDocuments(int from, int to, IndexableSourceRecord source, string filter, bool getCount, out int total)
        {
            if (source is AllIndexableSourceRecords)
                return GetMatching(from, to, record => true, filter, getCount, out total);
            if (source is UnassignedDocuments)
            {
                ArrayList ids = new ArrayList();
                // The IDs of all known sources are collected once per call, and the predicate then
                // scans this list for each document's source ID.
                foreach (IndexableSourceRecord known in new XmlDataAccess(configuration).GetIndexableSourceRecords())
                    ids.Add(known.ID);
                return GetMatching(from, to, record => !ids.Contains(record.IndexableSourceId), filter, getCount, out total);
            }
            return GetMatching(from, to, record => record.IndexableSourceId == source.ID, filter, getCount, out total);
        }

        public ArrayList GetMatchingIndexedDocuments(int from, int to, SecurityGroupRecord group, string filter, bool getCount, out int total)
        {
            // A document matches when any of its security groups has this group's ID; a group
            // whose ID equals LocationCategoryRecord.DefaultID also takes documents that have no
            // security group.
            return GetMatching(from, to, record => record.SecurityGroups.Exists(g => g.ID == group.ID)
                || (group.ID == LocationCategoryRecord.DefaultID && record.SecurityGroups.Count == 0), filter, getCount, out total);
        }

        public ArrayList GetMatchingIndexedDocuments(int from, int to, LocationCategoryRecord location, string filter, bool getCount, out int total)
        {
            // Documents without a location category never match.
            return GetMatching(from, to, record => record.LocationCategory != null && record.LocationCategory.ID == location.ID, filter, getCount, out total);
        }

        public ArrayList GetMatchingIndexedDocuments(int from, int to, ContentCategoryRecord content, string filter, bool getCount, out int total)
        {
            return GetMatching(from, to, record =>
            {
                foreach (ContentCategoryRecord c in record.ContentCategories)
                    if (c.ID == content.ID)
                        return true;
                // A document with no content category counts under the category whose ID equals
                // LocationCategoryRecord.DefaultID.
                return content.ID == LocationCategoryRecord.DefaultID && record.ContentCategories.Count == 0;
            }, filter, getCount, out total);
        }

        /// <summary>
        /// Stops a GetMatchingIndexedDocuments running on another thread; it returns what it found so far.
        /// </summary>
        public void CancelGetMatchingIndexedDocuments()
        {
            cancelled = true;
        }

        /// <summary>
        /// All words of the index lexicon, in order.
        /// </summary>
        public ArrayList GetAllLexiconEntries()
        {
            ArrayList words = new ArrayList();
            // If the reader cannot be opened, an empty list is returned.
            if (!Open())
                return words;
            WordCursor cursor = reader.CreateLocator();
            try
            {
                while (cursor.MoveNextDoc())
                    words.Add(cursor.GetWord().WordContent);
            }
            finally
            {
                // The cursor is closed even if reading a word throws, but the reader stays open
                // for later calls.
                cursor.Close();
            }
            return words;
        }

        public void Close()
        {
            if (reader != null)
                reader.Close();
            // Clearing the field makes the next listing reopen the reader through Open.
            reader = null;
        }

        private bool Open()
        {
            // A failed open leaves the field null, so the next call tries again.
            if (reader == null)
                reader = SearchAgent.OpenReader(configuration, locationTable, contentTable, securityGroupTable);
            return reader != null;
        }

        private ArrayList GetMatching(int from, int to, Predicate<DocumentRecord> matches, string filter, bool getCount, out int total)
        {
            // Cleared first so that a cancel from an earlier run does not stop this one.
            cancelled = false;
            total = 0;
            ArrayList found = new ArrayList();
            if (!Open())
                return found;
            DocumentEnumerator documents = reader.GetDocumentEnumerator();
            try
            {
                // Without getCount the loop stops once total reaches to; with getCount it reads
                // every document to count all matches. For example, with from 10, to 20 and 35
                // matches, false gives items 10..19 and a total of 20, while true gives the same
                // items and a total of 35.
                while (!cancelled && (getCount || total < to) && documents.MoveNext())
                {
                    DocumentRecord record = (DocumentRecord)documents.Current;
                    // A null or empty filter accepts every document the predicate matches;
                    // otherwise the URI or a non-null title must contain the filter, ignoring
                    // case.
                    if (!matches(record) || !(string.IsNullOrEmpty(filter)
                        || record.Uri.AbsoluteUri.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                        || (record.Title != null && record.Title.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)))
                        continue;
                    // Before it is incremented, total is the number of this match, so the page
                    // keeps matches from through to-1.
                    if (total >= from && total < to)
                        found.Add(record);
                    total++;
                }
            }
            finally
            {
                // Closed even when the predicate or the filter throws.
                documents.Close();
            }
            return found;
        }
    }
}
