namespace Zallavio.Text.PDF.Accurate
{
    internal partial class Outline
    {
        //------------------------------------------------------------------------
        // Outline
        //------------------------------------------------------------------------

        public Outline(PdfObject o, XRef xref)
        {
        }
    }
}
