/*
 * Collects, for one distinct word, its frequency, positions and summed weight during indexing. The
 * positional constructor starts freq at 1 with that position. The word-only constructor starts
 * empty with freq 0.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Index
{
	
	/// <summary> Used to track all occurrences of a unique word during indexing</summary>
	internal class Occurrence
    {
        internal Word word;
        internal int freq;
        internal ArrayList positions;
		internal int weight=0;

        internal Occurrence(Word t, int position)
		{
            word = t;
			freq = 1;
            positions = new ArrayList();
            positions.Add(position);
        }

        internal Occurrence(Word t)
        {
            word = t;
            freq = 0;
            positions = new ArrayList();
        }
    }
}
