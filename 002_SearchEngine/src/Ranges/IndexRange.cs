/*
 * Pair of integer bounds; nothing keeps Low at or below High.
 */
using BinaryReading;

namespace Ranges
{
	internal class IndexRange
	{
		internal int Low;

		internal int High;
	}
}
