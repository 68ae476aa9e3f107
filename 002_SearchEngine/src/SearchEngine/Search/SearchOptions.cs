namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Restricts and orders a search: a location, content categories, security groups, filters and a sort.
    /// </summary>
    public class SearchOptions
    {
        public SearchOptions(string locationName, string[] contentNames, string[] securityGroupNames, FilterCollection filters, SortBy sortBy)
        {
            LocationName = locationName;
            ContentNames = contentNames;
            SecurityGroupNames = securityGroupNames;
            Filters = filters;
            SortBy = sortBy;
        }

        public string LocationName { get; }

        public string[] ContentNames { get; }

        public string[] SecurityGroupNames { get; }

        public FilterCollection Filters { get; }

        public SortBy SortBy { get; set; }
    }
}
