/*
 * Adds per-document word positions to the postings cursor. The base MoveNext reads each entry's
 * Offset into the secondary file. This class seeks BlockInput there and resets the position
 * counters. NextPosition decodes delta-coded positions, and RecordPositionPtr and Rewind mark and
 * return to a point within the current document's positions. GetPayload and GetTerm build new
 * cursors that carry this cursor's state but use their own streams.
 */
using System;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index{
	
	/// <summary>Enumerates the documents that contain a term, together with the
	/// word positions inside each document.
	/// </summary>
	internal class BlockPostingsCursor : PostingsCursor, IWordPositions, IPostingList, ICloneable
	{
		internal IndexInput BlockInput;
		private int remaining;
		private int currentPosition;
		private int positionsRead;
		private int markedPositionsRead;
		private long markedPointer;
		private int markedPosition;
		private long pendingPointer;
		private int pendingSkip;

		public int CurrentPosition
		{
			get { return currentPosition; }
		}

		/// <summary>
		/// Example: with Freq 4 and three NextPosition calls, this returns 1.
		/// </summary>
		public int GetBlockRemaining()
		{
			return Freq() - positionsRead;
		}

		public BlockPostingsCursor(SliceReader index) : this(index, true)
		{
		}

		public BlockPostingsCursor(SliceReader index, bool openInput) : base(index, openInput)
		{
			if (openInput)
				BlockInput = (IndexInput) Index.SecondaryIndexFile.Clone();
		}

		public override void Seek(Word word, LexiconEntry ti)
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
			// The constructor opens fresh streams for the new cursor; CopyTo then replaces its
			// Input with a clone of this cursor's Input.
			BlockPostingsCursor clone = new BlockPostingsCursor(Index);
			clone.pendingSkip = pendingSkip;
			clone.pendingPointer = pendingPointer;
			clone.currentPosition = currentPosition;
			clone.remaining = remaining;
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// The new cursor keeps the Input from its own constructor rather than a copy of this one.
		/// Its BlockInput is placed at the current document's positions, and Doc() is shifted by
		/// docBase.
		/// </summary>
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
			// The lazy cursor opens nothing until it is used; it then resumes at this document's
			// positions and at the next posting entry.
			BlockPostingsCursor cursor = new LazyCursor(Index, Offset, Input.GetFilePointer());
			cursor.pendingSkip = pendingSkip;
			cursor.pendingPointer = pendingPointer;
			cursor.currentPosition = currentPosition;
			cursor.remaining = remaining;
			CopyStateTo(cursor, false);
			cursor.DocBase = docBase;
			return cursor;
		}

		public virtual int NextPosition()
		{
			remaining--;
			positionsRead++;
			// Positions are stored as deltas. Example: deltas 3, 2 and 5 give positions 3, 5 and
			// 10.
			return currentPosition += BlockInput.ReadVInt();
		}

		protected internal override void OnEntrySkipped()
		{
			pendingSkip += Frequency;
		}

		public override bool MoveNext()
		{
			// Unread positions of the previous document are added to pendingSkip. The stream is
			// then reset by seeking to the new Offset.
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
			// Bulk reading is refused; callers must use MoveNext, which does the position
			// bookkeeping.
			throw new NotSupportedException("");
		}

		/// <summary>
		/// Called after SkipTo jumps the postings stream; the counters are reset to the proximity
		/// pointer from the skip data.
		/// </summary>
		protected internal override void OnSeekPointer(long proxPointer)
		{
			pendingPointer = proxPointer;
			pendingSkip = 0;
			remaining = 0;
		}

		public virtual void Rewind()
		{
			// Restores the stream and counters to the last RecordPositionPtr. Example: mark after
			// one position, read two more, rewind, and the next NextPosition returns the second
			// position again.
			Offset = markedPointer;
			BlockInput.Seek(markedPointer);
			currentPosition = markedPosition;
			positionsRead = markedPositionsRead;
		}

		public virtual void RecordPositionPtr()
		{
			markedPointer = BlockInput.GetFilePointer();
			markedPosition = currentPosition;
			markedPositionsRead = positionsRead;
		}
	}
}
