/*
 * Compares two ResultItem objects using the sort settings of the SearchParameters given at
 * construction. When no sort field is set, or the field is "Relevance", items are ordered by
 * descending Weight. Otherwise the named entry of each item's CustomDataDictionary is read as an
 * int, decimal, date, string or location, depending on the field type, and ordered in the
 * requested direction. Values that are null or fail to parse go after usable ones in either
 * direction. For distance sorting, the constructor builds the reference point once and each
 * comparison measures both locations against it.
 */
using System;
using System.Collections.Generic;

namespace Zallavio.SearchEngine.Search {
    class ResultItemSorter : IComparer<ResultItem>
    {
        readonly Events.SearchParameters parameters;
        /// <summary>
        /// Set only when the field type is Distance. Compare reads it only in its Distance branch,
        /// which tests the same condition.
        /// </summary>
        readonly ISortOrigin origin;

        public ResultItemSorter(Events.SearchParameters parameters)
        {
            this.parameters = parameters;
            // The null-checked chain lets a null parameters object, or one without sort options,
            // be accepted, leaving origin null.
            if (parameters != null &&
                parameters.SearchOptions != null &&
                parameters.SearchOptions.SortBy != null &&
                parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.Distance)
            {
                origin = new Coordinates(parameters.SearchOptions.SortBy.ReferencePoint);
            }
        }

        public int Compare(ResultItem a, ResultItem b)
        {
            // A missing link in the settings chain, an empty field name or the literal "Relevance"
            // all fall back to ordering by weight.
            if (parameters == null || 
                parameters.SearchOptions == null || 
                parameters.SearchOptions.SortBy == null ||
                parameters.SearchOptions.SortBy.Field == null ||
                parameters.SearchOptions.SortBy.Field.Length == 0 ||
                parameters.SearchOptions.SortBy.Field == "Relevance")
            {
                    // b minus a puts the higher Weight first, and Direction is ignored here; with
                    // weights 7 for a and 3 for b the result is -4, so a comes first.
                    return b.Weight - a.Weight;
            }
            // Identical raw strings, both null included, compare equal without any parsing.
            if (a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field] == b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field])
            {
                return 0;
            }
            else if (parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.Int)
            {
                bool aConv = int.TryParse(a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    out int aInt);
                bool bConv = int.TryParse(b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    out int bInt);
                // Unparsable values sort last in both directions: if only a fails, 1 puts a after
                // b; if only b fails, -1 puts a first; if both fail they tie.
                if (!aConv && !bConv)
                {
                    return 0;
                }
                else if (!aConv && bConv)
                {
                    return 1;
                }
                else if (aConv && !bConv)
                {
                    return -1;
                }
                else
                {
                    // Direction applies only when both values parse. Descending swaps the operands
                    // rather than negating the result.
                    if (parameters.SearchOptions.SortBy.Direction ==
                        System.ComponentModel.ListSortDirection.Ascending)
                        return aInt.CompareTo(bInt);
                    else
                        return bInt.CompareTo(aInt);
                }
            }
            else if (parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.Decimal)
            {
                // Same pattern as the int branch, with decimal.TryParse reading the text in the
                // current culture's number format.
                bool aConv = decimal.TryParse(a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    out decimal aDec);
                bool bConv = decimal.TryParse(b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    out decimal bDec);
                if (!aConv && !bConv)
                {
                    return 0;
                }
                else if (!aConv && bConv)
                {
                    return 1;
                }
                else if (aConv && !bConv)
                {
                    return -1;
                }
                else
                {
                    if (parameters.SearchOptions.SortBy.Direction == 
                        System.ComponentModel.ListSortDirection.Ascending)
                        return aDec.CompareTo(bDec);
                    else
                        return bDec.CompareTo(aDec);
                }
            }
            else if (parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.Date)
            {
                var aDateString = a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field];
                // The separator is taken from a's string only: if it contains '/', b must also use
                // '/' to parse, and otherwise both are parsed with '-'.
                char dateSep = aDateString != null && aDateString.IndexOf('/') > -1 ? '/' : '-';

                // Requires a four-digit year, two-digit month and two-digit day under the
                // invariant culture, with surrounding white space allowed.
                bool aConv = DateTime.TryParseExact(a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    "yyyy"+dateSep+"MM"+dateSep+"dd",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AllowWhiteSpaces,
                    out DateTime aDate);
                bool bConv = DateTime.TryParseExact(b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field],
                    "yyyy" + dateSep + "MM" + dateSep + "dd",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AllowWhiteSpaces,
                    out DateTime bDate);
                if (!aConv && !bConv)
                {
                    return 0;
                }
                else if (!aConv && bConv)
                {
                    return 1;
                }
                else if (aConv && !bConv)
                {
                    return -1;
                }
                else
                {
                    if (parameters.SearchOptions.SortBy.Direction == 
                        System.ComponentModel.ListSortDirection.Ascending)
                        return aDate.CompareTo(bDate);
                    else
                        return bDate.CompareTo(aDate);
                }
            }
            else if (parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.String)
            {
                var aString = a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field];
                var bString = b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field];
                // Only null counts as missing here, so empty strings are compared as ordinary
                // values.
                if (aString == null && bString == null)
                {
                    return 0;
                }
                else if (aString == null)
                {
                    return 1;
                }
                else if (bString == null)
                {
                    return -1;
                }
                else
                {
                    // string.CompareTo uses culture-sensitive ordering, not ordinal comparison.
                    if (parameters.SearchOptions.SortBy.Direction == 
                        System.ComponentModel.ListSortDirection.Ascending)
                        return aString.CompareTo(bString);
                    else
                        return bString.CompareTo(aString);
                }
            }
            else if (parameters.SearchOptions.SortBy.FieldType == SortBy.FieldDataType.Distance)
            {
                var aLocation = a.CustomDataDictionary[parameters.SearchOptions.SortBy.Field];
                var bLocation = b.CustomDataDictionary[parameters.SearchOptions.SortBy.Field];
                // Null locations sort last in either direction, matching how the other branches
                // treat unusable values.
                if (aLocation == null && bLocation == null)
                {
                    return 0;
                }
                else if (aLocation == null)
                {
                    return 1;
                }
                else if (bLocation == null)
                {
                    return -1;
                }
                else
                {
                    // Each location string is turned into new Coordinates on every comparison and
                    // measured from the origin built in the constructor.
                    double aDistance = origin.DistanceTo(new Coordinates(aLocation));
                    double bDistance = origin.DistanceTo(new Coordinates(bLocation));
                    if (parameters.SearchOptions.SortBy.Direction ==
                        System.ComponentModel.ListSortDirection.Ascending)
                        return aDistance.CompareTo(bDistance);
                    else
                        return bDistance.CompareTo(aDistance);
                }
            }
            else
            {
                // Any other field type makes every pair compare equal.
                return 0;
            }
        }
    }
}
