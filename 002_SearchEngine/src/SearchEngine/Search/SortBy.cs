using System;
using System.ComponentModel;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// How results are ordered: by relevance, or by a custom data field of a given type.
    /// </summary>
    public class SortBy
    {
        public enum FieldDataType { Int, Decimal, Date, String, Distance }

        public string Field { get; set; }

        public FieldDataType FieldType { get; set; }

        public ListSortDirection Direction { get; set; }

        /// <summary>
        /// The point distances are measured from, "latitude,longitude", when FieldType is Distance.
        /// </summary>
        public string ReferencePoint { get; set; }

        /// <summary>
        /// Reads "field;type;direction;referencePoint", e.g. "Price;Decimal;Descending" or
        /// "Where;Distance;Ascending;51.5,-0.12". Missing parts default to String and Ascending;
        /// null, empty or "Relevance" gives null (relevance order).
        /// </summary>
        public static SortBy FromString(string s)
        {
            if (s == null || s.Trim().Length == 0)
                return null;
            string[] parts = s.Split(';');
            if (parts[0].Trim().Length == 0 || parts[0].Trim() == "Relevance")
                return null;
            SortBy sortBy = new SortBy();
            sortBy.Field = parts[0].Trim();
            sortBy.FieldType = parts.Length > 1 && parts[1].Trim().Length > 0
                ? (FieldDataType)Enum.Parse(typeof(FieldDataType), parts[1].Trim(), true) : FieldDataType.String;
            sortBy.Direction = parts.Length > 2 && parts[2].Trim().Length > 0
                ? (ListSortDirection)Enum.Parse(typeof(ListSortDirection), parts[2].Trim(), true) : ListSortDirection.Ascending;
            if (parts.Length > 3)
                sortBy.ReferencePoint = parts[3].Trim();
            return sortBy;
        }
    }
}
