/*
 * Chains clusters that fit the reach corridor of the cluster the chain starts from. The
 * constructor records that cluster's box and its ReachMin..ReachMax corridor. CanFollow tests a
 * candidate against this fixed corridor and the scale of the last cluster. Append links an
 * accepted cluster after the last one through Cluster.Next and widens the chain's box.
 */
using Clustering;

namespace Layout
{
    class ChainBuilder
    {
        TSX4HRrPUeCXmiMrGbi.LayoutOptions hl;
        double minx;
        double maxx;
        double minbase;
        double maxbase;
        double maxheight;
        double distance;
        internal CountedLists.CountedList Clusters;
        /// <summary>
        /// Last cluster in the chain. Append links new clusters after it.
        /// </summary>
        Cluster oldest;
        internal ChainBuilder Partner;

        public ChainBuilder(TSX4HRrPUeCXmiMrGbi.LayoutOptions _hl, Cluster doc)
        {
            hl = _hl;
            minx = doc.MinX;
            maxx = doc.MaxX;
            minbase = doc.MinY;
            maxbase = doc.MaxY;
            // maxheight and distance keep the first cluster's ReachMin and ReachMax, and Append
            // never changes them.
            maxheight = doc.ReachMin;
            distance = doc.ReachMax;
            oldest = doc;

            Clusters = new CountedLists.CountedList(1);
            Clusters.SetValue(0, oldest);
            Partner = null;
        }

        /// <summary>
        /// Succeeds only when every entry in Clusters is null, because ThrowInvalidState throws for
        /// the first non-null one.
        /// </summary>
        public void Verify()
        {
            foreach (Cluster doc in Clusters)
            {
                if (doc != null)
                {
                    doc.ThrowInvalidState();
                }
            }
        }

        /// <summary>
        /// Both e and the last cluster need a FirstSegment. e is rejected when its first element's
        /// Scale exceeds the last cluster's. Otherwise e must lie in the corridor, on X for codes 0
        /// and 2 and on Y for 1 and 3; other codes give false.
        /// </summary>
        internal bool CanFollow(Cluster e, Cluster y)
        {
            if (e.FirstSegment.FirstElement.Scale > oldest.FirstSegment.FirstElement.Scale)
            {
                return false;
            }
            bool r = false;
            switch (hl.eRczwtMtIR)
            {
                case 0:
                    r = e.MinX >= maxheight && e.MaxX <= distance;
                    break;
                case 1:
                    r = e.MinY >= maxheight && e.MaxY <= distance;
                    break;
                case 2:
                    r = e.MinX >= maxheight && e.MaxX <= distance;
                    break;
                case 3:
                    r = e.MinY >= maxheight && e.MaxY <= distance;
                    break;
            }
            return r;
        }

        internal void Append(Cluster e)
        {
            // Clusters is written only when there is no last cluster. Otherwise e is reached
            // through Next.
            if (oldest != null)
            {
                oldest.Next = e;
            }
            else
            {
                Clusters.SetValue(Clusters.Counter, e);
            }
            oldest = e;
            if (e.MinX < minx)
            {
                minx = e.MinX;
            }
            if (e.MaxX > maxx)
            {
                maxx = e.MaxX;
            }
            if (e.MinY < minbase)
            {
                minbase = e.MinY;
            }
            if (e.MaxY > maxbase)
            {
                maxbase = e.MaxY;
            }
        }


    }
}
