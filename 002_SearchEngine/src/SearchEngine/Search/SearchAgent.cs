/*
 * Answers searches over the slices of an index directory. Search parses the expression into a
 * GroupElement tree and opens a MultipleSliceReader over all slices. Evaluate then turns the tree
 * into a table of document id to weight, recursing through words, wildcards, phrases, OR unions
 * and AND intersections. The matching records are kept only when in scope (location, content
 * categories, security groups), then sorted by weight, turned into ResultItems, filtered,
 * optionally re-sorted and paged. The other public methods reuse OpenReader and Normalize to
 * rebuild document text, suggest lexicon words and look words up, and each call that reads the
 * index opens and disposes its own reader.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine.DA3.FS;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Events;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Searches an index directory: finds the documents that match a search expression, restricted to a
    /// location, content categories, security groups and filters, sorted and paged; also gives document text,
    /// query suggestions and lexicon look-ups.
    /// </summary>
    public class SearchAgent
    {
        private readonly string licenseKey;
        private readonly Configuration configuration;

        public SearchAgent(string licenseKey, Configuration configuration)
        {
            this.licenseKey = licenseKey;
            this.configuration = configuration;
        }

        /// <summary>
        /// How much of each found document record is read (categories only skips title, description and custom data).
        /// </summary>
        public FilterLoadLevel FilterLoadLevel { get; set; } = FilterLoadLevel.Everything;

        /// <summary>
        /// The parsed expression of the last search.
        /// </summary>
        public GroupElement QueryGroup { get; private set; }

        /// <summary>
        /// Parses a search expression; raises InvalidSearchExpressionException when it cannot be parsed.
        /// </summary>
        public GroupElement CreateWholeExpressionGroup(string query)
        {
            return new QueryParser(query, configuration).Parse();
        }

        /// <summary>
        /// Finds the documents matching the query and returns results from..to (1-based, inclusive) in order.
        /// </summary>
        public SearchResult Search(string query, SearchOptions options, int from, int to)
        {
            // Parsing happens before the index is opened. A bad expression therefore throws
            // InvalidSearchExpressionException, and QueryGroup is set even when there is no index.
            QueryGroup = CreateWholeExpressionGroup(query);
            SearchResult result = new SearchResult();
            XmlDataAccess dataAccess;
            using (IndexReader reader = OpenReader(out dataAccess))
            {
                // An index with no slice list or no slices gives an empty result.
                if (reader == null)
                    return result;
                Hashtable weights = Evaluate(QueryGroup, reader, result.IgnoredWords);
                // Evaluate returns null when every word was ignored or the expression has only
                // excluded parts. The ignored words are still listed in result.IgnoredWords.
                if (weights == null)
                    return result;
                ArrayList records = new ArrayList(weights.Count);
                foreach (int docId in weights.Keys)
                {
                    // DocIdUrlCategories loads records through GetDocumentById; every other level
                    // reads them with GetDocument.
                    DocumentRecord record = FilterLoadLevel == FilterLoadLevel.DocIdUrlCategories ? reader.GetDocumentById(docId) : reader.GetDocument(docId);
                    if (record != null && IsInScope(record, options))
                    {
                        // DocumentId is set so that the sorter and the weight lookup below can
                        // find each record's weight by its id.
                        record.DocumentId = docId;
                        records.Add(record);
                    }
                }
                records.Sort(new DocumentRecordSorter(weights));
                // Turns each record's stored Uri into the result's Uri string through the
                // indexable source records.
                IndexableSourceUriMap uriMap = new IndexableSourceUriMap(dataAccess.GetIndexableSourceRecords());
                ResultItemList items = new ResultItemList(records.Count);
                foreach (DocumentRecord record in records)
                {
                    ResultItem item = new ResultItem(record, (int)weights[record.DocumentId], uriMap.GetResultItemUriString(record.Uri));
                    // Filters run on ResultItems, after the scope check, so they see the parsed
                    // custom data. Null options or no filters keep every item.
                    if (options == null || options.Filters == null || options.Filters.Matches(item))
                        items.Add(item);
                }
                // Without SortBy, the order from DocumentRecordSorter stays.
                if (options != null && options.SortBy != null)
                    items.Sort(new ResultItemSorter(new SearchParameters(query, options)));
                // NumberOfResults counts every item that passed scope and filters, before paging.
                result.NumberOfResults = items.Count;
                // Example: from 11, to 20 and 15 items take indexes 10 to 14, which is five items.
                // A to below from, or the 0 that GetNumberOfResults passes, adds none.
                for (int i = Math.Max(from, 1) - 1; i < Math.Min(to, items.Count); i++)
                    result.Add(items[i]);
            }
            return result;
        }

        /// <summary>
        /// The number of results of each query (boxed ints, in order); 0 for an expression that cannot be parsed.
        /// </summary>
        public ArrayList GetNumberOfResults(ArrayList queries)
        {
            ArrayList numbers = new ArrayList(queries.Count);
            foreach (string query in queries)
            {
                // Only parse errors count as 0; any other exception propagates and stops the whole
                // list.
                try
                {
                    numbers.Add(Search(query, null, 1, 0).NumberOfResults);
                }
                catch (InvalidSearchExpressionException)
                {
                    numbers.Add(0);
                }
            }
            return numbers;
        }

        /// <summary>
        /// The text of an indexed document, rebuilt from the index's forward index; null if the document is not indexed.
        /// </summary>
        public string GetDocumentText(string uri)
        {
            using (IndexReader reader = OpenReader(out XmlDataAccess dataAccess))
            {
                // No index gives null, as does a Uri that is not indexed.
                DocumentRecord record = reader == null ? null : reader.GetDocument(uri);
                if (record == null)
                    return null;
                // The document's forward index entries, in the order they are stored, and the
                // words they resolve to.
                IntList entries = reader.FilterDocumentIds(record.DocumentId, reader.GetDocumentIds());
                Hashtable words = reader.ResolveEntries(record.DocumentId, entries);
                System.Text.StringBuilder text = new System.Text.StringBuilder();
                string previous = null;
                foreach (int entry in entries)
                {
                    string word = (string)words[entry];
                    if (word == null || word.Contains(Documents.Parser.footerMarker))
                        break;
                    // A space goes only between two tokens that start and end with a letter or
                    // digit. Example: "New", "York" give "New York", while "e", "-", "mail" give
                    // "e-mail".
                    if (previous != null && IsWordToken(previous) && IsWordToken(word))
                        text.Append(' ');
                    text.Append(word);
                    previous = word;
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Words of the index lexicon that start with the prefix, most frequent first, at most max of them.
        /// </summary>
        public ArrayList GetSearchQuerySuggestions(string prefix, int max)
        {
            ArrayList words = new ArrayList();
            ArrayList frequencies = new ArrayList();
            // Normalized the same way as query words, so it is compared with lexicon words in one
            // form.
            prefix = Normalize(prefix ?? "");
            using (IndexReader reader = OpenReader(out XmlDataAccess dataAccess))
            {
                if (reader == null)
                    return words;
                WordCursor cursor = reader.CreateLocator();
                try
                {
                    // SkipTo stops on the first word not below the prefix, and the scan ends at
                    // the first word that lacks the prefix. An empty prefix reads the whole
                    // lexicon.
                    if (cursor.SkipTo(new Word(prefix)))
                    {
                        do
                        {
                            string word = cursor.GetWord().WordContent;
                            if (!word.StartsWith(prefix, StringComparison.Ordinal))
                                break;
                            // Punctuation tokens, stop words and words containing the footer
                            // marker are not suggested.
                            if (IsWordToken(word) && !Text.IsInStopList(word, configuration) && !word.Contains(Documents.Parser.footerMarker))
                            {
                                words.Add(word);
                                // Frequencies are negated so that the ascending sort below puts
                                // the most frequent words first.
                                frequencies.Add(-cursor.GetCurrentFrequency());
                            }
                        }
                        while (cursor.MoveNextDoc());
                    }
                }
                finally
                {
                    cursor.Close();
                }
            }
            object[] keys = frequencies.ToArray();
            object[] sorted = words.ToArray();
            // Sorts the words by their keys. Array.Sort is not stable, so words with equal
            // frequency come in no set order.
            Array.Sort(keys, sorted);
            words = new ArrayList(sorted);
            // Truncation happens after the sort, so the max most frequent words are kept.
            if (words.Count > max)
                words.RemoveRange(max, words.Count - max);
            return words;
        }

        /// <summary>
        /// Whether the word is in the index lexicon: exactly, or with exactMatch false, as the start of a word.
        /// </summary>
        public bool LookUpWordInLexicon(string word, bool exactMatch)
        {
            using (IndexReader reader = OpenReader(out XmlDataAccess dataAccess))
            {
                if (reader == null)
                    return false;
                string normalized = Normalize(word);
                // The word gets the same normalization as query words before the exact or prefix
                // lookup.
                return (exactMatch ? reader.LookupExact(normalized) : reader.LookupPrefix(normalized)) != null;
            }
        }

        public ContentCategoryRecord[] GetContentCategoryRecords()
        {
            return (ContentCategoryRecord[])new XmlDataAccess(configuration).GetContentCategories().ToArray(typeof(ContentCategoryRecord));
        }

        public LocationCategoryRecord[] GetLocationCategoryRecords()
        {
            return (LocationCategoryRecord[])new XmlDataAccess(configuration).GetLocationCategories().ToArray(typeof(LocationCategoryRecord));
        }

        /// <summary>
        /// All positions of a word inside a document.
        /// </summary>
        internal static int[] getPositions(IWordPositions positions, int docId)
        {
            // Returns an empty array when SkipTo fails. Otherwise Freq() positions are read in a
            // row from the seeker's current document.
            if (!positions.SkipTo(docId))
                return new int[0];
            int[] result = new int[positions.Freq()];
            for (int i = 0; i < result.Length; i++)
                result[i] = positions.NextPosition();
            return result;
        }

        /// <summary>
        /// Opens all slices of the index directory, or returns null when nothing is indexed yet.
        /// </summary>
        internal static IndexReader OpenReader(Configuration configuration, XmlLocationTable locationTable, XmlContentTable contentTable, XmlSecurityGroupTable securityGroupTable)
        {
            // The slice list file must exist in IndexDirectory, and a directory that has the file
            // but no slices also gives null.
            if (!IsIndexed(configuration))
                return null;
            SliceCollection slices = new SliceCollection(FSDirectory.GetDirectory(configuration.IndexDirectory, Configuration.indexingIOBufferSize), configuration);
            if (slices.Count == 0)
                return null;
            // One reader spans every slice and is given the location, content and security group
            // tables for building document records.
            return new MultipleSliceReader(slices, locationTable, contentTable, securityGroupTable);
        }

        private IndexReader OpenReader(out XmlDataAccess dataAccess)
        {
            dataAccess = null;
            if (!IsIndexed(configuration))
                return null; // and leaves a directory that holds no index as it is
            // dataAccess is null only when the slice list file is missing; callers use it only
            // after checking that the reader is not null.
            dataAccess = new XmlDataAccess(configuration);
            return OpenReader(configuration, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
        }

        private static bool IsIndexed(Configuration configuration)
        {
            return configuration.IndexDirectory != null && System.IO.File.Exists(System.IO.Path.Combine(configuration.IndexDirectory, SliceCollection.FileName));
        }

        private static bool IsWordToken(string token)
        {
            // An empty token is not a word. A token counts only when its first and last characters
            // are letters or digits, so "-" and "e-" are not words but "e-mail" is.
            return token.Length > 0 && char.IsLetterOrDigit(token[0]) && char.IsLetterOrDigit(token[token.Length - 1]);
        }

        private string Normalize(string word)
        {
            // Query words, prefixes and look-ups all pass through this lower-casing and, when
            // configured, diacritics removal.
            word = word.ToLowerInvariant();
            return configuration.IgnoreDiacritics ? Text.RemoveDiacritics(word) : word;
        }

        #region Scope of a search

        private static bool IsInScope(DocumentRecord record, SearchOptions options)
        {
            // Without options only security decides, and with no group names every restricted
            // document is hidden.
            if (options == null)
                return IsVisible(record, null);
            // An empty name, "All" or the default location name means no location restriction.
            // Otherwise the document's location must have that name, ignoring case, and a document
            // with no location is dropped.
            if (!string.IsNullOrEmpty(options.LocationName) && options.LocationName != "All" && options.LocationName != LocationCategoryRecord.DefaultName
                && (record.LocationCategory == null || !string.Equals(record.LocationCategory.Name, options.LocationName, StringComparison.OrdinalIgnoreCase)))
                return false;
            if (options.ContentNames != null && options.ContentNames.Length > 0)
            {
                bool inContent = false;
                // The document passes when any of its categories has one of the requested names,
                // ignoring case; a document with no categories fails.
                foreach (ContentCategoryRecord content in record.ContentCategories)
                    inContent |= Array.Exists(options.ContentNames, name => string.Equals(name, content.Name, StringComparison.OrdinalIgnoreCase));
                if (!inContent)
                    return false;
            }
            return IsVisible(record, options.SecurityGroupNames);
        }

        /// <summary>
        /// A document in security groups is found only by searches for one of its groups; others are found by all.
        /// </summary>
        private static bool IsVisible(DocumentRecord record, string[] securityGroupNames)
        {
            bool restricted = false;
            foreach (SecurityGroupRecord group in record.SecurityGroups)
            {
                // Groups whose ID equals LocationCategoryRecord.DefaultID do not restrict the
                // document.
                if (group.ID == LocationCategoryRecord.DefaultID)
                    continue;
                restricted = true;
                // One matching name, ignoring case, is enough; null names match no group.
                if (securityGroupNames != null && Array.Exists(securityGroupNames, name => string.Equals(name, group.Name, StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            // A document in no groups, or only in groups skipped above, is visible to every
            // search.
            return !restricted;
        }

        #endregion

        #region Evaluation of the expression

        /// <summary>
        /// The documents an element matches, document id to weight; null when the element is left out of the
        /// search (stop words, words not in the lexicon, an empty group).
        /// </summary>
        private Hashtable Evaluate(Element element, IndexReader reader, StringList ignoredWords)
        {
            // Dispatches on the element: words, phrases (including words the parser broke into
            // parts), OR groups and AND groups.
            if (element is WordElement)
                return EvaluateWord((WordElement)element, reader, ignoredWords);
            GroupElement group = (GroupElement)element;
            if (group.IsPhrase)
                return EvaluatePhrase(group, reader, ignoredWords);
            if (group.IsOr)
            {
                Hashtable union = null;
                foreach (Element child in group.Children)
                {
                    // An OR ignores excluded children, and children that return null add nothing.
                    // If no child returns a table, the OR is null.
                    Hashtable hits = child.Excluded ? null : Evaluate(child, reader, ignoredWords);
                    if (hits == null)
                        continue;
                    if (union == null)
                        union = new Hashtable();
                    foreach (DictionaryEntry hit in hits)
                        union[hit.Key] = (union[hit.Key] == null ? 0 : (int)union[hit.Key]) + (int)hit.Value;
                }
                return union;
            }
            // AND: intersect the included parts, the one with the fewest documents first, then take out the excluded
            ArrayList included = new ArrayList();
            ArrayList excluded = new ArrayList();
            IntArraysList order = new IntArraysList(group.Children.Count);
            foreach (Element child in group.Children)
            {
                // Excluded children are evaluated too, because their documents are removed at the
                // end.
                Hashtable hits = Evaluate(child, reader, ignoredWords);
                if (hits == null)
                    continue;
                if (child.Excluded)
                    excluded.Add(hits);
                else
                {
                    // Each pair holds the child's index in included and its document count, so
                    // sorting order reorders the intersection without moving the tables.
                    order.Add(new int[] { included.Count, hits.Count });
                    included.Add(hits);
                }
            }
            // Children that are only excluded or ignored give null, so a query such as "-word"
            // finds nothing.
            if (included.Count == 0)
                return null;
            order.Sort(new ElementAndOccurrencesComparer());
            // Cloned so that removing ids does not change the table held in included.
            Hashtable result = (Hashtable)((Hashtable)included[order[0][0]]).Clone();
            for (int i = 1; i < order.Count; i++)
            {
                Hashtable hits = (Hashtable)included[order[i][0]];
                // Keys are copied first because a Hashtable cannot be changed while it is
                // enumerated. Example: {1:3, 2:5} and {2:4, 7:1} leave {2:9}.
                foreach (object docId in new ArrayList(result.Keys))
                {
                    if (hits.ContainsKey(docId))
                        result[docId] = (int)result[docId] + (int)hits[docId];
                    else
                        result.Remove(docId);
                }
            }
            // Example: removing an excluded table {2:1} from {2:9, 4:6} leaves {4:6}.
            foreach (Hashtable hits in excluded)
                foreach (object docId in hits.Keys)
                    result.Remove(docId);
            return result;
        }

        private Hashtable EvaluateWord(WordElement element, IndexReader reader, StringList ignoredWords)
        {
            string word = Normalize(element.Content);
            // A wildcard unions the postings of every non-stop lexicon word that has the prefix,
            // summing weights per document. "*" alone expands to the whole lexicon.
            if (element.IsWildcard)
            {
                Hashtable union = null;
                foreach (string match in ExpandPrefix(reader, word.TrimEnd('*')))
                {
                    if (union == null)
                        union = new Hashtable();
                    foreach (DictionaryEntry hit in Postings(reader, match))
                        union[hit.Key] = (union[hit.Key] == null ? 0 : (int)union[hit.Key]) + (int)hit.Value;
                }
                // When the prefix expands to nothing, the word is marked as ignored, and the
                // original content with its '*' is listed.
                if (union == null)
                    ignoredWords.Add(element.Content);
                return union;
            }
            // Stop words and words not in the lexicon are left out of the search rather than
            // matching nothing, so in an AND they do not empty the result.
            if (Text.IsInStopList(word, configuration) || reader.LookupExact(word) == null)
            {
                ignoredWords.Add(element.Content);
                return null;
            }
            return Postings(reader, word);
        }

        /// <summary>
        /// Documents where the words of the phrase follow one another (a stop word stands for any word).
        /// </summary>
        private Hashtable EvaluatePhrase(GroupElement phrase, IndexReader reader, StringList ignoredWords)
        {
            // Children are read as WordElements, which is what the parser's Split produces.
            int n = phrase.Children.Count;
            string[] words = new string[n];
            Hashtable candidates = null;
            for (int i = 0; i < n; i++)
            {
                // A trailing '*' is dropped, so inside a phrase a wildcard word matches only
                // itself.
                string word = Normalize(((WordElement)phrase.Children[i]).Content).TrimEnd('*');
                // A stop word leaves a null slot in words and positions, so it holds a place in
                // the phrase without being looked up.
                if (Text.IsInStopList(word, configuration))
                    continue;
                words[i] = word;
                Hashtable hits = Postings(reader, word);
                // The first non-stop word's table is used directly, then narrowed to the documents
                // that hold every word, with weights summed.
                if (candidates == null)
                    candidates = hits;
                else
                    foreach (object docId in new ArrayList(candidates.Keys))
                    {
                        if (hits.ContainsKey(docId))
                            candidates[docId] = (int)candidates[docId] + (int)hits[docId];
                        else
                            candidates.Remove(docId);
                    }
            }
            // A phrase made only of stop words, or an empty one, is left out of the search.
            if (candidates == null)
                return null;
            ArrayList docIds = new ArrayList(candidates.Keys);
            // Ids are sorted ascending so every seeker is advanced through the documents in rising
            // order.
            docIds.Sort();
            // hitList collects the seekers so that all of them are closed in the finally block.
            WordPositionBasedHitList hitList = new WordPositionBasedHitList(n);
            IWordPositions[] positions = new IWordPositions[n];
            for (int i = 0; i < n; i++)
            {
                if (words[i] == null)
                    continue;
                positions[i] = reader.CreateSeekerFor(new Word(words[i]));
                hitList.Add(positions[i]);
            }
            Hashtable result = new Hashtable();
            try
            {
                foreach (int docId in docIds)
                {
                    for (int i = 0; i < n; i++)
                        if (positions[i] != null)
                            positions[i].SkipTo(docId);
                    // A fresh PhrasePositions over the seekers, null slots included, checks
                    // whether the words follow one another in this document. A match keeps the
                    // summed word weight from candidates.
                    if (new PhrasePositions(positions).SeekNext())
                        result[docId] = candidates[docId];
                }
            }
            finally
            {
                for (int i = 0; i < hitList.Count; i++)
                    hitList[i].Close();
            }
            return result;
        }

        /// <summary>
        /// The documents containing a word, with its weight in each (frequency plus the indexed weight).
        /// </summary>
        private static Hashtable Postings(IndexReader reader, string word)
        {
            Hashtable hits = new Hashtable();
            IWordPositions postings = reader.CreateSeekerFor(new Word(word));
            try
            {
                while (postings.MoveNext())
                    hits[postings.Doc()] = postings.Freq() + postings.Weight;
            }
            finally
            {
                postings.Close();
            }
            return hits;
        }

        private ArrayList ExpandPrefix(IndexReader reader, string prefix)
        {
            ArrayList words = new ArrayList();
            // Scans like GetSearchQuerySuggestions, but keeps every non-stop word with the prefix,
            // punctuation tokens included.
            WordCursor cursor = reader.CreateLocator();
            try
            {
                if (cursor.SkipTo(new Word(prefix)))
                {
                    do
                    {
                        string word = cursor.GetWord().WordContent;
                        if (!word.StartsWith(prefix, StringComparison.Ordinal))
                            break;
                        if (!Text.IsInStopList(word, configuration))
                            words.Add(word);
                    }
                    while (cursor.MoveNextDoc());
                }
            }
            finally
            {
                cursor.Close();
            }
            return words;
        }

        #endregion
    }
}
