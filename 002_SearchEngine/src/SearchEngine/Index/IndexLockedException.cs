using System;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Exception thrown when an attempt is made to try to index when the index
    /// is already locked.  
    /// </summary>
	public class IndexLockedException : System.InvalidOperationException
	{
		public IndexLockedException(string mesg): base(mesg)
		{ 
		}

	} // end IndexLockedException
}
