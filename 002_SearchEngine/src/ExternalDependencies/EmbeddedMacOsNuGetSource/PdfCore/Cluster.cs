/*
 * Collects positioned text elements into one cluster and turns them into ordered segments with
 * output offsets. Callers pass every element through AddElement, which fills the bucket list and
 * grows the bounding box. BuildSegments then drops near-duplicate elements, moves the rest out of
 * the buckets into Segment bands, links the bands from FirstSegment in CompareSegments order, and
 * shifts each band's Offsets past the bands before it. ExtendReach narrows the ReachMin..ReachMax
 * corridor against neighbouring clusters. GapTo, CompareOrder and IsWithinReachOf compare two
 * clusters along the axis picked by direction or by Options.eRczwtMtIR.
 */
using System;
using System.Diagnostics;
using EdgeModel;
using EdgeTable;
using Segmentation;

namespace Clustering
{
    class Cluster
    {
        /// <summary>
        /// Supplies the starting ReachMax. Its eRczwtMtIR code picks the axes in ExtendReach and
        /// IsWithinReachOf, separately from direction.
        /// </summary>
        internal TSX4HRrPUeCXmiMrGbi.LayoutOptions Options;
        /// <summary>
        /// Orientation code set from the constructor's column argument. It picks the axes in
        /// BuildSegments, GapTo and CompareOrder, and a value outside 0..3 matches no case in them.
        /// </summary>
        int direction;
        /// <summary>
        /// MinX..MaxY bound every added element. MinX 0 above MaxX -1 from the constructor marks
        /// the box as empty until the first AddElement.
        /// </summary>
        internal double MinX;
        internal double MaxX;
        internal double MinY;
        internal double MaxY;
        /// <summary>
        /// ExtendReach only raises ReachMin and only lowers ReachMax, so the corridor between them
        /// can only narrow.
        /// </summary>
        internal double ReachMin;
        internal double ReachMax;
        /// <summary>
        /// BuildSegments unlinks every element from these buckets as it builds segments, so they
        /// are empty when it returns.
        /// </summary>
        private EdgeBucketList buckets;
        internal Segment FirstSegment;
        /// <summary>
        /// Most recently inserted segment. When a new segment sorts after it, the insertion walk
        /// starts here instead of at FirstSegment.
        /// </summary>
        private Segment lastInserted;
        private int segmentCount;
        internal int totalLength;
        internal int Priority;
        internal int MaxLayer;
        internal Cluster Next;
        internal Cluster Previous;

        public Cluster(TSX4HRrPUeCXmiMrGbi.LayoutOptions headings, int column)
        {
            Options = headings;
            direction = column;
            MinY = 0;
            MinX = 0;
            MaxY = -1;
            MaxX = -1;
            ReachMin = 0;
            ReachMax = Options.wqTzYy1SvG;
            buckets = new EdgeBucketList();
            FirstSegment = null;
            lastInserted = null;
            Next = null;
            Previous = null;
        }

