/*
 * Keeps EdgeNodes in integer-keyed buckets, with key = Anchor / 4 and each bucket holding a singly
 * linked list sorted by EdgeNode.CompareWith. Insert widens the bucket array whenever a key falls
 * outside the covered range, leaving a 128-key margin. It then places the node in order, starting
 * the walk from the previous insertion when that node is known to sort before the new one.
 * ClampToIndex maps a coordinate to the nearest covered key.
 */
using System;
using System.Collections.Generic;
namespace EdgeTable
{
     internal class EdgeBucketList
    {
         /// <summary>
         /// MinIndex and MaxIndex are the inclusive keys the array covers; MinIndex greater than
         /// MaxIndex (0 and -1 from the constructor) marks an empty list with no array yet.
         /// </summary>
         internal int MinIndex;
         internal int MaxIndex;

         internal EdgeModel.EdgeNode[] Buckets;
         /// <summary>
         /// LastInserted and LastKey remember the previous insertion, so a following node in the
         /// same bucket that sorts after it can resume the walk there instead of at the bucket
         /// head.
         /// </summary>
         internal EdgeModel.EdgeNode LastInserted;
         internal int LastKey;

         internal EdgeModel.EdgeNode Get( int a)
        {
            // Keys are offset by MinIndex; a key outside MinIndex..MaxIndex throws
            // IndexOutOfRangeException.
            return Buckets[a - MinIndex];
        }
         internal void Set( int a,  EdgeModel.EdgeNode b)
        {
            Buckets[a - MinIndex] = b;
        }

         internal void ThrowInvalidState()
        {
            throw new InvalidOperationException("TD_UNKNOWN TItemTable::Clear");
        }
        public EdgeBucketList()
        {
            MinIndex = 0;
            MaxIndex = -1;
            Buckets = null;
            LastInserted = null;
            LastKey = -1;
        }

         void CopyInto(EdgeModel.EdgeNode[] a, EdgeModel.EdgeNode[] b, int c, int e)
        {
            for (int i = 0; i < e; i++)
            {
                a[c + i] = b[i];
            }
        }
         /// <summary>
         /// Returns the same array when the length already matches; otherwise copies every old
         /// entry to the start of a new array, so it only suits growth at the top end.
         /// </summary>
         EdgeModel.EdgeNode[] Resize(EdgeModel.EdgeNode[] a, int b)
        {
            EdgeModel.EdgeNode[] c = new EdgeModel.EdgeNode[b];

            if (a.Length == b) return a;

            a.CopyTo(c, 0);
            return c;
        }

         internal void Insert( EdgeModel.EdgeNode a)
        {
            // The cast truncates toward zero, e.g. anchor 1000 gives key 250 and a first range of
            // 122..378 (257 slots); every anchor strictly between -4 and 4 lands in key 0.
            int b = (int)(a.Anchor / 4);
            if (MinIndex > MaxIndex)
            {
                MinIndex = b - 128;
                MaxIndex = b + 128;
                Buckets = new EdgeModel.EdgeNode[MaxIndex - MinIndex + 1];

                for (int c = MinIndex; c <= MaxIndex; c++)
                {
                    Buckets[c - MinIndex] = null;
                }
            }
            else if (b < MinIndex)
            {
                // Growing downward leaves a 128-key margin below the new key and shifts the old
                // buckets up by MinIndex - newMin slots.
                int newMin = b - 128;
                EdgeModel.EdgeNode[] expanded = new EdgeModel.EdgeNode[MaxIndex - newMin + 1];

                for (int c = newMin; c < MinIndex; c++)
                {
                    expanded[c - newMin] = null;
                }

                CopyInto(expanded, Buckets, MinIndex - newMin, MaxIndex - MinIndex + 1);
                Buckets = expanded;
                MinIndex = newMin;
            }
            else if (b > MaxIndex)
            {
                int newMax = b + 128;
                Buckets = Resize(Buckets, newMax - MinIndex + 1);

                for (int c = MaxIndex + 1; c <= newMax; c++)
                {
                    Buckets[c - MinIndex] = null;
                }

                MaxIndex = newMax;
            }

            EdgeModel.EdgeNode previous;
            EdgeModel.EdgeNode current;

            // Resuming from the cached node is valid only when the new node sorts strictly after
            // it, because every node before the cached one is then smaller too.
            if (LastInserted != null && b == LastKey && a.CompareWith(LastInserted) > 0)
            {
                previous = LastInserted;
                current = LastInserted.Next;
            }
            else
            {
                previous = null;
                current = Buckets[b - MinIndex];
            }

            // The walk stops at the first node not smaller than the new one, so a node equal to
            // existing ones goes before them and each bucket stays in ascending CompareWith order.
            while (current != null && a.CompareWith(current) > 0)
            {
                previous = current;
                current = current.Next;
            }

            a.Next = current;
            if (previous != null)
            {
                previous.Next = a;
            }
            else
            {
                Buckets[b - MinIndex] = a;
            }

            LastInserted = a;
            LastKey = b;
        }

         internal int ClampToIndex( double a)
        {
            // Uses the same truncating division as Insert, then pulls keys outside the covered
            // range to the nearest end.
            int b = (int)(a / 4);
            if (b < MinIndex)
            {
                return MinIndex;
            }
            else if (b > MaxIndex)
            {
                return MaxIndex;
            }
            else return b;
        }
    }
}
