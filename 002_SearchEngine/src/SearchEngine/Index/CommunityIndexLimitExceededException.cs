/*
 * Exception type that carries only a caller-supplied message, built on ApplicationException.
 */
#region
using System;

#endregion

namespace Zallavio.SearchEngine.Index
{
    public class CommunityIndexLimitExceededException : ApplicationException
    {
        public CommunityIndexLimitExceededException(string message)
            : base(message)
        {
        }
    }
}
