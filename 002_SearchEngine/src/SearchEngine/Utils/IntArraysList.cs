using System.Collections.Generic;

namespace Zallavio.SearchEngine.Utils
{
    public class IntArraysList : List<int[]>
    {
        public IntArraysList() : base()
        {

        }
        /// <summary>
        /// creates arrays of int lists with capacity to speed up performance
        /// </summary>
        /// <param name="c">Capacity of list</param>
        public IntArraysList(int c) : base(c)
        {

        }
    }
}
