/*
 * Holds two strings as one value, kept in constructor argument order.
 */
using System.Web;

namespace StringPairs
{
    //a pair of strings
	internal struct NamePair
	{
		public string First;
        public string Second;

        public NamePair(string puid, string usid)
		{
			First = puid;
			Second = usid;        
		}
    }
}
