/*
 * Finds where the position streams of a phrase's words line up, with word i at position start + i,
 * and skips null entries. A word's implied start is its CurrentPosition minus its index. SeekNext
 * alternates BumpForward, which advances each word not at the current highest start, and
 * FindHighest, which raises that start and checks whether all words agree. The counts in haveRead
 * persist across calls.
 */
using Zallavio.SearchEngine.DA3.FS;

namespace Zallavio.SearchEngine.Search
{
    class PhrasePositions
    {
        IWordPositions[] wordPositions;
        /// <summary>
        /// Positions consumed per word, compared against that word's Freq() to detect exhaustion.
        /// </summary>
        int[] haveRead;

        public PhrasePositions(IWordPositions[] wordPositions)
        {
            this.wordPositions = wordPositions;
            haveRead = new int[wordPositions.Length];
        }

        public bool SeekNext()
        {
            // Starting at -1 makes the first pass advance every word whose implied start is not
            // -1, including words that matched on the previous call.
            int highestVal = -1;
            while (BumpForward(highestVal))
            {
                if (FindHighest(ref highestVal))
                {
                    return true;
                }
            }
            return false;
        }
        private bool BumpForward(int highVal)
        {
            int index = 0;
            while (index < wordPositions.Length)
            {
                if (wordPositions[index] == null)
                {
                    index++;
                    continue;
                }
                // Because of short-circuiting, haveRead is incremented only for words whose
                // implied start differs from highVal.
                if (highVal != wordPositions[index].CurrentPosition - index
                    && haveRead[index]++ < wordPositions[index].Freq())
                {
                    wordPositions[index].RecordPositionPtr();
                    wordPositions[index].NextPosition();

                }
                else if (haveRead[index] >= wordPositions[index].Freq() && !(highVal == wordPositions[index].CurrentPosition - index))
                {
                    return false;
                }
                index++;
            }
            return true;
        }

        private bool FindHighest(ref int highVal)
        {
            bool highestMatch = true;
            int index = 0;
            while (index < wordPositions.Length)
            {
                if (wordPositions[index] == null)
                {
                    index++;
                    continue;
                }
                // Example: word 0 at 3 gives start 3 and word 1 at 5 gives start 4, so highVal
                // becomes 4 and there is no match; the next pass advances only word 0.
                if (wordPositions[index].CurrentPosition - index > highVal)
                {
                    highVal = wordPositions[index].CurrentPosition - index;
                }
                index++;
            }
            int y = 0;
            while (y < wordPositions.Length)
            {
                if (wordPositions[y] == null)
                {
                    y++;
                    continue;
                }
                // The result stays true only if every non-null word's implied start equals the
                // maximum.
                highestMatch &= (highVal == wordPositions[y].CurrentPosition - y);
                y++;
            }
            return highestMatch;
        }
       }
}
