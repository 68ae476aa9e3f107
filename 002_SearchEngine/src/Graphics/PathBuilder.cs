/*
 * Collects a path as a list of Subpath objects and grows its array in 16-slot steps. BeginSubpath
 * only records a start point. The next AddLine, AddCurve or Close creates the Subpath from that
 * point, and all three then write to the latest Subpath.
 */
using Geometry;
namespace Graphics {
    class PathBuilder {
        int subpathCount;
        int capacity;
        /// <summary>
        /// True between BeginSubpath and the first drawing call. A second BeginSubpath in that gap
        /// just replaces the start, so no empty subpath is stored.
        /// </summary>
        bool pendingStart;
        Subpath[] subpaths;
        double startX;
        double startY;

        internal void AddCurve(double x1, double y1, double x2, double y2, double x3, double y3) {
            if (pendingStart) {
                if (subpathCount >= capacity)
                {
                    capacity += 16;
                    if (subpaths == null) subpaths = new Subpath[capacity];
                    else subpaths = TextHelpers.ResizeSegments(subpaths, capacity);
                }
                subpaths[subpathCount] = new Subpath(startX, startY);
                subpathCount++;
                pendingStart = false;
            }
            // Needs BeginSubpath or an earlier subpath first. With neither, subpathCount - 1 is -1
            // on a null array and the lookup fails.
            subpaths[subpathCount - 1].AddCurve(x1, y1, x2, y2, x3, y3);
        }
        /// <summary>
        /// Counts a pending start as content, unlike HasCommittedSubpaths.
        /// </summary>
        internal bool HasContent() { return subpathCount > 0 || pendingStart; }
        internal bool HasCommittedSubpaths() { return subpathCount > 0;  }
        internal void BeginSubpath(double x, double y) { pendingStart = true; startX = x; startY = y; }
        internal void Close() {
            if (pendingStart) {
                if (subpathCount >= capacity)
                {
                    capacity += 16;
                    if (subpaths == null) subpaths = new Subpath[capacity];
                    else subpaths = TextHelpers.ResizeSegments(subpaths, capacity);
                }
                subpaths[subpathCount] = new Subpath(startX, startY);
                subpathCount++;
                pendingStart = false;
            }
            subpaths[subpathCount - 1].Close();
        }
        /// <summary>
        /// Reads the last committed point and ignores any pending start recorded by BeginSubpath.
        /// </summary>
        internal double LastX() { return subpaths[subpathCount - 1].LastX(); }
        internal double LastY() { return subpaths[subpathCount - 1].LastY(); }
        /// <summary>
        /// After Close, lines added without a new BeginSubpath keep extending the closed subpath.
        /// </summary>
        internal void AddLine(double x, double y) {
            if (pendingStart) {
                if (subpathCount >= capacity)
                {
                    capacity += 16;
                    if (subpaths == null) subpaths = new Subpath[capacity];
                    else subpaths = TextHelpers.ResizeSegments(subpaths, capacity);
                }
                subpaths[subpathCount] = new Subpath(startX, startY);
                subpathCount++;
                pendingStart = false;
            }
            subpaths[subpathCount - 1].AddPoint(x, y);
        }
        internal int SubpathCount() { return subpathCount; }
        internal Subpath GetSubpath(int index) { return subpaths[index]; }
        internal void FlushAll() { for (int i = 0; i < subpathCount; i++) subpaths[i].Flush(); }
    }
}
