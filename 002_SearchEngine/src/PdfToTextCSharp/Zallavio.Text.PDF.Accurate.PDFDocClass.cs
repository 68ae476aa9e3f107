using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class PDFDoc
    {
        //------------------------------------------------------------------------
        // PDFDoc
        //------------------------------------------------------------------------
    }
}
