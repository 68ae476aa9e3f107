/*
 * Walks the live document records of one index segment in file order through a clone of the given
 * IndexReader, which is rewound on construction; MoveNext notes the stream position before each
 * read.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.IndexAccess;

namespace Zallavio.SearchEngine.DocumentEnumeration
{
	internal class DocumentEnumerator : IEnumerator, IDisposable
	{
		private IndexReader reader;

		private DocumentRecord current;

		private long currentOffset;

		/// <summary>
		/// The reader is a clone, so this only marks it closed and leaves the source's files open.
		/// </summary>
		public virtual void Close()
		{
			reader.Close();
		}

		public DocumentEnumerator(IndexReader source)
		{
			current = null;
			if (source != null)
			{
				reader = source.Clone();
				Reset();
			}
		}

		[SpecialName]
		public virtual long CurrentOffset()
		{
			return currentOffset;
		}

		[SpecialName]
		public virtual int CurrentIndexId()
		{
			return reader.GetIndexId();
		}

		public virtual object Current => current;

		public virtual bool MoveNext()
		{
			currentOffset = reader.GetStreamPosition();
			current = reader.ReadNextDocument();
			return current != null;
		}

		public virtual void Reset()
		{
			reader.Reset();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
