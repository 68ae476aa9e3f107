using System;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index{
	
	/// <summary>Enumerates the documents that contain a term.
	/// </summary>
	internal class PostingsCursor : IPostingList, System.ICloneable
	{
		protected internal SliceReader Index;
		protected internal IndexInput Input;
		protected internal int Position;
		protected internal int EntryCount;
		protected internal DeletedDocuments Filter;
		internal int DocId;
		internal int Frequency;
		internal int Length;
		private int skipInterval;
		private int numSkips;
		private int skipCount;
		private IndexInput skipStream;
		private int skipDoc;
		private long freqPointer;
		private long proxPointer;
		protected long Offset;
		private long skipPointer;
		private bool haveSkipped;
		protected int DocBase;

		public int Weight
		{
			get
			{
				return Length;
			}
		}

		public PostingsCursor(SliceReader index) : this(index, true)
		{
		}

		public PostingsCursor(SliceReader index, bool openInput)
		{
			Index = index;
			if (openInput)
				Input = (IndexInput) index.PrimaryIndexFile.Clone();
			Filter = index.Cache;
			skipInterval = index.Searcher.GetSkipInterval();
		}

		public virtual object Clone()
		{
			PostingsCursor clone = MemberwiseClone() as PostingsCursor;
			CopyTo(clone);
			return clone;
		}

		public void CopyTo(PostingsCursor target)
		{
			CopyStateTo(target, true);
		}

		public void CopyStateTo(PostingsCursor target, bool cloneInput)
		{
			target.Position = Position;
			target.EntryCount = EntryCount;
			target.DocId = DocId;
			target.Frequency = Frequency;
			target.Length = Length;
			target.numSkips = numSkips;
			target.skipCount = skipCount;
			target.skipStream = skipStream;
			target.skipDoc = skipDoc;
			target.freqPointer = freqPointer;
			target.Offset = Offset;
			target.proxPointer = proxPointer;
			target.skipPointer = skipPointer;
			target.haveSkipped = haveSkipped;
			target.DocBase = DocBase;
			if (cloneInput)
				target.Input = (IndexInput) Input.Clone();
		}

		public virtual void Seek(Word word)
		{
			LexiconEntry offsets = Index.Searcher.GetPostingOffsets(word);
			Seek(word, offsets);
		}

		public virtual void Seek(WordCursor id)
		{
			LexiconEntry offsets;
			if (id is IndexFileCursor)
				offsets = ((IndexFileCursor) id).GetTermStats();
			else
				offsets = Index.Searcher.GetPostingOffsets(id.GetWord());
			Seek((Word) null, offsets);
		}

		/* Sets this to the data for a term.
		* The enumeration is reset to the start of the data for this term.
		*/
		public virtual void Seek(Word word, LexiconEntry ti)
		{
			Position = 0;
			if (ti == null)
				EntryCount = 0;
			else
			{
				EntryCount = ti.DocFreq;
				DocId = 0;
				skipDoc = 0;
				skipCount = 0;
				numSkips = EntryCount / skipInterval;
				freqPointer = ti.FreqPointer;
				proxPointer = ti.ProxPointer;
				skipPointer = freqPointer + ti.SkipOffset;
				Input.Seek(freqPointer);
				haveSkipped = false;
			}
		}

		public virtual void Close()
		{
			if (Input != null)
				Input.Close();
			if (skipStream != null)
				skipStream.Close();
		}

		/// <summary>Returns the current document number.  <p> This is invalid
		/// until <see cref="MoveNext()" /> is called for the first time.
		/// </summary>
		public int Doc()
		{
			return DocId + DocBase;
		}

		/// <summary>Returns the frequency of the term within the current document.  <p> This
		/// is invalid until <see cref="MoveNext()" /> is called for the first time.
		/// </summary>
		public int Freq()
		{
			return Frequency;
		}

		protected internal virtual void OnEntrySkipped()
		{
		}

		public virtual bool MoveNext()
		{
			while (true)
			{
				if (Position == EntryCount)
					return false;

				int docCode = Input.ReadVInt();
				DocId += (int)(((uint) docCode) >> 1); // shift off low bit
				Frequency = Input.ReadVInt();
				Length = Input.ReadVInt(); //The weight for calculating BM25 later on
				Offset = Input.ReadLong();

				Position++;

				if (Filter == null || !Filter.Contains(DocId)){
					break;
				}

				OnEntrySkipped();
			}
			return true;
		}
		
		/// <summary>Optimized implementation. </summary>
		public virtual int Read(int[] docs, int[] freqs)
		{
			int length = docs.Length;
			int i = 0;
			while (i < length && Position < EntryCount)
			{
				// manually inlined call to MoveNext() for speed
				int docCode = Input.ReadVInt();
				DocId += (int)(((uint) docCode) >> 1); // shift off low bit
				Frequency = Input.ReadVInt();
				Length = Input.ReadVInt();
				Offset = Input.ReadLong();

				Position++;

				if (Filter == null || !Filter.Contains(DocId)){
					docs[i] = DocId;
					freqs[i] = Frequency;
					++i;
				}
			}
			return i;
		}

		/// <summary>Overridden to handle skipping to proximity pointers. </summary>
		protected internal virtual void OnSeekPointer(long proxPointer)
		{
		}
		
		/// <summary>Skips entries to the first beyond the current whose document number is
		/// greater than or equal to <i>target</i>. <p>Returns true iff that entry's
		/// document number equals <i>target</i>.
		/// </summary>
		public virtual bool SkipTo(int target)
		{
			if (EntryCount >= skipInterval)
			{
				if (skipStream == null)
					skipStream = (IndexInput) Input.Clone(); // lazily clone
				
				if (!haveSkipped)
				{
					// lazily seek skip stream
					skipStream.Seek(skipPointer);
					haveSkipped = true;
				}
				
				// scan skip data
				int lastDoc = skipDoc;
				long lastFreqPointer = Input.GetFilePointer();
				long lastProxPointer = -1;
				int skipped = -1 - Position % skipInterval;
				while (target > skipDoc)
				{
					lastDoc = skipDoc;
					lastFreqPointer = freqPointer;
					lastProxPointer = proxPointer;

					if (skipDoc != 0 && skipDoc >= DocId)
						skipped += skipInterval;

					if (skipCount >= numSkips)
						break;

					skipDoc += skipStream.ReadVInt();
					freqPointer += skipStream.ReadVInt();
					proxPointer += skipStream.ReadVInt();
					skipCount++;
				}
				
				if (lastFreqPointer > Input.GetFilePointer())
				{
					Input.Seek(lastFreqPointer);
					OnSeekPointer(lastProxPointer);
					
					DocId = lastDoc;
					Position += skipped;
				}
			}

			do
			{
				if (!MoveNext()) return false;
			} while (target > DocId);
			return target == DocId;
		}
	}
}
