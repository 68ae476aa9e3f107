/*
 * Turns one HTML page into DocumentText. The configured ignore blocks are cut out first, then the
 * title and meta tags are read from the markup. The visible text, without comments, script, style
 * and head, goes to ReadWithTitle, and links are resolved against the address the page was served
 * from. A robots meta tag can empty the words (noindex) or the links (nofollow), and meta keywords
 * are appended behind the footer marker so they are indexed but not shown.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using App.DocumentTitles;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Reads an HTML page: its title, meta description, keywords and robots, its links and its visible text,
    /// leaving out the blocks between the configuration's ignore-block patterns.
    /// </summary>
    internal class HtmlDocumentParser : TitleTxtParser
    {
        private static readonly Regex titleTag = new Regex(@"<title[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex metaTag = new Regex(@"<meta\s[^>]*>", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1, 2 or 3 holds the double-quoted, single-quoted or bare value of the tag's first
        /// href or src.
        /// </summary>
        private static readonly Regex linkTag = new Regex(@"<(?:a|area|frame|iframe|base)\s[^>]*?(?:href|src)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly Regex attribute = new Regex(@"([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");
        /// <summary>
        /// The head is removed whole; the title reaches ReadWithTitle separately.
        /// </summary>
        private static readonly Regex hiddenParts = new Regex(@"<!--.*?-->|<(script|style|head)\b[^>]*>.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex tag = new Regex(@"<[^>]*>");

        public HtmlDocumentParser(Configuration configuration)
            : base(configuration)
        { }

        public override DocumentText Read(Stream stream, Document document, Encoding encoding)
        {
            // Ignore blocks go before any other step, so a title, meta tag or link inside one is
            // lost too.
            string html = RemoveIgnoreBlocks(ReadAll(stream, encoding));
            Match match = titleTag.Match(html);
            string title = match.Success ? Decode(match.Groups[1].Value) : "";
            string description = null, keywords = null, robots = "";
            foreach (Match meta in metaTag.Matches(html))
            {
                string name = null, content = null;
                foreach (Match a in attribute.Matches(meta.Value))
                {
                    // Only one of the three value groups matches and the others are empty, so
                    // their sum is the value whatever its quoting.
                    string value = a.Groups[2].Value + a.Groups[3].Value + a.Groups[4].Value;
                    if (a.Groups[1].Value.Equals("name", StringComparison.OrdinalIgnoreCase)) name = value.ToLowerInvariant();
                    else if (a.Groups[1].Value.Equals("content", StringComparison.OrdinalIgnoreCase)) content = Decode(value);
                }
                // A later meta tag with the same name replaces an earlier one.
                if (name == "description") description = content;
                else if (name == "keywords") keywords = content;
                else if (name == "robots" && content != null) robots = content.ToLowerInvariant();
            }

            // Parts are replaced by a space, not removed, so "one<br>two" still gives two words.
            string body = Decode(tag.Replace(hiddenParts.Replace(html, " "), " "));
            DocumentText documentText = ReadWithTitle(title, body, document, encoding);
            // With noindex, the title, description and links are kept, but no words are indexed.
            if (robots.Contains("noindex")) documentText.Words.Clear();
            else if (!string.IsNullOrEmpty(keywords)) documentText.AppendText(" " + keywords, configuration);
            documentText.Title = title.Length > 0 ? title : documentText.Title;
            documentText.Description = description ?? MakeDescription(body);
            // LastResponseUri, the address after redirects, comes first, so relative links resolve
            // from the page's real address.
            documentText.Links = robots.Contains("nofollow") ? new ArrayList() : GetLinks(html, document.LastResponseUri ?? document.Uri);
            return documentText;
        }

        /// <summary>
        /// Cuts out the text from each ignore-block begin pattern to the end pattern after it.
        /// </summary>
        private string RemoveIgnoreBlocks(string html)
        {
            string begin = configuration.IgnoreBlockBeginPattern, end = configuration.IgnoreBlockEndPattern;
            if (string.IsNullOrEmpty(begin) || string.IsNullOrEmpty(end)) return html;
            int start;
            // Each pass removes the begin pattern it found, so the loop ends, and matching ignores
            // case. With begin "[skip]" and end "[/skip]", "a[skip]b[/skip]c" becomes "ac"; a
            // begin with no end after it cuts to the end of the page.
            while ((start = html.IndexOf(begin, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                int stop = html.IndexOf(end, start + begin.Length, StringComparison.OrdinalIgnoreCase);
                html = html.Remove(start, (stop < 0 ? html.Length : stop + end.Length) - start);
            }
            return html;
        }

        /// <summary>
        /// The absolute http(s) and file links of the page, without fragments, each once.
        /// </summary>
        private static ArrayList GetLinks(string html, Uri baseUri)
        {
            ArrayList links = new ArrayList();
            foreach (Match link in linkTag.Matches(html))
            {
                string href = Decode(link.Groups[1].Value + link.Groups[2].Value + link.Groups[3].Value).Trim();
                Uri uri;
                if (!Uri.TryCreate(baseUri, href, out uri)) continue;
                // A base tag changes the base only for the links after it; earlier links keep the
                // old one.
                if (link.Value.StartsWith("<base", StringComparison.OrdinalIgnoreCase))
                {
                    baseUri = uri;
                    continue;
                }
                // Other schemes, such as mailto: or javascript:, are skipped.
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFile) continue;
                // GetLeftPart(UriPartial.Query) drops the fragment, so "page.htm#top" and
                // "page.htm" give one entry.
                uri = new Uri(uri.GetLeftPart(UriPartial.Query));
                if (!links.Contains(uri)) links.Add(uri);
            }
            return links;
        }

        private static string Decode(string text)
        {
            return WebUtility.HtmlDecode(text);
        }
    }
}
