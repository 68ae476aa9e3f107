/*
 * Carries an exception to handlers of an error event; the exception is set at construction and
 * only readable afterwards.
 */
using System;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    public class ErrorOccurredEventArgs : EventArgs
    {
        private Exception exception;

        public ErrorOccurredEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }
}
