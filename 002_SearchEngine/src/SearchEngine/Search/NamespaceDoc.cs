namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Dummy class to store namespace summary for Resharper Intellisense
    /// </summary>
    internal class NamespaceDoc
    {
        public NamespaceDoc()
        {
        }
    }
}
