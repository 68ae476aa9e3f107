/*
 * Turns index URIs into result URLs, using a per-source table of URL patterns filled from records
 * and AddUrl, then formatting the pattern with values from the URI.
 */
using System;
using System.Net.Mail;
using System.Web;
using Zallavio;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace SearchIndexUrlMapping
{
    internal class IndexUrlResolver
    {
        private System.Collections.Hashtable resultUrlsBySourceId;

        /// <summary>
        /// Hashtable.Add throws on a duplicate ID, so the records need distinct IDs.
        /// </summary>
        public IndexUrlResolver(System.Collections.ArrayList records)
        {
            resultUrlsBySourceId = new System.Collections.Hashtable();
            foreach (IndexableSourceRecord record in records)
                resultUrlsBySourceId.Add(record.ID, record.ResultURL);
        }

        /// <summary>
        /// Also throws if sourceId is already present.
        /// </summary>
        internal void AddUrl(int sourceId, string resultUrl)
        {
            resultUrlsBySourceId.Add(sourceId, resultUrl);
        }

        private string GetResultUrl(int sourceId)
        {
            // Gives null for an unknown ID or a non-string value.
            return resultUrlsBySourceId[sourceId] as string;
        }

        public virtual string ResolveUri(Uri uri)
        {
            // URIs with any other scheme are returned unchanged.
            if (uri.Scheme != StringTable.StringLookup.oCI5palCjwQ(-1937852937 >> 4 ^ -121157231))
                return uri.AbsoluteUri;
            string urlPattern, resolved;
            IndexableSourceUri sourceUri = new IndexableSourceUri(uri);
            urlPattern = GetResultUrl(IndexableSourceUri.GetSourceID(uri));
            // With a unique column, the pattern gets {0} key, {1} column and {2} source ID;
            // without one, {0} key and {1} source ID.
            if (sourceUri.UniqueColumn != "")
                resolved = string.Format(urlPattern, sourceUri.PkValue, sourceUri.UniqueColumn, sourceUri.SourceID);
            else resolved = string.Format(urlPattern, sourceUri.PkValue, sourceUri.SourceID);
            return resolved;
        }
    }
}
