/*
 * A value type pairing an integer code u with a name string.
 */
namespace Zallavio.Text.PDF.Accurate
{
	struct NameToUnicodeTab
	{
		internal int u;
		internal string name;

		public NameToUnicodeTab(int u, string name)
		{
			this.u = u;
			this.name = name;
		}
	}
}
