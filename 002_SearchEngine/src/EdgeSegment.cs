/*
 * Describes a slice of a Segmentation.Segment that starts at StartIndex and spans Stride
 * boundaries, and turns it into a box X1..X2, Y1..Y2 with a Weight taken from the segment's
 * Position. Attach must run before ComputeEndpoints because it sets Source. ComputeEndpoints
 * either copies the geometry as is or re-expresses it in the orientation given by the owning
 * cluster's Direction option. SegmentComparer then sorts segments in the order that same Direction
 * defines.
 */
using System;
using System.Collections;
namespace EdgeSorting
{
    internal class EdgeSegment
    {
        internal Segmentation.Segment Source;
        internal int StartIndex;
        internal int Stride;
        internal double X1;
        internal double X2;
        internal double Y1;
        internal double Y2;
        internal double Weight;
        internal int BaseOffset;

        void Reset()
        {
            Source = null;
            StartIndex = 0;
            Stride = 0;
            X2 = 0;
            X1 = 0;
            Y2 = 0;
            Y1 = 0;
            Weight = 0;
            BaseOffset = 0;
        }
         /// <summary>
         /// Builds a new SegmentComparer on each call; the ordering rules are in
         /// SegmentComparer.Compare.
         /// </summary>
         int CompareSegments( EdgeSegment a,  EdgeSegment b)
        {
            SegmentComparer c = new SegmentComparer();
            return c.Compare(a, b);
        }
 internal void Attach( Segmentation.Segment a,  int b,  int c)
        {
            Source = a;
            StartIndex = b;
            Stride = c;
            // Source.Offsets needs an entry at StartIndex, and ComputeEndpoints later reads
            // Boundaries at StartIndex + Stride.
            BaseOffset = Source.Offsets[StartIndex]; 
        }

