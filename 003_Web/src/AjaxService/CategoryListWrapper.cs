/*
 * Carries the category data for an AJAX response: content and location categories as
 * StringAndIDWrapper lists, an enabled flag and an exception message string. The flag is set once
 * from the license level when the object is built.
 */
namespace Zallavio.SearchEngine.Web.AjaxService
{
    public class CategoryListWrapper
    {
        private bool categoriesEnabled;
        private System.Collections.Generic.List<StringAndIDWrapper> contentCategories;
        private System.Collections.Generic.List<StringAndIDWrapper> locationCategories;
        private string exception;

        public CategoryListWrapper()
        {
            // The flag is true only when LicenseLevel reports LicenseType.Full. Callers can still
            // overwrite it through the CategoriesEnabled setter.
            LicenseLevel level = new LicenseLevel();
            categoriesEnabled = level.Level == LicenseType.Full;
        }
        
        public bool CategoriesEnabled
        {
            get { return categoriesEnabled; }
            set { categoriesEnabled = value; }
        }

        public System.Collections.Generic.List<StringAndIDWrapper> ContentCategories
        {
            get { return contentCategories; }
            set { contentCategories = value; }
        }
        
        public System.Collections.Generic.List<StringAndIDWrapper> LocationCategories
        {
            get { return locationCategories; }
            set { locationCategories = value; }
        }        

        public string Exception
        {
            get { return exception; }
            set { exception = value; }
        }
    }
}
