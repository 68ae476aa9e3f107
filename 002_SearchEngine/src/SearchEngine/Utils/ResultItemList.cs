using Zallavio.SearchEngine.Search;
using System.Collections.Generic;

namespace Zallavio.SearchEngine.Utils
{
    public class ResultItemList : List<ResultItem>
    {
        public ResultItemList() : base()
        {

        }

        /// <summary>
        /// creates search result list with capacity to speed up performance
        /// </summary>
        /// <param name="c"></param>
        public ResultItemList(int c) : base(c)
        {

        }
    }
}
