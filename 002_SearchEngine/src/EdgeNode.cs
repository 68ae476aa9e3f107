/*
 * Models one run of sampled items laid along one of four directions given by Kind: 0 runs toward
 * larger X, 1 toward larger Y, 2 toward smaller X and 3 toward smaller Y. The constructor fixes
 * the cross-axis extent and Anchor from a transformed point and the brush or Scale. AddSample then
 * appends items and stretches the along-axis bound. CompareWith, GapTo and MergeFrom let a caller
 * order runs, measure the space between them and join them. Keys and Coordinates are created on
 * the first AddSample, so both nodes must have been sampled before a merge.
 */
using System;
using System.Linq;
namespace EdgeModel
{
    internal class EdgeNode
    {
        internal int Kind;
        internal double MinX;
        internal double MaxX;
        internal double MinY;
        internal double MaxY;
        /// <summary>
        /// Anchor is the transformed cross-axis coordinate (Y for kinds 0 and 2, X for 1 and 3);
        /// EdgeBucketList buckets nodes by Anchor / 4.
        /// </summary>
        internal double Anchor;
        /// <summary>
        /// Keys holds one key per sample; Coordinates holds Length + 1 boundaries, with sample i
        /// spanning entries i and i + 1.
        /// </summary>
        internal IntLists.IntList2 Keys;
        internal DoubleLists.DoubleList Coordinates;
        internal int Length;
        internal int Capacity;
        internal int Layer;
        /// <summary>
        /// Winding starts at 0 here, and MergeFrom adds the merged node's value to it.
        /// </summary>
        internal int Winding;
        internal FillStyles.FillBinding Binding;
        internal double Scale;
        internal bool IsMarked;
        internal EdgeNode Next;

        internal void AddSample(Rendering.RenderContext source,
            double x,
            double y,
            double width,
            double height,
            int key)
        {
            if (Keys == null) Keys = new IntLists.IntList2();
            if (Coordinates == null) Coordinates = new DoubleLists.DoubleList();

            // Capacity grows in steps of 16 as Length reaches it; the lists themselves grow on
            // Add.
            if (Length == Capacity)
            {
                Capacity += 16;
            }

            // The key goes to slot Length, appended when the list ends there and overwriting that
            // slot otherwise.
            if (Length == Keys.Count)
                Keys.Add(key);
            else
                Keys.SetInt(Length, key);

            switch (Kind)
            {
                // For kind 0, samples x=10 width 5 then x=15 width 3 give Coordinates [10, 15] and
                // then [10, 15, 18]: the second start overwrites the previous end, MinX stays 10
                // and MaxX becomes 18. A new end is appended only when the list ends right after
                // slot Length; otherwise the existing entry there is kept and read back.
                case 0:
                    if (Length == 0)
                    {
                        MinX = x;
                    }
                    if (Length == Coordinates.Count)
                        Coordinates.Add(x);
                    else
                        Coordinates.SetDouble(Length, x);

                    if (Length + 1 == Coordinates.Count)
                        Coordinates.Add(x + width);

                    MaxX = Coordinates.GetDouble(Length + 1);
                    break;
                case 1:
                    if (Length == 0)
                    {
                        MinY = y;
                    }
                    if (Length == Coordinates.Count)
                        Coordinates.Add(y);
                    else
                        Coordinates.SetDouble(Length, y);

                    if (Length + 1 == Coordinates.Count)
                        Coordinates.Add(y + height);

                    MaxY = Coordinates.GetDouble(Length + 1);
                    break;
                // Kinds 2 and 3 mirror kinds 0 and 1: the first start becomes the maximum bound
                // and each new end x + width or y + height becomes the minimum, matching the
                // descending order CompareWith uses for them.
                case 2:
                    if (Length == 0)
                    {
                        MaxX = x;
                    }
                    if (Length == Coordinates.Count)
                        Coordinates.Add(x);
                    else
                        Coordinates.SetDouble(Length, x);

                    if (Length + 1 == Coordinates.Count)
                        Coordinates.Add(x + width);
                    MinX = Coordinates.GetDouble(Length + 1);
                    break;
                case 3:
                    if (Length == 0)
                    {
                        MaxY = y;
                    }

                    if (Length == Coordinates.Count)
                        Coordinates.Add(y);
                    else
                        Coordinates.SetDouble(Length, y);

                    if (Length + 1 == Coordinates.Count)
                        Coordinates.Add(y + height);
                    MinY = Coordinates.GetDouble(Length + 1);
                    break;
            }

            // Incremented last because every index above is relative to the old Length.
            Length++;
        }

