using System;
using Zallavio.SearchEngine.DataAccess;
using Postings;
using PostingLists;
using SearchIndexAccess;
using Lazy;

namespace Blocks{
	
	/// <summary>Enumerates the documents that contain a term, together with the
	/// word positions inside each document.
	/// </summary>
	internal class BlockPostingsCursor : PostingsCursor, IPostingIterator, IPostingList, ICloneable
	{
		internal IndexFileReader BlockInput;
		private int remaining;
		private int currentPosition;
		private int positionsRead;
		private int markedPositionsRead;
		private long markedPointer;
		private int markedPosition;
		private long pendingPointer;
		private int pendingSkip;

		public int GetDocCount()
		{
			return currentPosition;
		}

		public int GetBlockRemaining()
		{
			return GetCurrentDocId() - positionsRead;
		}

		public BlockPostingsCursor(SearchIndexCatalog index) : this(index, true)
		{
		}

		public BlockPostingsCursor(SearchIndexCatalog index, bool openInput) : base(index, openInput)
		{
			if (openInput)
				BlockInput = (IndexFileReader) Index.SecondaryIndexFile.Clone();
		}

		public override void Seek(Word word, PostingOffsets ti)
		{
			base.Seek(word, ti);
			if (ti != null)
				pendingPointer = ti.ProxPointer;
			pendingSkip = 0;
			remaining = 0;
		}

		public override void Close()
		{
			base.Close();
			BlockInput.Close();
		}

		public override object Clone()
		{
			BlockPostingsCursor clone = new BlockPostingsCursor(Index);
			clone.pendingSkip = pendingSkip;
			clone.pendingPointer = pendingPointer;
			clone.currentPosition = currentPosition;
			clone.remaining = remaining;
			CopyTo(clone);
			return clone;
		}

		public object GetPayload(int docBase)
		{
			BlockPostingsCursor cursor = new BlockPostingsCursor(Index);
			cursor.pendingSkip = pendingSkip;
			cursor.pendingPointer = pendingPointer;
			cursor.currentPosition = currentPosition;
			cursor.remaining = remaining;
			CopyStateTo(cursor, false);
			cursor.DocBase = docBase;
			cursor.BlockInput.Seek(Offset);
			return cursor;
		}

		public object GetTerm(int docBase)
		{
			BlockPostingsCursor cursor = new LazyCursor(Index, Offset, Input.GetFilePointer());
			cursor.pendingSkip = pendingSkip;
			cursor.pendingPointer = pendingPointer;
			cursor.currentPosition = currentPosition;
			cursor.remaining = remaining;
			CopyStateTo(cursor, false);
			cursor.DocBase = docBase;
			return cursor;
		}

		public virtual int GetPosition()
		{
			remaining--;
			positionsRead++;
			return currentPosition += BlockInput.ReadInt();
		}

		protected internal override void OnEntrySkipped()
		{
			pendingSkip += Frequency;
		}

		public override bool MoveNext()
		{
			pendingSkip += remaining;
			if (base.MoveNext())
			{
				BlockInput.Seek(Offset);
				remaining = Frequency;
				currentPosition = 0;
				positionsRead = 0;
				return true;
			}
			else
				return false;
		}

		public override int Read(int[] docs, int[] freqs)
		{
			throw new NotSupportedException("");
		}

		protected internal override void OnSeekPointer(long proxPointer)
		{
			pendingPointer = proxPointer;
			pendingSkip = 0;
			remaining = 0;
		}

		public virtual void Rewind()
		{
			Offset = markedPointer;
			BlockInput.Seek(markedPointer);
			currentPosition = markedPosition;
			positionsRead = markedPositionsRead;
		}

		public virtual void Restart()
		{
			markedPointer = BlockInput.GetFilePointer();
			markedPosition = currentPosition;
			markedPositionsRead = positionsRead;
		}
	}
}