 internal void ComputeEndpoints( bool a)
        {
            // With a true argument, the boundary pair gives the along-run span and the segment's
            // own bounds give the other axis; the pair is swapped for kinds 2 and 3, so X1 <= X2
            // and Y1 <= Y2 when boundaries descend there.
            if (a)
            {
                switch (Source.Kind)
                {
                case 0:
                    X1 = Source.Boundaries[StartIndex];
                    X2 = Source.Boundaries[StartIndex + Stride];
                    Y1 = Source.MinY;
                    Y2 = Source.MaxY;
                    break;
                case 1:
                    X1 = Source.MinX;
                    X2 = Source.MaxX;
                    Y1 = Source.Boundaries[StartIndex];
                    Y2 = Source.Boundaries[StartIndex + Stride];
                    break;
                case 2:
                    X1 = Source.Boundaries[StartIndex + Stride];
                    X2 = Source.Boundaries[StartIndex];
                    Y1 = Source.MinY;
                    Y2 = Source.MaxY;
                    break;
                case 3:
                    X1 = Source.MinX;
                    X2 = Source.MaxX;
                    Y1 = Source.Boundaries[StartIndex + Stride];
                    Y2 = Source.Boundaries[StartIndex];
                    break;
                default:
                    break;
                }
                Weight = Source.Position;
            }
            else
            {
                // Kind 0 under Direction 0 maps back onto itself through the normalisation below,
                // so the direct copy gives the same box without dividing by the cluster size.
                if (Source.Kind == 0 && Source.Owner.Options.Direction == 0) 
                {
                    X1 = Source.Boundaries[StartIndex];
                    X2 = Source.Boundaries[StartIndex + Stride];
                    Y1 = Source.MinY;
                    Y2 = Source.MaxY;
                    Weight = Source.Position;
                }
                else
                {
                    // Otherwise each coordinate becomes a fraction of the owning cluster's box,
                    // measured from the side where this segment's kind starts, and is then laid
                    // out again for the cluster's Direction. A cluster axis of zero size makes
                    // these double divisions give infinity or NaN, not an exception.
                    Clustering.Cluster bbox = Source.Owner;
                    double fminX = Source.Boundaries[StartIndex];
                    double fmaxX = Source.Boundaries[StartIndex + Stride];

                    // fminX and fmaxX hold the along-run fractions, fminY and fminZ the two
                    // cross-axis edges, and fmaxY the Position line.
                    double fminY = 0;
                    double fminZ = 0;
                    double fmaxY = 0;

                    switch (Source.Kind)
                    {
                    case 0:
                        fminY = Source.MinY;
                        fminZ = Source.MaxY;
                        fmaxY = Source.Position;
                        fminX = (fminX - bbox.MinX)/(bbox.MaxX -bbox.MinX);
                        fmaxX = (fmaxX - bbox.MinX)/(bbox.MaxX -bbox.MinX);
                        fminY = (fminY - bbox.MinY) / (bbox.MaxY - bbox.MinY);
                        fminZ = (fminZ - bbox.MinY) / (bbox.MaxY - bbox.MinY);
                        fmaxY = (fmaxY - bbox.MinY) / (bbox.MaxY - bbox.MinY);
                        break;
                    case 1:
                        fminY = Source.MaxX;
                        fminZ = Source.MinX;
                        fmaxY = Source.Position;
                        fminX = (fminX - bbox.MinY) / (bbox.MaxY - bbox.MinY);
                        fmaxX = (fmaxX - bbox.MinY) / (bbox.MaxY - bbox.MinY);
                        fminY = (bbox.MaxX - fminY) / (bbox.MaxX - bbox.MinX);
                        fminZ = (bbox.MaxX - fminZ) / (bbox.MaxX - bbox.MinX);
                        fmaxY = (bbox.MaxX - fmaxY) / (bbox.MaxX - bbox.MinX);
                        break;
                    case 2:
                        fminY = Source.MaxY;
                        fminZ = Source.MinY;
                        fmaxY = Source.Position;
                        fminX = (bbox.MaxX - fminX) / (bbox.MaxX - bbox.MinX);
                        fmaxX = (bbox.MaxX - fmaxX) / (bbox.MaxX - bbox.MinX);
                        fminY = (bbox.MaxY - fminY) / (bbox.MaxY - bbox.MinY);
                        fminZ = (bbox.MaxY - fminZ) / (bbox.MaxY - bbox.MinY);
                        fmaxY = (bbox.MaxY - fmaxY) / (bbox.MaxY - bbox.MinY);
                        break;
                    case 3:
                        fminY = Source.MinX;
                        fminZ = Source.MaxX;
                        fmaxY = Source.Position;
                        fminX = (bbox.MaxY - fminX) / (bbox.MaxY - bbox.MinY);
                        fmaxX = (bbox.MaxY - fmaxX) / (bbox.MaxY - bbox.MinY);
                        fminY = (fminY - bbox.MinX) / (bbox.MaxX - bbox.MinX);
                        fminZ = (fminZ - bbox.MinX) / (bbox.MaxX - bbox.MinX);
                        fmaxY = (fmaxY - bbox.MinX) / (bbox.MaxX - bbox.MinX);
                        break;
                    default:
                        break;
                    }

                    switch (Source.Owner.Options.Direction)
                    {
                    // Direction 0 lays the run along X from MinX and the cross fractions along Y
                    // from MinY, which exactly undoes the kind 0 normalisation.
                    case 0:
                        X1 = bbox.MinX + fminX * (bbox.MaxX -bbox.MinX);
                        X2 = bbox.MinX + fmaxX * (bbox.MaxX -bbox.MinX);
                        Y1 = bbox.MinY + fminY * (bbox.MaxY - bbox.MinY);
                        Y2 = bbox.MinY   + fminZ * (bbox.MaxY - bbox.MinY);
                        Weight = bbox.MinY   + fmaxY * (bbox.MaxY - bbox.MinY);
                        break;
                    // Direction 1 runs along Y from MinY with the cross fractions measured from
                    // MaxX. E.g. cluster X 0..100 and Y 0..50, with a kind 0 segment at boundaries
                    // 20 and 30, MinY 10, MaxY 20 and Position 15, give fractions 0.2, 0.3, 0.2,
                    // 0.4 and 0.3, which map to X1 60, X2 80, Y1 10, Y2 15 and Weight 70.
                    case 1:
                        X1 = bbox.MaxX -fminZ * (bbox.MaxX -bbox.MinX);
                        X2 = bbox.MaxX -fminY * (bbox.MaxX -bbox.MinX);
                        Y1 = bbox.MinY   + fminX * (bbox.MaxY - bbox.MinY);
                        Y2 = bbox.MinY   + fmaxX * (bbox.MaxY - bbox.MinY);
                        Weight = bbox.MaxX - fmaxY * (bbox.MaxX -bbox.MinX);
                        break;
                    // Direction 2 measures everything from MaxX and MaxY, so the run advances
                    // toward smaller X.
                    case 2:
                        X1 = bbox.MaxX - fmaxX * (bbox.MaxX -bbox.MinX);
                        X2 = bbox.MaxX - fminX * (bbox.MaxX -bbox.MinX);
                        Y1 = bbox.MaxY   - fminZ * (bbox.MaxY - bbox.MinY);
                        Y2 = bbox.MaxY   - fminY * (bbox.MaxY - bbox.MinY);
                        Weight = bbox.MaxY   - fmaxY * (bbox.MaxY - bbox.MinY);
                        break;
                    // Direction 3 puts the run along Y from MaxY downward and the cross fractions
                    // along X from MinX.
                    case 3:
                        X1 = bbox.MinX + fminY * (bbox.MaxX -bbox.MinX);
                        X2 = bbox.MinX + fminZ * (bbox.MaxX -bbox.MinX);
                        Y1 = bbox.MaxY - fmaxX * (bbox.MaxY - bbox.MinY);
                        Y2 = bbox.MaxY - fminX * (bbox.MaxY - bbox.MinY);
                        Weight = bbox.MinX + fmaxY * (bbox.MaxX -bbox.MinX);
                        break;
                    default:
                        break;
                    }
                }
            }
        }
        public EdgeSegment()
        {
        }
        /// <summary>
        /// The Direction is read only from the first argument's cluster, and that setting decides
        /// the axis order for both segments.
        /// </summary>
        internal class SegmentComparer:IComparer
            {
                public int Compare(object a, object b)
                {
                    // as yields null for a non-EdgeSegment, and reading x.Source then throws
                    // NullReferenceException.
                    EdgeSegment x = a as EdgeSegment;
                    EdgeSegment y = b as EdgeSegment;
                    double diff = 0.0;

                    // Each Direction compares a primary coordinate and falls back to a secondary
                    // one when the primaries are within 0.01: 0 by Y1 then X1, both ascending; 1
                    // by X2 descending then Y1 ascending; 2 by Y1 then X2, both descending; 3 by
                    // X2 ascending then Y2 descending. E.g. under Direction 0, Y1 values 10.004
                    // and 10.0 count as level, so X1 decides.
                    switch (x.Source.Owner.Options.Direction) 
                    {
                    case 0:
                        if (Math.Abs(diff = x.Y1 - y.Y1) < 0.01)
                        {
                            diff = x.X1 - y.X1;
                        }
                        break;
                    case 1:
                        if (Math.Abs(diff = y.X2 - x.X2) < 0.01)
                        {
                            diff = x.Y1 - y.Y1;
                        }
                        break;
                    case 2:
                        if (Math.Abs(diff = y.Y1 - x.Y1) < 0.01)
                        {
                            diff = y.X2 - x.X2;
                        }
                        break;
                    case 3:
                        if (Math.Abs(diff = x.X2 - y.X2) < 0.01)
                        {
                            diff = y.Y2 - x.Y2;
                        }
                        break;
                    default:
                        break;
                    }

                    // An unknown Direction leaves diff at 0, so all segments compare equal.
                    return (diff < 0) ? -1 : (diff > 0) ? 1 : 0;
                }
            }
    }
}
