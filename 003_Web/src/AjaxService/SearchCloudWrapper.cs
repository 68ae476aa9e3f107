/*
 * Holds a search cloud response as a list of AutoCompletePopularSearchHelper.QueryTally items plus
 * an exception message string. Both are plain get/set properties with no checks.
 */
namespace Zallavio.SearchEngine.Web.AjaxService
{
    public class SearchCloudWrapper
    {
        private System.Collections.Generic.List<AutoCompletePopularSearchHelper.QueryTally> items;
        private string exception;
        
        public System.Collections.Generic.List<AutoCompletePopularSearchHelper.QueryTally> Items
        {
            get { return items; }
            set { items = value; }
        }

        public string Exception
        {
            get { return exception; }
            set { exception = value; }
        }
    }
}
