/*
 * Stores the ScanRecord a RenderContext returns at construction, and Matches tests whether another
 * context returns that same record.
 */
namespace FillStyles
{
    internal class FillBinding
    {
        internal Data.Parsing.ScanRecord Brush;

        internal bool Matches( Rendering.RenderContext a)
        {
            return a.GetScanRecord() == Brush;
        }
        public FillBinding( Rendering.RenderContext a)
        {
            Brush = a.GetScanRecord();
        }
    }
}
