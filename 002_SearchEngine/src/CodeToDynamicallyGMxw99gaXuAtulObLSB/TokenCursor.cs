/*
 * Holds a token array and an offset into it, copied by value.
 */
using KG1jv3gXtD7jLHYoRvm;

namespace Cursors
{
    internal struct TokenCursor
    {
        internal Token[] Items;
		internal int Offset;

        public TokenCursor(Token[] a, int b)
        {
            Items = a;
            Offset = b;
        }
    }
}
