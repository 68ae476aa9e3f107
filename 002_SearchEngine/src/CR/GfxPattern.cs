/*
 * Pattern type returned by GfxResources.lookupPattern, declaring copy and finalize members.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal class GfxPattern
    {
        internal GfxPattern copy()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }

        internal void finalize()
        {
            throw new System.InvalidOperationException("The method or operation is not implemented.");
        }
    }
}
