/*
 * A serializable application exception that carries only a message string.
 */
using System;
using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Utils
{
	[Serializable]
	public class CannotAddToListException : ApplicationException
	{
		public CannotAddToListException(string message) : base(message) {}


	}
}
