/*
 * Builds the string that serves as a URI's document key, which is its absolute URI, lower-cased
 * with the invariant culture unless URLs are case sensitive. Strings that do not parse as absolute
 * URIs are only case-adjusted, and equality compares the adjusted forms.
 */
using System;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>URI forms used as document keys in the index.</summary>
    internal static class UriTools
    {
        /// <summary>The absolute URI, lower-cased unless URLs are case sensitive.</summary>
        public static string GetCaseAdjustedAbsoluteURIString(string uri, bool caseSensitive)
        {
            Uri parsed;
            if (Uri.TryCreate(uri, UriKind.Absolute, out parsed))
                return GetCaseAdjustedAbsoluteURIString(parsed, caseSensitive);
            return caseSensitive ? uri : uri.ToLowerInvariant();
        }

        public static string GetCaseAdjustedAbsoluteURIString(Uri uri, bool caseSensitive)
        {
            return caseSensitive ? uri.AbsoluteUri : uri.AbsoluteUri.ToLowerInvariant();
        }

        public static bool CaseAdjustedURIsAreEqual(Uri a, Uri b, bool caseSensitive)
        {
            return GetCaseAdjustedAbsoluteURIString(a, caseSensitive) == GetCaseAdjustedAbsoluteURIString(b, caseSensitive);
        }
    }
}
