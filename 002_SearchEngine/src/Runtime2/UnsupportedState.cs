/*
 * Represents a state that supports neither copying nor releasing. Both methods always throw
 * InvalidOperationException with a message from the string table.
 */
using System;
using StringTable;

namespace Runtime2
{
    internal class UnsupportedState
    {
        internal UnsupportedState Copy()
        {
            throw new InvalidOperationException(StringLookup.GetString(-439110101 ^ -439146561));
        }

        internal void Release()
        {
            throw new InvalidOperationException(StringLookup.GetString(264028389 ^ 263999857));
        }
    }
}
