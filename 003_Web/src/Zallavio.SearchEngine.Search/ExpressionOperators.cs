namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// A pair of words used as the AND and OR operators of search expressions (e.g. in another language)
    /// </summary>
    public class ExpressionOperators
    {
        private string and;
        private string or;

        public ExpressionOperators(string and, string or)
        {
            this.and = and;
            this.or = or;
        }

        public string AND
        {
            get { return and; }
        }

        public string OR
        {
            get { return or; }
        }
    }
}
