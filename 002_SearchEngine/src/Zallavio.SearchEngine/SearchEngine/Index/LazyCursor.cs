using System;
using Zallavio.SearchEngine.DataAccess;
using Blocks;
using SearchIndexAccess;

namespace Lazy{
	
	/// <summary>A <see cref="BlockPostingsCursor" /> that opens its index files only
	/// when it is first used.
	/// </summary>
	internal class LazyCursor : BlockPostingsCursor
	{
		private bool pending = true;
		private long positionsPointer;
		private long postingsPointer;

		public LazyCursor(SearchIndexCatalog index, long positionsPointer, long postingsPointer) : base(index, false)
		{
			this.positionsPointer = positionsPointer;
			this.postingsPointer = postingsPointer;
		}

		public void EnsureInitialized()
		{
			if (pending)
			{
				pending = false;
				BlockInput = (IndexFileReader) Index.SecondaryIndexFile.Clone();
				Input = (IndexFileReader) Index.PrimaryIndexFile.Clone();
				BlockInput.Seek(positionsPointer);
				Input.Seek(postingsPointer);
			}
		}

		public override object Clone()
		{
			EnsureInitialized();
			return base.Clone();
		}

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

		public override void Seek(DocumentId id)
		{
			EnsureInitialized();
			base.Seek(id);
		}

		public override void Seek(Word word)
		{
			EnsureInitialized();
			base.Seek(word);
		}

		public override void Seek(Word word, PostingOffsets ti)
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

		public override int GetPosition()
		{
			EnsureInitialized();
			return base.GetPosition();
		}

		public override void Restart()
		{
			EnsureInitialized();
			base.Restart();
		}

		public override void Rewind()
		{
			EnsureInitialized();
			base.Rewind();
		}
	}
}
