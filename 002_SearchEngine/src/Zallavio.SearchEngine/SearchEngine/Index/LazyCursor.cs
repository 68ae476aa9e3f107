/*
 * Defers cloning of both index files until the cursor is first used. The constructor passes false
 * so the base opens nothing, and each overridden entry point calls EnsureInitialized before
 * delegating. The two pointers given at construction are where the streams start, so a cursor
 * built in the middle of an enumeration resumes there.
 */
using System;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index{
	
	/// <summary>A <see cref="BlockPostingsCursor" /> that opens its index files only
	/// when it is first used.
	/// </summary>
	internal class LazyCursor : BlockPostingsCursor
	{
		private bool pending = true;
		private long positionsPointer;
		private long postingsPointer;

		public LazyCursor(SliceReader index, long positionsPointer, long postingsPointer) : base(index, false)
		{
			this.positionsPointer = positionsPointer;
			this.postingsPointer = postingsPointer;
		}

		public void EnsureInitialized()
		{
			if (pending)
			{
				// Cleared first, so later calls skip the cloning even though every override calls
				// this method.
				pending = false;
				BlockInput = (IndexInput) Index.SecondaryIndexFile.Clone();
				Input = (IndexInput) Index.PrimaryIndexFile.Clone();
				// Seeking to the stored pointers, not to the start of the term, keeps the streams
				// in line with the copied state of the cursor that created this one.
				BlockInput.Seek(positionsPointer);
				Input.Seek(postingsPointer);
			}
		}

		public override object Clone()
		{
			EnsureInitialized();
			return base.Clone();
		}

		/// <summary>
		/// BlockPostingsCursor.Close closes BlockInput without a null check, so the streams are
		/// opened even when closing.
		/// </summary>
		public override void Close()
		{
			EnsureInitialized();
			base.Close();
		}

		public override bool MoveNext()
		{
			EnsureInitialized();
			return base.MoveNext();
		}

		public override int Read(int[] docs, int[] freqs)
		{
			EnsureInitialized();
			return base.Read(docs, freqs);
		}

		public override void Seek(WordCursor id)
		{
			EnsureInitialized();
			base.Seek(id);
		}

		public override void Seek(Word word)
		{
			EnsureInitialized();
			base.Seek(word);
		}

		public override void Seek(Word word, LexiconEntry ti)
		{
			EnsureInitialized();
			base.Seek(word, ti);
		}

		protected internal override void OnEntrySkipped()
		{
			EnsureInitialized();
			base.OnEntrySkipped();
		}

		protected internal override void OnSeekPointer(long proxPointer)
		{
			EnsureInitialized();
			base.OnSeekPointer(proxPointer);
		}

		public override bool SkipTo(int target)
		{
			EnsureInitialized();
			return base.SkipTo(target);
		}

		public override int NextPosition()
		{
			EnsureInitialized();
			return base.NextPosition();
		}

		public override void RecordPositionPtr()
		{
			EnsureInitialized();
			base.RecordPositionPtr();
		}

		public override void Rewind()
		{
			EnsureInitialized();
			base.Rewind();
		}
	}
}
