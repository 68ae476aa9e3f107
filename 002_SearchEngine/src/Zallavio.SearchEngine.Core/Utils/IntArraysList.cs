/*
 * A generic list of int arrays, with default and initial-capacity constructors.
 */
using System.Collections.Generic;

namespace Zallavio.SearchEngine.Utils
{
	public class IntArraysList : List<int[]>
	{
		public IntArraysList() : base() { }
		public IntArraysList(int c) : base(c) { }
	}
}
