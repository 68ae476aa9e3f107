namespace Zallavio.SearchEngine.Search
{
    /// <summary>How much of each document record is loaded when documents are read from the index.</summary>
    public enum FilterLoadLevel
    {
        /// <summary>The whole record.</summary>
        Everything,
        /// <summary>Only id, URL and category assignments.</summary>
        DocIdUrlCategories,
        /// <summary>The search service's name for <see cref="Everything"/>.</summary>
        all = Everything,
        /// <summary>The search service's name for <see cref="DocIdUrlCategories"/>.</summary>
        OnlyCategories = DocIdUrlCategories
    }
}
