/*
 * Reads a term dictionary stream in order. The stream starts with an entry count, a skip interval
 * and a frequency threshold, and each entry then holds a word, its document frequency, delta-coded
 * pointers, an optional skip offset and an optional payload-size delta. MoveNextDoc adds each
 * delta to the previous entry's values. RestoreState lets a caller drop into the middle of the
 * stream with known state, and AdvanceUntil then walks forward from there.
 */
using System;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Index{
	
	/// <summary> Reads the words of an index file in order, together with their posting statistics.
	/// </summary>
	internal class IndexFileCursor : WordCursor
	{
		private IndexInput input;
		internal long Count;
		/// <summary>
		/// Starts at -1 so that the first MoveNextDoc reads entry 0.
		/// </summary>
		internal long currentIndex = -1L;
		private WordBuffer currentWord = new WordBuffer();
		private WordBuffer previousWord = new WordBuffer();
		private WordBuffer seekWord;
		private LexiconEntry termStats = new LexiconEntry();
		private bool readPayloadSize;
		internal long payloadSize = 0L;
		internal int skipInterval;
		internal int freqLimit;

		public IndexFileCursor(IndexInput input, bool readPayloadSize)
		{
			this.input = input;
			this.readPayloadSize = readPayloadSize;
			Count = input.ReadLong();
			skipInterval = input.ReadInt();
			freqLimit = input.ReadInt();
		}

		public override void Close()
		{
			input.Close();
		}

		public override Word GetWord()
		{
			return currentWord.ToWord();
		}

		public override bool MoveNextDoc()
		{
			// Compares the old value before incrementing. With Count 3, calls see -1, 0 and 1 and
			// read entries 0 to 2; the fourth call sees 2 and stops. With Count 0 the first call
			// returns false.
			if (currentIndex++ >= Count - 1L)
			{
				currentWord.Reset();
				return false;
			}

			previousWord.CopyFrom(currentWord);
			currentWord.Read(input);

			termStats.DocFreq = input.ReadVInt();
			// Both pointers are running sums of deltas, so entries must be read one after another
			// from a correct starting state.
			termStats.FreqPointer += input.ReadVLong();
			termStats.ProxPointer += input.ReadVLong();

			// A skip offset is stored only for terms with at least freqLimit documents.
			if (termStats.DocFreq >= freqLimit)
				termStats.SkipOffset = input.ReadVInt();

			// Running total over every entry read so far.
			if (readPayloadSize)
				payloadSize += input.ReadVLong();

			return true;
		}

		public override int GetCurrentFrequency()
		{
			return termStats.DocFreq;
		}

		internal override LexiconEntry GetTermStats()
		{
			return new LexiconEntry(termStats);
		}

		/// <summary>
		/// The caller supplies the stream pointer, the index, the word and the stats of one entry.
		/// The previous word is cleared because it is unknown after the jump.
		/// </summary>
		internal void RestoreState(long pointer, int index, Word word, LexiconEntry stats)
		{
			input.Seek(pointer);
			currentIndex = index;
			currentWord.SetWord(word);
			previousWord.Reset();
			termStats.CopyFrom(stats);
		}

		internal void AdvanceUntil(Word target)
		{
			if (seekWord == null)
				seekWord = new WordBuffer();
			seekWord.SetWord(target);
			// Only moves forward, stopping at the first word not less than the target or at the
			// end. If the current word is already at or past the target, nothing is read.
			while (seekWord.CompareTo(currentWord) > 0 && MoveNextDoc())
			{
			}
		}

		internal Word Prev()
		{
			return previousWord.ToWord();
		}

		/// <summary>
		/// The clone gets its own input and word buffers, so advancing it leaves this cursor
		/// unchanged.
		/// </summary>
		internal IndexFileCursor CloneCursor()
		{
			IndexFileCursor clone = null;
			try
			{
				clone = (IndexFileCursor) MemberwiseClone();
			}
			catch (Exception)
			{
			}

			clone.input = (IndexInput) input.Clone();
			clone.termStats = new LexiconEntry(termStats);
			clone.currentWord = (WordBuffer) currentWord.Clone();
			clone.previousWord = (WordBuffer) previousWord.Clone();
			clone.seekWord = null;
			return clone;
		}
	}
}
