/*
 * Holds thirty-two integer components in one per-instance array.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal class GfxColor
    {
        public int[] c = new int[32];
    }
}