        /// <summary>
        /// Inserts into the buckets, then widens the box, taking petibJI2fW as the element's low Y
        /// edge. The first call copies the element's box outright, because MinX &gt; MaxX still
        /// marks the box empty.
        /// </summary>
        internal void AddElement(EdgeNode wordChunk)
        {
            buckets.Insert(wordChunk);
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
        /// Runs three passes over the buckets: it removes near-duplicate elements, grows segments
        /// from seed elements and links them in sorted order, then sets each segment's output
        /// offsets relative to the segments before it. parameters is only handed on to
        /// Segment.BuildCodes.
        /// </summary>
        internal void BuildSegments(Items.CacheEntry parameters)
        {

            EdgeNode word, last_word, before_l, m, prev_word, next_word;
            Segment newBand, before_band, after_band;
            int ref_column, index, second_column, j, x0, x1;
            int ol = buckets.MinIndex;
            int il;
            double d, h, top, bottom, y0, y1;
            Segment[] arr;
            bool special;
            // Duplicate pass: for each element, later elements in its own bucket and in the
            // buckets up to second_column are checked for the same codes and nearly the same box.
            for (; !(ol > buckets.MaxIndex); ol++)
            {
                word = buckets.oaZita4Ll6(ol);
                while (word != null)
                {
                    y0 = 0.1 * word.Scale;
                    y1 = 0.2 * word.Scale;
                    // Directions 0 and 3 extend the search toward higher anchors, 1 and 2 toward
                    // lower ones, by 0.2 * Scale.
                    if (direction == 0 || direction == 3)
                    {
                        second_column = buckets.ClampToIndex(word.Anchor + y1);
                    }
                    else
                    {
                        second_column = buckets.ClampToIndex(word.Anchor - y1);
                    }
                    special = false;
                    before_l = null;
                    m = null;
                    il = ol;
                    for (; !(il > second_column); il++)
                    {
                        // In the element's own bucket the search starts after it, so it never
                        // matches itself, and m is its predecessor. Other buckets start at their
                        // head with no predecessor.
                        if (il == ol)
                        {
                            m = word;
                            before_l = word.Next;
                        }
                        else
                        {
                            m = null;
                            before_l = buckets.oaZita4Ll6(il);
                        }
                        for (; before_l != null; before_l = before_l.Next)
                        {
                            // A duplicate needs equal Length and identical codes, then box edges
                            // within y0 on one axis and y1 on the other. With Scale 10 and
                            // direction 0, X edges must differ by under 1 and Y edges by under 2.
                            if (before_l.Length == word.Length && !CodesDiffer(before_l.mAbijebaGP, word.mAbijebaGP))
                            {
                                switch (direction)
                                {
                                    case 0:
                                    case 2:
                                        special = System.Math.Abs(word.MinX - before_l.MinX) < y0
                                                && System.Math.Abs(word.MaxX - before_l.MaxX) < y0
                                                && System.Math.Abs(word.petibJI2fW - before_l.petibJI2fW) < y1
                                                && System.Math.Abs(word.MaxY - before_l.MaxY) < y1;
                                        break;
                                    case 1:
                                    case 3:
                                        special = System.Math.Abs(word.MinX - before_l.MinX) < y1
                                                && System.Math.Abs(word.MaxX - before_l.MaxX) < y1
                                                && System.Math.Abs(word.petibJI2fW - before_l.petibJI2fW) < y0
                                                && System.Math.Abs(word.MaxY - before_l.MaxY) < y0;
                                        break;
                                }
                            }
                            if (special)
                            {
                                break;
                            }
                            // m trails before_l, so on a match it is the predecessor needed for
                            // unlinking.
                            m = before_l;
                        }// for before_l
                        if (special)
                        {
                            break;
                        }
                    }

                    // The duplicate is unlinked from its predecessor or from the bucket head. word
                    // is not advanced, so it is searched again until no duplicate remains.
                    if (special)
                    {
                        if (m != null)
                        {
                            m.Next = before_l.Next;
                        }
                        else
                        {
                            buckets.Set(il, before_l.Next);
                        }
                    }
                    else
                    {
                        word = word.Next;
                    }
                }
            }


            // Segment pass: seed a segment from the first non-empty buckets, grow it, insert it
            // into the sorted list and build its codes, and repeat until every bucket is empty.
            lastInserted = null;
            ref_column = buckets.MinIndex;
            totalLength = 0;
            segmentCount = 0;

            // Main loop
            // Process the bands from top to bottom
            while (true)
            {
                // Buckets only lose elements here, so buckets below ref_column stay empty and the
                // scan can resume where it stopped.
                for (; ref_column <= buckets.MaxIndex; ref_column++)
                {
                    if (buckets.oaZita4Ll6(ref_column) != null)
                    {
                        break;
                    }
                }
                if (ref_column > buckets.MaxIndex)
                {
                    break;
                }

                // Find word with least vertical axis
                index = ref_column;
                il = ref_column + 1;


                // Only the heads of up to four buckets from ref_column are compared. The head with
                // the least CompareWith becomes the seed.
                for (; il < ref_column + 4 && !(il > buckets.MaxIndex); il++)
                {
                    if (buckets.oaZita4Ll6(il) == null)
                    {
                        continue;
                    }
                    if (buckets.oaZita4Ll6(il).CompareWith(buckets.oaZita4Ll6(index)) < 0)
                    {
                        index = il;
                    }
                }
                word = buckets.oaZita4Ll6(index);
                buckets.Set(index, word.Next);
                word.Next = null;
                // The seed sets the segment's Direction from its Kind and the segment's Position
                // from its Anchor.
                newBand = new Segment(this, word.Kind, word.Anchor);

                newBand.AppendElement(word);

                last_word = word; // Last word added to band
                // h and the top..bottom window come from the seed alone and stay fixed while
                // elements join. Anchor 100 with Scale 10 accepts anchors from 95 to 105.
                h = word.Scale;

                // The band's vertical margins
                top = word.Anchor - 0.5 * h;
                bottom = word.Anchor + 0.5 * h;

                x0 = buckets.ClampToIndex(top);
                x1 = buckets.ClampToIndex(bottom);

                for (; ; )
                {
                    // Find a candidate word
                    index = 0;
                    prev_word = null;
                    next_word = null;
                    for (il = x0; !(il > x1); il++)
                    {
                        before_l = null;
                        // Within one bucket only the first element whose Anchor lies in the window
                        // and whose gap is at least -0.2 * h is judged, and then the bucket is
                        // left. before_l keeps that element's predecessor.
                        for (m = buckets.oaZita4Ll6(il); m != null; m = m.Next)
                        {
                            if (m.Anchor < top || m.Anchor > bottom)
                            {
                                before_l = m;
                                continue;
                            }
                            d = last_word.GapTo(m);
                            // With h = 10 an element is taken only when its gap from last_word is
                            // at least -2 and below 15. A gap of 15 or more ends that bucket's
                            // search without taking the element.
                            if (d < -0.2 * h)
                            {
                                before_l = m;
                                continue;
                            }
                            // Across buckets the candidate with the least CompareWith wins. index
                            // and next_word record where to unlink it.
                            if (d < 1.5 * h
                                && (prev_word == null || m.CompareWith(prev_word) < 0))
                            {
                                // This is our current candidate
                                index = il;
                                next_word = before_l;
                                prev_word = m;
                            }
                            break;
                        }
                    }
                    if (prev_word == null)
                    {
                        break;
                    }

                    // Unlink and add candidate to band
                    if (next_word != null)
                    {
                        next_word.Next = prev_word.Next;
                    }
                    else
                    {
                        buckets.Set(index, prev_word.Next);
                    }
                    prev_word.Next = null;
                    newBand.AppendElement(prev_word);
                    last_word = prev_word;
                }

                // Insert new band into sorted list of bands
                if (lastInserted != null && newBand.CompareSegments(lastInserted) > 0)
                {
                    before_band = lastInserted;
                    after_band = lastInserted.Next;
                }
                else
                {
                    before_band = null;
                    after_band = FirstSegment;
                }
                for (; after_band != null && newBand.CompareSegments(after_band) > 0; after_band = after_band.Next)
                {
                    before_band = after_band;
                }
                if (before_band != null)
                {
                    before_band.Next = newBand;
                }
                else
                {
                    FirstSegment = newBand;
                }
                newBand.Next = after_band;
                lastInserted = newBand;
                // Codes and offsets are built once the segment is linked. The seed guarantees that
                // FirstElement is set.
                newBand.BuildCodes(parameters);

                totalLength += newBand.Length;

                // Increment band count
                segmentCount++;
            }

            // Now sort left to right
            arr = new Segment[segmentCount];
            newBand = FirstSegment;
            for (j = 0; newBand != null; newBand = newBand.Next, j++)
            {
                arr[j] = newBand;
            }
            Array.Sort(arr, new Segment.SegmentComparer());

            MaxLayer = 0;

            // Scan left to right
            for (j = 0; j < segmentCount; j++)
            {
                newBand = arr[j];
                ref_column = 0;
                int i2;
                int k;
                for (i2 = 0; i2 < j; i2++)
                {
                    before_band = arr[i2];
                    double check = before_band.DistanceTo(newBand);
                    // An earlier segment lying wholly before this one along the reading axis
                    // pushes it one past its own end: an end offset of 12 gives a start index of
                    // 13.
                    if (check >= 0)
                    {
                        index = before_band.Offsets[before_band.Length] + 1;
                    }
                    else
                    {
                        // Find mid point
                        k = 0;
                        // When the two overlap, k becomes the first character of the earlier
                        // segment whose midpoint lies past this segment's start edge, and that
                        // character's offset is the start index.
                        switch (direction)
                        {
                            case 0:
                                // Boundaries has Length + 1 entries, so k + 1 stays in range. k =
                                // Length means every midpoint lies before the start edge.
                                for (k = 0; k < before_band.Length
                                        && newBand.MinX >= 0.5 * (before_band.Boundaries[k] + before_band.Boundaries[k + 1]); k++)
                                {
                                    // Find first left hand point to the right
                                }
                                break;
                            case 1:
                                for (k = 0; k < before_band.Length
                                        && newBand.MinY >= 0.5 * (before_band.Boundaries[k] + before_band.Boundaries[k + 1]); k++)
                                {
                                    // Find first top hand point to the bottom
                                }
                                break;
                            case 2:
                                for (k = 0; k < before_band.Length
                                        && newBand.MaxX <= 0.5 * (before_band.Boundaries[k] + before_band.Boundaries[k + 1]); k++)
                                {
                                    // Find first right hand point to the left
                                }
                                break;
                            case 3:
                                for (k = 0; k < before_band.Length
                                        && newBand.MaxY <= 0.5 * (before_band.Boundaries[k] + before_band.Boundaries[k + 1]); k++)
                                {
                                    // Find first bottom hand point to the top
                                }
                                break;
                        }
                        index = before_band.Offsets[k];
                    }

                    if (index > ref_column)
                    {
                        ref_column = index;
                    }
                }
                // The shift covers Offsets[Length] too, so the end offset moves with the start.
                for (i2 = 0; i2 <= newBand.Length; i2++)
                {
                    newBand.Offsets[i2] += ref_column;
                }
                if (newBand.Offsets[newBand.Length] > MaxLayer)
                {
                    MaxLayer = newBand.Offsets[newBand.Length];
                }
            }
        }

        /// <summary>
        /// Returns true when the two code lists differ in count or in any element, and false only
        /// for identical sequences.
        /// </summary>
        private bool CodesDiffer(IntLists.IntList2 align1, IntLists.IntList2 align2)
        {
            if (!(align1.Count == align2.Count)) return true; else
            {
                for (int ei = 0; ei < align1.Count; ei++)
                {
                    if (!(align1.GetInt(ei) == align2.GetInt(ei))) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Narrows the corridor against a cluster that overlaps this one across the reading axis. A
        /// neighbour reaching before this cluster can raise ReachMin to the neighbour's far edge,
        /// and one reaching past it can lower ReachMax to the neighbour's near edge.
        /// </summary>
        internal void ExtendReach(Cluster column)
        {
            double space, newbottom;
            bool above, below;
            above = below = false;
            space = newbottom = 0;

            switch (Options.eRczwtMtIR)
            {

                // Left to right
                case 0:
                case 2:
                    // Cases 0 and 2 require overlap on Y and compare X edges. Cases 1 and 3 swap
                    // the axes.
                    if (column.MinY < MaxY && column.MaxY > MinY)
                    {
                        // Overlapping in y axis
                        if (column.MinX < MinX)
                        {
                            // Feasable space
                            space = column.MaxX;
                            above = true;
                        }
                        if (column.MaxX > MaxX)
                        {
                            // Feasable space
                            newbottom = column.MinX;
                            below = true;
                        }
                    }
                    break;
                // Top to bottom
                case 1:
                case 3:
                    if (column.MinX < MaxX && column.MaxX > MinX)
                    {
                        // Overlapping in x axis
                        if (column.MinY < MinY)
                        {
                            // Feasable space
                            space = column.MaxY;
                            above = true;
                        }
                        if (column.MaxY > MaxY)
                        {
                            // Feasable space
                            newbottom = column.MinY;
                            below = true;
                        }
                    }
                    break;
            }

            // The limit is clamped to MinX. With this cluster at X 100..200 and ReachMin 0, a
            // neighbour at 20..80 raises ReachMin to 80, while one at 50..150 raises it only to
            // 100.
            if (above)
            {
                if (space > MinX)
                {
                    space = MinX;
                }
                if (space > ReachMin)
                {
                    ReachMin = space;
                }
            }

            // In the same way, ReachMax is lowered but never below MaxX.
            if (below)
            {
                if (newbottom < MaxX)
                {
                    newbottom = MaxX;
                }
                if (newbottom < ReachMax)
                {
                    ReachMax = newbottom;
                }
            }
        }


        /// <summary>
        /// Gap from this cluster's trailing edge to doc's leading edge across the reading axis. It
        /// is positive when they are separated, negative when they overlap, and 0 for other
        /// direction values.
        /// </summary>
        internal double GapTo(Cluster doc)
        {
            double r = 0;
            switch (direction)
            {
                case 0:
                    r = doc.MinY - MaxY;

                    break;
                case 1:
                    r = MinX - doc.MaxX;
                    break;
                case 2:
                    r = MinY - doc.MaxY;
                    break;
                case 3:
                    r = doc.MinX - MaxX;
                    break;
            }

            return r;

        }

        /// <summary>
        /// Sign of the difference between start edges: ascending MinX or MinY for directions 0 and
        /// 1, descending MaxX or MaxY for 2 and 3, and 0 for other values.
        /// </summary>
        internal int CompareOrder(Cluster doc)
        {
            double r = 0;
            switch (direction)
            {
                case 0:
                    r = MinX - doc.MinX;
                    break;
                case 1:
                    r = MinY - doc.MinY;
                    break;
                case 2:
                    r = doc.MaxX - MaxX;
                    break;
                case 3:
                    r = doc.MaxY - MaxY;
                    break;

            }
            return r < 0 ? -1 : r > 0 ? 1 : 0;
        }

        /// <summary>
        /// Throws every time it is called. ChainBuilder.Verify calls it on each non-null cluster it
        /// holds.
        /// </summary>
        internal void ThrowInvalidState()
        {
            throw new InvalidOperationException("Not a leaf node");
        }

        /// <summary>
        /// Returns true, boxed as object, when this cluster lies inside docCl's reach corridor and
        /// past one of docCl's own edges. Case 0, for example, needs MinX &gt;= docCl.ReachMin,
        /// MaxX &lt;= docCl.ReachMax and MinY &gt; docCl.MinY. Any other code gives false.
        /// </summary>
        internal object IsWithinReachOf(Cluster docCl)
        {
            bool ret = false;

            switch (Options.eRczwtMtIR)
            {
                case 0:
                    ret = MinX >= docCl.ReachMin && MaxX <= docCl.ReachMax && MinY > docCl.MinY;
                    break;
                case 1:
                    ret = MinY >= docCl.ReachMin && MaxY <= docCl.ReachMax && MaxX < docCl.MaxX;
                    break;
                case 2:
                    ret = MinX >= docCl.ReachMin && MaxX <= docCl.ReachMax && MaxY < docCl.MaxY;
                    break;
                case 3:
                    ret = MinY >= docCl.ReachMin && MaxY <= docCl.ReachMax && MinX > docCl.MinX;
                    break;

            }

            return ret;
        }
    }
}
