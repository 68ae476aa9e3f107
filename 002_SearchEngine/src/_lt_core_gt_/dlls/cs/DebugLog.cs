/*
 * Debug logging entry points; every method body here is empty.
 */
namespace Zallavio.Text.PDF.Accurate{
	internal class DebugLog
	{

		internal static void WriteMesg(string mesg)
		{
		}

		internal static void Clean()
		{
		}

		internal static void Close()
		{
		}

	}
}
