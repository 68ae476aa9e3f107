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

        public string LocationName { get; set; }

        public string[] ContentNames { get; set; }

        public string[] SecurityGroupNames { get; set; }

        public FilterCollection Filters { get; set; }

        public SortBy SortBy { get; set; }
    }
}
