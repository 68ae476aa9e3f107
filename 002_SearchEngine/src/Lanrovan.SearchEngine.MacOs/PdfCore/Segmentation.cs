/*
 * Represents one band of text elements as a Segment: a linked list of EdgeNodes with a bounding
 * box and a Position across the reading axis. Cluster.BuildSegments appends the elements, links
 * segments in CompareSegments order, and then calls BuildCodes. BuildCodes measures gaps to decide
 * where spaces go, merges adjacent elements, and fills CodePoints, Boundaries and Offsets. The
 * comparers and DistanceTo order and separate segments by Direction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Clustering;
using EdgeModel;

namespace Segmentation
{
    class Segment
    {
        internal Cluster Owner;
        internal int Direction;
        internal double MinX;
        internal double MaxX;
        internal double MinY;
        internal double MaxY;
        internal double Position;
        internal EdgeNode FirstElement;
        internal EdgeNode LastElement;
        /// <summary>
        /// CodePoints holds Length codes, including a 32 after each marked element. Boundaries
        /// holds Length + 1 coordinates, one start per code plus the end of the last one. Offsets
        /// holds Length + 1 output positions, the last equal to OutputSize.
        /// </summary>
        internal int[] CodePoints;
        internal double[] Boundaries;
        internal int[] Offsets;
        internal int Length;
        internal int OutputSize;
        internal bool EndsWithDash;
        internal Segment Next;

        public Segment(Cluster docCl, int direction, double at)
        {
            Owner = docCl;
            Direction = direction;
            MinY = MinX = 0;
            MaxY = MaxX = -1;
            Position = at;
            FirstElement = LastElement = null;
            CodePoints = null;
            Boundaries = null;
            Offsets = null;
            Length = OutputSize = 0;
            EndsWithDash = false;
            Next = null;
        }

        /// <summary> Add another word to the band. </summary>
        internal void AppendElement(EdgeNode wordChunk)
        {
            // wordChunk.Next is left as it is, so callers must clear it first or the list would
            // run on into its old chain. Cluster.BuildSegments clears it.
            if (LastElement != null)
            {
                LastElement.Next = wordChunk;
            }
            else
            {
                FirstElement = wordChunk;
            }
            LastElement = wordChunk;
            if (MinX > MaxX)
            {
                MinX = wordChunk.MinX;
                MaxX = wordChunk.MaxX;
                MinY = wordChunk.petibJI2fW;
                MaxY = wordChunk.MaxY;
            }
            else
            {
                if (wordChunk.MinX < MinX)
                {
                    MinX = wordChunk.MinX;
                }
                if (wordChunk.MaxX > MaxX)
                {
                    MaxX = wordChunk.MaxX;
                }
                if (wordChunk.petibJI2fW < MinY)
                {
                    MinY = wordChunk.petibJI2fW;
                }
                if (wordChunk.MaxY > MaxY)
                {
                    MaxY = wordChunk.MaxY;
                }
            }
        }

        /// <summary>
        /// Returns the start-edge result only when it is positive; otherwise the Position
        /// comparison decides.
        /// </summary>
        internal class SegmentComparer : System.Collections.IComparer
        {
            public virtual int Compare(object o1, object o2)
            {
                Segment b1 = o1 as Segment;
                Segment b2 = o2 as Segment;
                int d;
                if ((d = b1.CompareStart(b2)) > 0)
                {
                    return d;
                }
                return b1.ComparePosition(b2);
            }
        }

        /// <summary>
        /// Compares Position first and falls back to the start edge only when the Position result
        /// is not positive.
        /// </summary>
        internal int CompareSegments(Segment b)
        {
            int d;
            if ((d = ComparePosition(b)) > 0)
            {
                return d;
            }
            return CompareStart(b);
        }

        /// <summary> Compare start edge with another band. </summary>
        private int CompareStart(Segment b)
        {
            // Directions 0 and 1 order by ascending MinX or MinY, 2 and 3 by descending MaxX or
            // MaxY, and other values give 0.
            double order = 0;
            switch (Direction)
            {
                case 0:
                    order = MinX - b.MinX;
                    break;
                case 1:
                    order = MinY - b.MinY;
                    break;
                case 2:
                    order = b.MaxX - MaxX;
                    break;
                case 3:
                    order = b.MaxY - MaxY;
                    break;
            }
            return order < 0 ? -1 : order > 0 ? 1 : 0;
        }

        /// <summary> Compare baseline with another band. </summary>
        private int ComparePosition(Segment b)
        {

            // Directions 0 and 3 order by ascending Position, 1 and 2 by descending Position.
            double r = ((Direction == 0 || Direction == 3) ? (Position - b.Position) : (b.Position - Position));
            return r < 0 ? -1 : r > 0 ? 1 : 0;
        }

        private int CompareStartThenPosition(Segment a, Segment b)
        {
            int d;
            if ((d = a.CompareStart(b)) > 0)
            {
                return d;
            }
            return a.ComparePosition(b);
        }

        /// <summary> Link words inside a band. </summary>
        internal void BuildCodes(Items.CacheEntry parameters)
        {
            // Requires FirstElement. Gaps decide which elements get a following space and close
            // elements are merged, before codes, boundaries and offsets are laid out.
            EdgeNode word1, word2;
            double space, max;
            StringBuilder nextword = new StringBuilder(8);
            if (FirstElement.Next != null)
            {
                /*
                 * Try the smallest distance between words
                 */
                if (FirstElement.Length > 1 || FirstElement.Next.Length > 1)
                {
                    // A gap estimate is made only when every element holds one code; any longer
                    // element forces max to 0.
                    max = 0;
                }
                else
                {
                    // max becomes the smallest gap between consecutive elements. The loop stops
                    // early once max drops to 0 or below.
                    max = FirstElement.GapTo(FirstElement.Next);
                    word1 = FirstElement.Next;
                    word2 = word1.Next;
                    for (; word2 != null
                             && max > 0; word1 = word2, word2 = word1.Next)
                    {
                        if (word2.Length > 1)
                        {
                            max = 0;
                        }
                        space = word1.GapTo(word2);
                        if (space < max)
                        {
                            max = space;
                        }
                    }
                }

                /*
                 * Apply minimum / maximum thresholds
                 */
                if (max <= 0)
                {
                    // Without a usable estimate, a gap of 0.03 * Scale counts as a space, which is
                    // 0.3 for Scale 10. Otherwise the threshold is 1.3 times the smallest gap:
                    // gaps of 1.6, 1.5 and 3 give 1.95, so only the gap of 3 becomes a space.
                    space = 0.03 * FirstElement.Scale;
                }
                else
                {
                    space = 1.3 * max;
                }

                //
                // Apply best space measurement
                //
                word1 = FirstElement;
                word2 = FirstElement.Next;
                while (word2 != null)
                {
                    if (word1.GapTo(word2) >= space)
                    {
                        word1.IsMarked = true;
                        word1 = word2;
                        word2 = word2.Next;
                    }
                    else if (ReferenceEquals(word1.Binding, word2.Binding)
                             && Math.Abs(word1.Scale - word2.Scale) < 0.05
                             * FirstElement.Scale
                             && word2.Layer == word1.Layer + word1.Winding)
                    {
                        /* Obvious merge */
                        word1.MergeFrom(word2);
                        // word2 is now merged into word1 and unlinked. word1 stays in place, so
                        // the next element can merge into it too. A merge needs the same Binding
                        // object, a Scale within 5% of the first element's, and word2.Layer equal
                        // to word1.Layer + word1.Winding.
                        word1.Next = word2.Next;
                        word2 = word1.Next;
                    }
                    else
                    {
                        word1 = word2;
                        word2 = word2.Next;
                    }
                } /* Chunk loop */
            } /* Multiple chunks */

            // When keep_numbers is true, each code counts as one output position. Otherwise
            // parameters.HrO55gZhxGv supplies the count for each code, and with null parameters
            // every offset stays 0.
            bool keep_numbers = parameters != null ? parameters.G5s55U0HgNl() : false;
            Length = 0;
            for (word2 = FirstElement; word2 != null; word2 = word2.Next)
            {
                Length += word2.Length;
                if (word2.IsMarked)
                {
                    Length++;
                }
            }

            CodePoints = new int[Length];
            Boundaries = new double[Length + 1];

            int index = 0;
            for (word2 = FirstElement; word2 != null; word2 = word2.Next)
            {
                for (int i = 0; i < word2.Length; i++)
                {
                    CodePoints[index] = word2.mAbijebaGP.GetInt(i);
                    Boundaries[index] = word2.Coordinates.EoCuFkgmmT(i);
                    index++;
                }
                // An element's end boundary is stored at the next index. The next element's first
                // start overwrites it unless a space follows, in which case it becomes the space's
                // start. A marked two-code element fills indexes 0 and 1, then its end boundary
                // and a space at 2.
                Boundaries[index] = word2
                .Coordinates.EoCuFkgmmT(word2.Length);
                if (word2.IsMarked)
                {
                    CodePoints[index] = 32;
                    index++;
                }
            } /* Chunk loop */

            Offsets = new int[Length + 1];
            OutputSize = 0;
            for (index = 0; index < Length; index++)
            {
                Offsets[index] = OutputSize;
                if (keep_numbers)
                {
                    OutputSize++;
                }
                else if(parameters != null)
                {
                    if (nextword.Length == 0) nextword.Length = 2;
                    OutputSize += parameters.HrO55gZhxGv(CodePoints[index], nextword);
                }
            }

            Offsets[Length] = OutputSize;
            // Code 45 is a hyphen-minus. A segment with Length 0 would index -1 here and throw.
            EndsWithDash = CodePoints[Length - 1] == 45;
        }

        /// <summary>
        /// Gap from this segment's end edge to band's start edge along the reading axis. It is
        /// negative when they overlap and 0 for an unknown Direction.
        /// </summary>
        internal double DistanceTo(Segment band)
        {
            double r = 0;
            switch (Direction)
            {
                case 0:
                    r = band.MinX - MaxX;
                    break;
                case 1:
                    r = band.MinY - MaxY;
                    break;
                case 2:
                    r = MinX - band.MaxX;
                    break;
                case 3:
                    r = MinY - band.MaxY;
                    break;
            }
            return r;
        }

        

    }
}
