/*
 * Keeps or drops search results by their custom data. FilterCollection requires every Filter to
 * match. Each Filter reads one field from the item's CustomDataDictionary and compares it with
 * Value, as text, as a number or as a date depending on FieldType, using its Operator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Filters on the results' custom data: a result is kept when it passes every filter.
    /// </summary>
    public class FilterCollection : List<Filter>
    {
        internal bool Matches(ResultItem item)
        {
            // An empty collection keeps every item.
            foreach (Filter filter in this)
                if (!filter.Matches(item))
                    return false;
            return true;
        }
    }

    /// <summary>
    /// Compares one custom data field of a result with a value. Operator is one of
    /// "=", "!=", "&lt;", "&lt;=", "&gt;", "&gt;=" (FieldType decides how the two compare) or "contains".
    /// </summary>
    public class Filter
    {
        public string Field { get; set; }

        public string Operator { get; set; } = "=";

        public string Value { get; set; }

        public SortBy.FieldDataType FieldType { get; set; } = SortBy.FieldDataType.String;

        internal bool Matches(ResultItem item)
        {
            string fieldValue = item.CustomDataDictionary[Field];
            // A missing field reads as null, so the item fails every operator, "!=" included.
            if (fieldValue == null || Value == null)
                return false;
            if (Operator == "contains")
                return fieldValue.IndexOf(Value, StringComparison.OrdinalIgnoreCase) >= 0;
            int c;
            switch (FieldType)
            {
                case SortBy.FieldDataType.Int:
                case SortBy.FieldDataType.Decimal:
                    // Int and Decimal both parse as decimal, allowing a sign, thousands separators
                    // and a decimal point. Example: "10" and "9" compare as 10 > 9, whereas the
                    // String default would put "10" first. A value that fails to parse drops the
                    // item.
                    if (!decimal.TryParse(fieldValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal a) ||
                        !decimal.TryParse(Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal b))
                        return false;
                    c = a.CompareTo(b);
                    break;
                case SortBy.FieldDataType.Date:
                    if (!DateTime.TryParse(fieldValue, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime da) ||
                        !DateTime.TryParse(Value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime db))
                        return false;
                    c = da.CompareTo(db);
                    break;
                default:
                    c = string.Compare(fieldValue, Value, StringComparison.OrdinalIgnoreCase);
                    break;
            }
            switch (Operator)
            {
                case "!=": return c != 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                case ">=": return c >= 0;
                // Any operator not listed above, "=" included, means equality.
                default: return c == 0;
            }
        }
    }
}
