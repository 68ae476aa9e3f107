/*
 * Holds a fixed array of 32 integers, zeroed when constructed.
 */
namespace Buffers
{
    internal class BitBuffer
    {
        public int[] Bits;

        public BitBuffer()
        {
            Bits = new int[32];
        }
    }

}
