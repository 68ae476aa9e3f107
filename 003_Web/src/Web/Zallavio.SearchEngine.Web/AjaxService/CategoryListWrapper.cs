using System;
using System.Collections.Generic;
using Zallavio.SearchEngine;


namespace Zallavio.SearchEngine.Web.AjaxService
{
    /// <summary>
    /// This class wraps a category list, to make it JSON-serializable.
    /// </summary>
    public class CategoryListWrapper
    {
        private Boolean _categoriesEnabled;
        private List<StringAndIDWrapper> _ContentCategories;
        private List<StringAndIDWrapper> _LocationCategories;

        /// <summary>
        /// Whether categories are enabled or not (in the licensing level)
        /// </summary>
        public Boolean CategoriesEnabled
        {
            get { return _categoriesEnabled; }
            set { _categoriesEnabled = value; }
        }

        /// <summary>
        /// List of content categories
        /// </summary>
        public List<StringAndIDWrapper> ContentCategories
        {
            get { return _ContentCategories; }
            set { _ContentCategories = value; }
        }

        /// <summary>
        /// List of location categories
        /// </summary>
        public List<StringAndIDWrapper> LocationCategories
        {
            get { return _LocationCategories; }
            set { _LocationCategories = value; }
        }

        private string _Exception;
        /// <summary>
        /// Stacktrace of any exception that was thrown
        /// </summary>
        public string Exception
        {
            get { return _Exception; }
            set { _Exception = value; }
        }

        public CategoryListWrapper()
        {
            LicenseLevel licenseLevel = new LicenseLevel();
            _categoriesEnabled = (licenseLevel.Level == LicenseType.Enterprise);
        }

    }
}
