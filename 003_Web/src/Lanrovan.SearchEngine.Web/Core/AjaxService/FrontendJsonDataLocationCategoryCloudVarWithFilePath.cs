/*
 * A variant of XmlConfigWriter whose primary entries carry five attributes: the parent id twice
 * (once with dots replaced by underscores), the child value, the display value and a fixed
 * constant. Its secondary entries carry the id, the content and a fixed constant. Its secondary
 * save also refreshes the marker attribute after the base save finishes.
 */
using KeyedTransform;

namespace ConfigWriterExtensions
{
    internal class ExtendedConfigWriter : ConfigWriters.XmlConfigWriter
    {       
        internal override void SaveSecondary(string parentId, string childValue)
        {
            // The base save already calls UpdateMarkerAttribute through UpdateChildNodeInCategory.
            // The call below therefore rewrites the same attribute with the same fixed value.
            base.SaveSecondary(parentId, childValue);
            UpdateMarkerAttribute();                
        }
        protected override System.Collections.Generic.Dictionary<string, string> BuildPrimaryValues(string parentId, string childValue, string displayValue)
        {
         
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();

            // For example, a parent id of a.b.c is stored here as a_b_c, while the unmodified id
            // goes into a separate attribute further down.
            dict[KeyedByteTransform.BZMrALqnAu(1297463114 ^ -1840942051 ^ -552547401)] = ReplaceDotsWithUnderscores(parentId);
            dict[KeyedByteTransform.BZMrALqnAu(1705407416 ^ 1705409290)] = displayValue;
            dict[KeyedByteTransform.BZMrALqnAu(1413678485 << 6 ^ 281111670)] = KeyedByteTransform.BZMrALqnAu(943273959 ^ 943275701);
            dict[KeyedByteTransform.BZMrALqnAu(-715700229 ^ -715698335)] = parentId;
            dict[KeyedByteTransform.BZMrALqnAu(unchecked(1670729627 - -657990147) ^ -1966245576)] = childValue;
            return dict;
        }

        protected override System.Collections.Generic.Dictionary<string, string> BuildSecondaryValues(string id, string content)
        {
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
            dict[KeyedByteTransform.BZMrALqnAu(1653539409 ^ 1653541553)] = id;
            // Both the key and the value here are fixed, so every secondary entry gets the same
            // constant attribute.
            dict[KeyedByteTransform.BZMrALqnAu(-2054468477 >> 4 ^ -128401922)] = KeyedByteTransform.BZMrALqnAu(-806146003 << 1 ^ -1612289784);
            dict[KeyedByteTransform.BZMrALqnAu(-1021286169 ^ -1021288383)] = content;
            return dict;
        }
    }
}
