/*
 * Orders search result items by the sort settings in the given search parameters. Without a usable
 * sort field it ranks by Weight, highest first. Otherwise it reads the field's string from each
 * item's CustomDataDictionary and compares it as an int, decimal, date, string or distance,
 * following the sort direction. For distance sorting the constructor builds the reference
 * Coordinates once, so each comparison measures both items against it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Distances;

namespace SearchResultSorting
{
	internal class SearchResultComparer : IComparer<Zallavio.SearchEngine.Search.ResultItem>
	{
		/// <summary>
		/// Kept for every comparison; when null, Compare falls back to Weight.
		/// </summary>
		private Zallavio.SearchEngine.Events.SearchParameters searchParameters;
		private IDistanceMetric referencePoint;

		public SearchResultComparer(Zallavio.SearchEngine.Events.SearchParameters a)
		{
			searchParameters = a;
			// Only distance sorting needs a reference point; for other field types referencePoint
			// stays null.
			if (a != null && a.SearchOptions != null && a.SearchOptions.SortBy != null && a.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.Distance)
			{
				referencePoint = new Zallavio.SearchEngine.Search.Coordinates(a.SearchOptions.SortBy.ReferencePoint);
			}
		}

		public int Compare(Zallavio.SearchEngine.Search.ResultItem a, Zallavio.SearchEngine.Search.ResultItem b)
		{
			// Falls back to Weight when parameters, options or SortBy are missing, when the field
			// name is null or empty, or when it equals a looked-up name.
			if (searchParameters == null || searchParameters.SearchOptions == null || searchParameters.SearchOptions.SortBy == null || searchParameters.SearchOptions.SortBy.Field == null || searchParameters.SearchOptions.SortBy.Field.Length == 0 || searchParameters.SearchOptions.SortBy.Field == StringTable.StringLookup.oCI5palCjwQ(1987063204 ^ 1987112490))
			{
				Zallavio.SearchEngine.Search.ResultItem resultItem = b;
				Zallavio.SearchEngine.Search.ResultItem resultItem2 = a;
				// b minus a puts heavier items first: if a weighs 5 and b weighs 9, the result is
				// 4, so b sorts ahead of a.
				return resultItem.Weight - resultItem2.Weight;
			}
			// Identical strings, including two nulls, count as equal before any parsing.
			if (a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field] == b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field])
			{
				return 0;
			}
			if (searchParameters.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.Int)
			{
				bool flag = int.TryParse(a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], out var result);
				bool flag2 = int.TryParse(b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], out var result2);
				// If neither value parses, the items tie; if only one parses, that one sorts first
				// in either direction.
				if (flag || flag2)
				{
					if (!flag && flag2)
					{
						return 1;
					}
					if (flag && !flag2)
					{
						return -1;
					}
					// Example: 3 and 10 ascending give a negative result, so 3 comes first;
					// descending swaps the operands.
					if (searchParameters.SearchOptions.SortBy.Direction == ListSortDirection.Ascending)
					{
						return result.CompareTo(result2);
					}
					return result2.CompareTo(result);
				}
				return 0;
			}
			// Same rule as the int case: unparseable values go last, and direction swaps the
			// operands.
			if (searchParameters.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.Decimal)
			{
				bool flag3 = decimal.TryParse(a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], out var result3);
				bool flag4 = decimal.TryParse(b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], out var result4);
				if (flag3 || flag4)
				{
					if (!flag3 && flag4)
					{
						return 1;
					}
					if (flag3 && !flag4)
					{
						return -1;
					}
					if (searchParameters.SearchOptions.SortBy.Direction == ListSortDirection.Ascending)
					{
						return result3.CompareTo(result4);
					}
					return result4.CompareTo(result3);
				}
				return 0;
			}
			if (searchParameters.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.Date)
			{
				string text = a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field];
				// The separator is '/' if a's value contains one, otherwise '-', and that same
				// separator is also used to parse b.
				string format = StringTable.StringLookup.oCI5palCjwQ(-265127043 ^ -265111335) + ((text != null && text.IndexOf('/') > -1) ? '/' : '-') + StringTable.StringLookup.oCI5palCjwQ(unchecked(1992959779 - -2018949166) ^ -283108127) + ((text != null && text.IndexOf('/') > -1) ? '/' : '-') + StringTable.StringLookup.oCI5palCjwQ(140148623 ^ 140164151);
				// AllowWhiteSpaces accepts surrounding spaces, and the invariant culture keeps
				// parsing independent of the machine's locale.
				bool flag5 = DateTime.TryParseExact(a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], format, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var result5);
				bool flag6 = DateTime.TryParseExact(b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field], StringTable.StringLookup.oCI5palCjwQ(-502024860 ^ -502040896) + ((text != null && text.IndexOf('/') > -1) ? '/' : '-') + StringTable.StringLookup.oCI5palCjwQ(unchecked(-1118501515 - -471392165) ^ -647158102) + ((text != null && text.IndexOf('/') > -1) ? '/' : '-') + StringTable.StringLookup.oCI5palCjwQ(-502024860 ^ -502040868), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var result6);
				// Unparseable dates sort after parseable ones regardless of direction.
				if (flag5 || flag6)
				{
					if (!flag5 && flag6)
					{
						return 1;
					}
					if (flag5 && !flag6)
					{
						return -1;
					}
					if (searchParameters.SearchOptions.SortBy.Direction == ListSortDirection.Ascending)
					{
						return result5.CompareTo(result6);
					}
					return result6.CompareTo(result5);
				}
				return 0;
			}
			if (searchParameters.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.String)
			{
				string text2 = a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field];
				string text3 = b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field];
				// Null strings go last in either direction; two nulls tie.
				if (text2 == null && text3 == null)
				{
					return 0;
				}
				if (text2 == null)
				{
					return 1;
				}
				if (text3 == null)
				{
					return -1;
				}
				if (searchParameters.SearchOptions.SortBy.Direction == ListSortDirection.Ascending)
				{
					// string.CompareTo is culture-sensitive and uses the current culture.
					return text2.CompareTo(text3);
				}
				return text3.CompareTo(text2);
			}
			if (searchParameters.SearchOptions.SortBy.FieldType == Zallavio.SearchEngine.Search.SortBy.FieldDataType.Distance)
			{
				string text4 = a.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field];
				string text5 = b.CustomDataDictionary[searchParameters.SearchOptions.SortBy.Field];
				// Each value is turned into Coordinates and measured from the reference point
				// built in the constructor.
				double num = referencePoint.DistanceTo(new Zallavio.SearchEngine.Search.Coordinates(text4));
				double num2 = referencePoint.DistanceTo(new Zallavio.SearchEngine.Search.Coordinates(text5));
				// Null coordinate strings sort last, as with strings.
				if (text4 == null && text5 == null)
				{
					return 0;
				}
				if (text4 == null)
				{
					return 1;
				}
				if (text5 == null)
				{
					return -1;
				}
				if (searchParameters.SearchOptions.SortBy.Direction == ListSortDirection.Ascending)
				{
					return num.CompareTo(num2);
				}
				return num2.CompareTo(num);
			}
			// Any other field type leaves the items tied.
			return 0;
		}
	}
}
