using System;
using System.Collections.Generic;
using Zallavio.SearchEngine;

namespace Zallavio.SearchEngine.Web.AjaxService
{
    /// <summary>
    /// Class wrapper for a search cloud result.
    /// </summary>
    public class SearchCloudWrapper
    {
        private List<AutoCompletePopularSearchHelper.QueryTally> _Items;
        /// <summary>
        /// List of Query/Tally pairs.
        /// </summary>
        public List<AutoCompletePopularSearchHelper.QueryTally> Items
        {
            get { return _Items; }
            set { _Items = value; }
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

    }
}
