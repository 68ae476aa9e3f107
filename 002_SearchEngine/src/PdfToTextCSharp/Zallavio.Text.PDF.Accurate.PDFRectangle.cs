/*
 * Holds a rectangle as two corner points in page units; for boxes it reads, PageAttrs keeps x1 <=
 * x2 and y1 <= y2.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PDFRectangle
    {
        //------------------------------------------------------------------------
        // PDFRectangle
        //------------------------------------------------------------------------

        public double x1;
        public double y1;
        public double x2;
        public double y2;

        public PDFRectangle()
        {
            x2 = y2 = x1 = y1 = 0;
        }
        public PDFRectangle(double x1A, double y1A, double x2A, double y2A)
        {
            x1 = x1A;
            y1 = y1A;
            x2 = x2A;
            y2 = y2A;
        }

        private bool isValid()
        {
            // All four coordinates being zero counts as unset, which matches the zeroed default
            // crop box.
            return x1 != 0 || y1 != 0 || x2 != 0 || y2 != 0;
        }
    }
}
