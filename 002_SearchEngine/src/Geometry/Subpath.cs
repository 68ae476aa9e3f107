/*
 * Stores one run of path points as parallel x, y and control-flag arrays that grow in 16-slot
 * steps. The constructor puts the start point at index 0. Later calls append straight points or
 * three-point curve segments after it, so count is always at least one.
 */
namespace Geometry {
    class Subpath {
        double[] xs;
        double[] ys;
        bool[] controlPoints;
        int count;
        int capacity;
        bool closed;
        public Subpath(double x, double y) {
            capacity = 16;
            xs = new double[capacity];
            ys = new double[capacity];
            controlPoints = new bool[capacity];
            count = 1;
            xs[0] = x; ys[0] = y; controlPoints[0] = false;
            closed = false;
        }
        /// <summary>
        /// Adds two control points flagged true, then an on-curve endpoint. From a fresh count of
        /// 1, indices 1 and 2 become control points and index 3 the endpoint, which leaves count at
        /// 4. One 16-slot growth always covers the three slots needed.
        /// </summary>
        internal void AddCurve(double x1, double y1, double x2, double y2, double x3, double y3) {
            if (count + 3 > capacity) {
                capacity += 16;
                xs = TextHelpers.ResizeDoubles(xs, capacity);
                ys = TextHelpers.ResizeDoubles(ys, capacity);
                controlPoints = TextHelpers.ResizeBools(controlPoints, capacity);
            }
            xs[count] = x1; ys[count] = y1;
            xs[count + 1] = x2; ys[count + 1] = y2;
            xs[count + 2] = x3; ys[count + 2] = y3;
            controlPoints[count] = controlPoints[count + 1] = true; controlPoints[count + 2] = false;
            count += 3;
        }
        internal void AddPoint(double x, double y) {
            if (count >= capacity) {
                capacity += 16;
                xs = TextHelpers.ResizeDoubles(xs, capacity);
                ys = TextHelpers.ResizeDoubles(ys, capacity);
                controlPoints = TextHelpers.ResizeBools(controlPoints, capacity);
            }
            xs[count] = x; ys[count] = y; controlPoints[count] = false; count++;
        }
        internal double LastX() { return xs[count - 1]; }
        internal double LastY() { return ys[count - 1]; }
        /// <summary>
        /// Appends a copy of the start point when the last point differs from it, so a closed
        /// subpath ends where it began.
        /// </summary>
        internal void Close() {
            if (xs[count - 1] != xs[0] || !(ys[count - 1] == ys[0])) 
                AddPoint(xs[0], ys[0]);
            closed = true;
        }
        internal int PointCount() { return count; }
        internal double GetX(int index) { return xs[index]; }
        internal double GetY(int index) { return ys[index]; }
        internal void Flush() { }
    }
}
