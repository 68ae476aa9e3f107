/*
 * Declares an exception type whose only constructor is parameterless, so it carries no message or
 * inner exception.
 */
namespace Compression.Errors
{
	using System;

	internal class DecompressionException : Exception
	{
		public DecompressionException()
		{
		}
	}
}
