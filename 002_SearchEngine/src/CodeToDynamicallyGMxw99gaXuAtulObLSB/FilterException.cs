/*
 * Exception type that carries no message or data of its own.
 */
using System;

namespace FilterErrors
{
    class FilterException : Exception
    {
        public FilterException() { }
    }
}
