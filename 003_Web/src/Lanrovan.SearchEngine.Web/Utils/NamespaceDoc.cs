/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace Zallavio.SearchEngine.Web
{
	class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}
	}
}
