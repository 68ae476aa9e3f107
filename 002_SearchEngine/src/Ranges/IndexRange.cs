using BinaryReading;
using Diagnostics2;

namespace Ranges
{
	internal class IndexRange
	{
		internal int Low;

		internal int High;
	}
}
