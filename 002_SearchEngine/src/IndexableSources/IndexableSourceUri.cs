using System;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// The URI of a database row indexed as a document: idxsrc://sourceID/uniqueColumn/primaryKeyValue.
    /// </summary>
    public class IndexableSourceUri
    {
        internal const string UriScheme = "idxsrc";

        public IndexableSourceUri(Uri uri)
        {
            SourceID = GetSourceID(uri);
            // The split is limited to two parts, so everything after the column segment stays in
            // PkValue. A URI with no key segment gets an empty PkValue.
            string[] parts = uri.AbsolutePath.Substring(1).Split(new char[] { '/' }, 2);
            UniqueColumn = Uri.UnescapeDataString(parts[0]);
            PkValue = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
        }

        public IndexableSourceUri(int sourceID, string uniqueColumn, string pkValue)
        {
            SourceID = sourceID;
            UniqueColumn = uniqueColumn ?? "";
            PkValue = pkValue ?? "";
        }

        public int SourceID { get; private set; }
        public string UniqueColumn { get; private set; }
        public string PkValue { get; private set; }

        public Uri Uri
        {
            // Both text parts are escaped here, which is why the URI constructor unescapes them.
            get { return new Uri(UriScheme + "://" + SourceID + "/" + Uri.EscapeDataString(UniqueColumn) + "/" + Uri.EscapeDataString(PkValue)); }
        }

        public static int GetSourceID(Uri uri)
        {
            // Throws if the host is not a number.
            return int.Parse(uri.Host);
        }
    }
}
