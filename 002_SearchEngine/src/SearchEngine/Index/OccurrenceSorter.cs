/*
 * Orders Occurrence objects by an ordinal comparison of their word content, so DocumentProcessor
 * writes lexicon entries in character-code order.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{

	internal class OccurrenceSorter : IComparer
	{
		public int Compare(Object x, Object y)
		{
			Occurrence xo = x as Occurrence;
			Occurrence yo = y as Occurrence;
			int compareResult;
            Word xw = xo.word;
            Word yw = yo.word;
			compareResult = System.String.CompareOrdinal(xw.WordContent, yw.WordContent);
			return compareResult;
		}
	}
}
