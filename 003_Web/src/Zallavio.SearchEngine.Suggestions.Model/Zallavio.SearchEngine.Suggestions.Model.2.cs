using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Suggestions
{
    public partial class SearchSuggestionsModel
    {
        /// <summary>
        /// Checks the spelling of each word of the group and of its subgroups (wildcards are not words)
        /// </summary>
        private void FindCorrectElementRecursive(GroupElement group)
        {
            foreach (Element element in group.Children)
            {
                if (element is GroupElement)
                    FindCorrectElementRecursive((GroupElement)element);
                else if (!((WordElement)element).IsWildcard)
                    CheckElementSpelling(((WordElement)element).Content);
            }
        }
    }
}
