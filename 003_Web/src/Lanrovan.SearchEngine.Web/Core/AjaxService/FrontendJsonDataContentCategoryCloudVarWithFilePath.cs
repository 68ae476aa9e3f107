/*
 * Supplies the attribute maps that XmlConfigWriter writes for primary and secondary entries. The
 * primary map holds the parent id, the child value, the display value and one fixed constant under
 * four transformed keys. The secondary map holds the id and the content.
 */
using KeyedTransform;

namespace SearchConfigProviders
{
    internal class SearchWebConfigWriter : ConfigWriters.XmlConfigWriter
    {      

        protected override System.Collections.Generic.Dictionary<string, string> BuildPrimaryValues(string parentID, string childValue, string displayValue)
        {
         
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();

            // Each key comes from KeyedByteTransform.BZMrALqnAu applied to an integer expression.
            // The base class turns every pair into one attribute on a newly appended element, in
            // dictionary enumeration order.
            dict[KeyedByteTransform.BZMrALqnAu(1289327875 ^ 1289330073)] = parentID;
            dict[KeyedByteTransform.BZMrALqnAu(-1987857959 ^ -1987856001)] = childValue;
            dict[KeyedByteTransform.BZMrALqnAu(-1987857959 ^ -1987856021)] = displayValue;
            // The value stored under this key is fixed and does not depend on any argument.
            dict[KeyedByteTransform.BZMrALqnAu(unchecked(-(844531160)) ^ -844533098)] = KeyedByteTransform.BZMrALqnAu(~-1314708287 ^ 1314706412);
            return dict;
        }

        protected override System.Collections.Generic.Dictionary<string, string> BuildSecondaryValues(string id, string content)
        {
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
            dict[KeyedByteTransform.BZMrALqnAu(2093417933 ^ 2093419821)] = id;
            dict[KeyedByteTransform.BZMrALqnAu(unchecked(322296827 - 1243798460) ^ -921499495)] = content;
            return dict;
        }
    }
}
