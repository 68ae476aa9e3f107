using System;
using Zallavio.SearchEngine.DataAccess;

namespace IndexFiles{
	
	/// <summary> Reads the words of an index file in order, together with their posting statistics.
	/// </summary>
	internal class IndexFileCursor : DocumentId
	{
		private IndexFileReader input;
		internal long Count;
		internal long currentIndex = -1L;
		private WordBuffer currentWord = new WordBuffer();
		private WordBuffer previousWord = new WordBuffer();
		private WordBuffer seekWord;
		private PostingOffsets termStats = new PostingOffsets();
		private bool readPayloadSize;
		internal long payloadSize = 0L;
		internal int skipInterval;
		internal int freqLimit;

		public IndexFileCursor(IndexFileReader input, bool readPayloadSize)
		{
			this.input = input;
			this.readPayloadSize = readPayloadSize;
			Count = input.ReadLong();
			skipInterval = input.ReadFixedInt();
			freqLimit = input.ReadFixedInt();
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
			if (currentIndex++ >= Count - 1L)
			{
				currentWord.Reset();
				return false;
			}

			previousWord.CopyFrom(currentWord);
			currentWord.Read(input);

			termStats.DocFreq = input.ReadInt();
			termStats.FreqPointer += input.ReadVLong();
			termStats.ProxPointer += input.ReadVLong();

			if (termStats.DocFreq >= freqLimit)
				termStats.SkipOffset = input.ReadInt();

			if (readPayloadSize)
				payloadSize += input.ReadVLong();

			return true;
		}

		public override int GetCurrentFrequency()
		{
			return termStats.DocFreq;
		}

		internal override PostingOffsets GetTermStats()
		{
			return new PostingOffsets(termStats);
		}

		internal void RestoreState(long pointer, int index, Word word, PostingOffsets stats)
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
			while (seekWord.CompareTo(currentWord) > 0 && MoveNextDoc())
			{
			}
		}

		internal Word Prev()
		{
			return previousWord.ToWord();
		}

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

			clone.input = (IndexFileReader) input.Clone();
			clone.termStats = new PostingOffsets(termStats);
			clone.currentWord = (WordBuffer) currentWord.Clone();
			clone.previousWord = (WordBuffer) previousWord.Clone();
			clone.seekWord = null;
			return clone;
		}
	}
}
