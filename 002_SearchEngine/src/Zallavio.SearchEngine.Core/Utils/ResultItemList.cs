/*
 * A generic list of ResultItem values with default and initial-capacity constructors.
 */
using System.Collections.Generic;
using Zallavio.SearchEngine.Search;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Utils
{
	public class ResultItemList : List<ResultItem>
	{
		public ResultItemList() : base() { }
		public ResultItemList(int c) : base(c) { }
	}
}
