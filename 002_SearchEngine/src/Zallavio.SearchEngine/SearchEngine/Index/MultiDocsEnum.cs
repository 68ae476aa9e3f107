/*
 * Merges the word cursors of several sub-readers. Each cursor is wrapped with its document start,
 * moved to its first word, and put into a queue; cursors with no words are closed at once.
 * MoveNextDoc takes the word at the queue's top and pops every source on that same word, summing
 * their frequencies. It then advances each popped source and puts it back into the queue.
 */
using System;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index{
	
	/// <summary> Merges the words of several sub-indexes into one ordered enumeration,
	/// summing the frequencies of equal words.
	/// </summary>
	internal class MultiWordCursor : WordCursor
	{
		private WordQueue queue;
		private Word word;
		private int frequency;
		private LexiconEntry termStats;

		public MultiWordCursor(IndexReader[] readers, int[] starts)
		{
			queue = new WordQueue(readers.Length);
			for (int i = 0; i < readers.Length; i++)
			{
				IndexReader reader = readers[i];
				WordCursor cursor = reader.CreateLocator();
				MergeSource source = new MergeSource(starts[i], cursor, reader);
				if (source.Next())
					queue.Put(source);
				else
					source.Close();
			}
		}

		public override bool MoveNextDoc()
		{
			MergeSource top = (MergeSource) queue.Top();
			if (top == null)
			{
				// A null word marks that every source is exhausted.
				word = null;
				return false;
			}

			word = top.Word;
			// Only the first matching source's stats are kept; they are not merged.
			termStats = top.Offsets;
			frequency = 0;
			// Example: two sources both on word "x", with frequencies 3 and 5, give a frequency of
			// 8, and both sources move past "x".
			while (top != null && word.CompareTo(top.Word) == 0)
			{
				queue.Pop();
				frequency += top.Cursor.GetCurrentFrequency();
				if (top.Next())
					queue.Put(top);
				else
					top.Close();
				top = (MergeSource) queue.Top();
			}
			return true;
		}

		public override void Close()
		{
			queue.Close();
		}

		public override int GetCurrentFrequency()
		{
			return frequency;
		}

		public override bool SkipTo(Word target)
		{
			return base.SkipTo(target);
		}

		public override Word GetWord()
		{
			return word;
		}

		internal override LexiconEntry GetTermStats()
		{
			return termStats;
		}
	}
}
