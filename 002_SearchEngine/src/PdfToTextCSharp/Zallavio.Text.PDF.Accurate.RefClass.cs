/*
 * Pairs an object number with its generation number, the key XRef.fetch uses to load an indirect
 * object.
 */
namespace Zallavio.Text.PDF.Accurate
{
    //------------------------------------------------------------------------
    // Ref
    //------------------------------------------------------------------------
    internal partial class Ref
    {
        public int num; // object number
        public int gen; // object generation number
        public Ref()
        {
        }
    }
}