        public EdgeNode(Rendering.RenderContext source, int kind,
            double x,
            double y,
            int layer,
            FillStyles.FillBinding binding,
            double scale)
        {
            Kind = kind;
            double transformedX;
            double transformedY;

            // Only the transformed point is used from here on.
            source.Transform(x, y, out transformedX, out transformedY);

            Layer = layer;

            Winding = 0;

            Binding = binding;
            Scale = scale;

            // With a brush, the cross-axis extent is the brush scale and bias times Scale, with
            // the offsets turning with Kind; without one, fixed fractions 0.95 and 0.35 of Scale
            // are used.
            Data.Parsing.ScanRecord record;
            if ((record = Binding.Brush) != null)
            {
                double scaleOffset = record.GetScale() * Scale;
                double biasOffset = record.GetBias() * Scale;

                switch (Kind)
                {
                    case 0:
                        // E.g. brush scale 0.8, bias -0.2 and Scale 10 at transformed y 100 give
                        // MinY 92 and MaxY 102.
                        MinY = transformedY - scaleOffset;
                        MaxY = transformedY - biasOffset;
                        // An extent of zero size is replaced by one unit starting at the anchor.
                        if (MinY == MaxY)
                        {
                            MinY = transformedY;
                            MaxY = transformedY + 1;
                        }
                        Anchor = transformedY;
                        break;
                    case 1:
                        MinX = transformedX + biasOffset;
                        MaxX = transformedX + scaleOffset;
                        if (MinX == MaxX)
                        {
                            MinX = transformedX;
                            MaxX = transformedX + 1;
                        }
                        Anchor = transformedX;
                        break;
                    case 2:
                        MinY = transformedY + biasOffset;
                        MaxY = transformedY + scaleOffset;
                        if (MinY == MaxY)
                        {
                            MinY = transformedY;
                            MaxY = transformedY + 1;
                        }
                        Anchor = transformedY;
                        break;
                    case 3:
                        MinX = transformedX - scaleOffset;
                        MaxX = transformedX - biasOffset;
                        if (MinX == MaxX)
                        {
                            MinX = transformedX;
                            MaxX = transformedX + 1;
                        }
                        Anchor = transformedX;
                        break;
                }
            }
            else
            {
                switch (Kind)
                {
                    case 0:
                        // E.g. Scale 10 at transformed y 100 gives MinY 90.5 and MaxY 103.5.
                        MinY = transformedY - 0.95 * Scale;
                        MaxY = transformedY + 0.35 * Scale;
                        if (MinY == MaxY)
                        {
                            MinY = transformedY;
                            MaxY = transformedY + 1;
                        }
                        Anchor = transformedY;
                        break;
                    case 1:
                        MinX = transformedX - 0.35 * Scale;
                        MaxX = transformedX + 0.95 * Scale;
                        if (MinX == MaxX)
                        {
                            MinX = transformedX;
                            MaxX = transformedX + 1;
                        }
                        Anchor = transformedX;
                        break;
                    case 2:
                        MinY = transformedY - 0.35 * Scale;
                        MaxY = transformedY + 0.95 * Scale;
                        if (MinY == MaxY)
                        {
                            MinY = transformedY;
                            MaxY = transformedY + 1;
                        }
                        Anchor = transformedY;
                        break;
                    case 3:
                        MinX = transformedX - 0.95 * Scale;
                        MaxX = transformedX + 0.35 * Scale;
                        if (MinX == MaxX)
                        {
                            MinX = transformedX;
                            MaxX = transformedX + 1;
                        }
                        Anchor = transformedX;
                        break;
                }
            }

            // Along-axis bounds keep their defaults until the first AddSample, which also creates
            // the sample lists.
            Keys = null;
            Coordinates = null;
            Length = Capacity = 0;
            IsMarked = false;
            Next = null;
        }

        internal int CompareWith(EdgeNode a)
        {
            // Orders runs by their leading edge in this node's direction: ascending MinX or MinY
            // for kinds 0 and 1, descending MaxX or MaxY for kinds 2 and 3. Any other kind
            // compares equal, and only the sign is returned.
            double diff = 0.0;

            switch (Kind)
            {
                case 0:
                    diff = MinX - a.MinX;
                    break;
                case 1:
                    diff = MinY - a.MinY;
                    break;
                case 2:
                    diff = a.MaxX - MaxX;
                    break;
                case 3:
                    diff = a.MaxY - MaxY;
                    break;
                default:
                    break;
            }

            return (diff < 0) ? -1 : (diff > 0) ? 1 : 0;
        }

        internal double GapTo(EdgeNode a)
        {
            // Distance from the end of this run to the start of a along the run direction,
            // positive for a gap and negative for overlap; e.g. kind 0 with MaxX 18 and a.MinX 20
            // gives 2.
            double diff = 0.0;

            switch (Kind)
            {
                case 0:
                    diff = a.MinX - MaxX;
                    break;
                case 1:
                    diff = a.MinY - MaxY;
                    break;
                case 2:
                    diff = MinX - a.MaxX;
                    break;
                case 3:
                    diff = MinY - a.MaxY;
                    break;
                default:
                    break;
            }

            return diff;
        }

        internal void MergeFrom(EdgeNode a)
        {
            // Bounds become the union of both boxes on both axes.
            if (a.MinX < MinX)
            {
                MinX = a.MinX;
            }

            if (a.MinY < MinY)
            {
                MinY = a.MinY;
            }

            if (a.MaxX > MaxX)
            {
                MaxX = a.MaxX;
            }

            if (a.MaxY > MaxY)
            {
                MaxY = a.MaxY;
            }

            if (Length + a.Length > Capacity)
            {
                Capacity = Length + a.Length;
            }

            // a's samples are written from slot Length on, so a's first boundary overwrites this
            // node's closing boundary, and a's closing boundary is written after them. E.g. [10,
            // 15, 18] with Length 2 merged with [20, 24] gives [10, 15, 20, 24] and Length 3, so
            // the space from 18 to 20 joins this run's last sample.
            for (int i = 0; i < a.Length; i++)
            {
                if (Length + i == Keys.Count)
                    Keys.Add(a.Keys.GetInt(i));
                else
                    Keys.SetInt(Length + i, a.Keys.GetInt(i));

                if (Length + i == Coordinates.Count)
                    Coordinates.Add(a.Coordinates.GetDouble(i));
                else
                    Coordinates.SetDouble(Length + i, a.Coordinates.GetDouble(i));
            }

            if (Length + a.Length == Coordinates.Count)
                Coordinates.Add(a.Coordinates.GetDouble(a.Length));
            else
                Coordinates.SetDouble(Length + a.Length, a.Coordinates.GetDouble(a.Length));

            Length += a.Length;

            Winding += a.Winding;
        }
    }
}
