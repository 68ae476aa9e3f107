/*
 * Crawls a web site breadth-first from its start URL and hands each page found to a
 * DocumentHandler as a Document. Before the crawl it checks that the start URL can be read, then
 * derives the allowed host and domain from it. A link is queued only if it has not been seen and
 * passes IsToBeCrawled. When robots.txt is respected, IsToBeCrawled also loads robots exclusions
 * once per host through the shared SiteCrawler.
 */
using System;
using System.Collections;
using System.Net;
using SiteIndexing;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Events;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// A web site: crawled from its start URL, following links on the same host (and its sub domains when
    /// Configuration.CrawlSubdomains is set), leaving out what robots.txt excludes when Configuration.RespectsRobotsTXT is set.
    /// </summary>
    internal class WebsiteSource : LinkBasedSource
    {
        private CentralizedInternalEventNotifier eventNotifier = new CentralizedInternalEventNotifier();
        private SiteCrawler robots;
        /// <summary>
        /// Keyed by Authority (host and port), so robots.txt is loaded at most once per authority
        /// during the life of this source.
        /// </summary>
        private Hashtable robotsLoadedHosts = new Hashtable();
        private ArrayList exclusions = new ArrayList();
        private string startHost;
        private string domain;

        public WebsiteSource(Configuration configuration, IndexableSourceRecord record) : base(configuration, record)
        {
            eventNotifier.Register(configuration.CentralEventDispatcher);
            robots = new SiteCrawler(configuration);
        }

        internal override void Walk(DocumentIndex index, DocumentHandler handler)
        {
            Uri start = new Uri(((WebsiteBasedIndexableSourceRecord)record).GetWebsiteStartUrl());
            // Failing early here means an unreadable start URL stops the import before any
            // document is handed on.
            WebException startException = Reader.TestUri(start, configuration, eventNotifier);
            if (startException != null)
                throw new StartUrlCannotBeReadException("The start URL " + start.AbsoluteUri + " cannot be read: " + startException.Message, startException);
            startHost = start.Host.ToLowerInvariant();
            domain = startHost.StartsWith("www.") ? startHost.Substring(4) : startHost;

            Queue queue = new Queue();
            // Holds every URL already queued, without fragments, so the same page is never queued
            // twice.
            Hashtable seen = new Hashtable();
            queue.Enqueue(new CrawlQueueItem(start.AbsoluteUri, true, null));
            seen[start.AbsoluteUri] = true;
            // Lets the Indexer know the start URL while the walk runs. The finally block clears it
            // even when the walk throws or is cancelled.
            index.StartUri = start.AbsoluteUri;
            try
            {
                while (queue.Count > 0 && !index.Cancelled)
                {
                    CrawlQueueItem item = (CrawlQueueItem)queue.Dequeue();
                    // This total is only an estimate that grows as links are found: the documents
                    // already imported, plus those still queued, plus the current one.
                    index.ItemsToImportTotal = index.ItemsImported + queue.Count + 1;
                    Document document = new Document(index.GetImportRecord(item.Uri, record.ID), configuration);
                    if (!handler(document))
                        break;
                    // If the handler left no text on the document, for example because it was
                    // unchanged, the links are read again with a separate request.
                    ArrayList links = document.docText != null ? document.docText.Links : ReadLinks(document);
                    CrawlQueueItem page = new CrawlQueueItem(item.Uri, true, links, item.ParentUri);
                    foreach (Uri link in page.Links)
                    {
                        // GetLeftPart drops the fragment, so page#a and page#b count as one URL.
                        string url = link.GetLeftPart(UriPartial.Query);
                        if (!seen.ContainsKey(url) && IsToBeCrawled(link))
                        {
                            seen[url] = true;
                            queue.Enqueue(new CrawlQueueItem(url, true, item.Uri));
                        }
                    }
                    page.Dispose();
                    item.Dispose();
                }
            }
            finally
            {
                index.StartUri = null;
            }
        }

        /// <summary>
        /// Reads the links of a web page the Indexer has read and let go of (or left unread, being unchanged since it was indexed).
        /// </summary>
        private ArrayList ReadLinks(Document indexed)
        {
            // Only pages of type html, or of unknown type, are read again for links. Other types
            // give null.
            if (indexed.DocumentRecord.FileType != "html" && indexed.DocumentRecord.FileType != "")
                return null;
            Document document = new Document(indexed.Uri.AbsoluteUri, configuration);
            try
            {
                // A page that cannot be read yields no links; the crawl goes on without them.
                document.ReadText();
                return document.docText != null ? document.docText.Links : null;
            }
            catch (ReaderException)
            {
                return null;
            }
            finally
            {
                document.Dispose();
            }
        }

        private bool IsToBeCrawled(Uri link)
        {
            if (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps)
                return false;
            string host = link.Host.ToLowerInvariant();
            // Hosts other than the start host are followed only when CrawlSubdomains is set, and
            // then only the bare domain or its sub domains.
            if (host != startHost && !(configuration.CrawlSubdomains && (host == domain || host.EndsWith("." + domain))))
                return false;
            if (!configuration.RespectsRobotsTXT)
                return true;
            if (!robotsLoadedHosts.ContainsKey(link.Authority))
            {
                robotsLoadedHosts[link.Authority] = true;
                robots.LoadExclusions(new ArrayList(new string[] { link.AbsoluteUri }));
                exclusions = robots.GetExclusionUrls();
            }
            // An exclusion is a URL prefix. Any link starting with one is skipped.
            foreach (string exclusion in exclusions)
                if (link.AbsoluteUri.StartsWith(exclusion))
                    return false;
            return true;
        }
    }
}
