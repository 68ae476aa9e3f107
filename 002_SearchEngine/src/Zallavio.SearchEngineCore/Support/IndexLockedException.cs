/*
 * An InvalidOperationException subtype that only carries a message, for locked-index failures.
 */
using System;

namespace Zallavio.SearchEngine.Index
{
	public class IndexLockedException : InvalidOperationException
	{
		public IndexLockedException(string mesg)
			: base(mesg)
		{
		}
	}
}
