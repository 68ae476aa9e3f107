/*
 * Both methods throw InvalidOperationException with a table message instead of returning, so every
 * call fails.
 */
using System;
using StringTable;
using Support;

namespace Encodings
{
	class EncodingFactory
	{
		internal int GetCodeSpaceCount()
		{
			throw new InvalidOperationException(StringLookup.GetString(462415331 ^ 462386295));
		}

		internal ConstantsHolder CreateHolder(int index)
		{
			throw new InvalidOperationException(StringLookup.GetString(-1711749350 ^ -1711778162));
		}
	}
}
