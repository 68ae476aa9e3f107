/*
 * Holds a uint code, an int length and an eight-slot int buffer.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal class CharCodeToUnicodeString
    {

        internal uint c;
        internal int len;
        internal int[] u = new int[8];


    }
}
