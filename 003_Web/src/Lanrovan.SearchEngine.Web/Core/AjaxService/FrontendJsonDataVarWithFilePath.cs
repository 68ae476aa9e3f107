/*
 * Maintains category entries inside an XmlDocument supplied at construction. Save and
 * SaveSecondary each delete existing matches, ask the subclass for an attribute map, and append a
 * new element with those attributes under a path built from the start node and a category name.
 * CreateNodePath walks slash-separated segments and appends any missing element, so writes do not
 * depend on parent elements already existing. Lookups and removals build an XPath predicate from a
 * key/value map through BuildXPathFilter. Every append also stamps a marker attribute at a fixed
 * path, and a primary save adds a default entry if none exists.
 */
using KeyedTransform;

namespace ConfigWriters
{
    /// <summary>
    /// Subclasses supply only the two attribute maps. Element paths, removal, the default entry and
    /// the marker are handled here and shared by all of them.
    /// </summary>
    internal abstract class XmlConfigWriter
    {
        private System.Xml.XmlDocument document;
        private string primaryCategoryName;
        private string secondaryCategoryName;
        private string startNode;
        /// <summary>
        /// Returns the name/value pairs for one primary entry; each pair becomes one attribute on
        /// the new element.
        /// </summary>
        protected abstract System.Collections.Generic.Dictionary<string, string> BuildPrimaryValues(string parentId, string childValue, string displayValue);
        protected abstract System.Collections.Generic.Dictionary<string, string> BuildSecondaryValues(string id, string content);
        /// <summary>
        /// The arguments are stored as given, with no null checks. The document is kept by
        /// reference, so every change made here lands in the caller's XmlDocument.
        /// </summary>
        public XmlConfigWriter(System.Xml.XmlDocument doc, string startNode, string categoryElementName, string categoryValueElementName)
        {
            this.startNode = startNode;
            primaryCategoryName = categoryElementName;
            secondaryCategoryName = categoryValueElementName;
            document = doc;
        }

        /// <summary>
        /// Removal by parentId happens before the append, so the element just added can never be
        /// deleted by it. EnsureDefaultEntry runs last, so the default exists after the very first
        /// primary save.
        /// </summary>
        public void Save(string parentId,string childValue, string displayValue)
        {
            RemovePrimaryEntry(parentId);
            System.Collections.Generic.Dictionary<string, string> dict = BuildPrimaryValues(parentId, childValue, displayValue);
            UpdateChildNodeInCategory(PrimaryCategoryName, dict);
            EnsureDefaultEntry();
        }

        /// <summary>
        /// Removal here is keyed on content, not on id, and happens before the append. The method
        /// is virtual so a subclass can add steps after the base save.
        /// </summary>
        internal virtual void SaveSecondary(string id, string content)
        {
            RemoveSecondaryEntry(content);
            System.Collections.Generic.Dictionary<string, string> dict = BuildSecondaryValues(id, content);
            UpdateChildNodeInCategory(SecondaryCategoryName, dict);
        }    

        /// <summary>
        /// Builds the path from the start node and a fixed segment when it is missing. The default
        /// element, with its two fixed attributes, is appended only when a fixed child query finds
        /// nothing, so repeated calls add it just once.
        /// </summary>
        private void EnsureDefaultEntry()
        {
            System.Xml.XmlNode typeNode = CreateNodePath(Document, string.Format(KeyedByteTransform.BZMrALqnAu(-621035348 ^ -621032994), StartNode, KeyedByteTransform.BZMrALqnAu(-2131819248 ^ -271438782 ^ 1866277102)));
            if (typeNode.SelectSingleNode(KeyedByteTransform.BZMrALqnAu(-747001166 ^ -747003032)) == null)
            {
                System.Xml.XmlElement defElement = Document.CreateElement(KeyedByteTransform.BZMrALqnAu(unchecked(-(-1418520388)) ^ 1418521944));
                typeNode.AppendChild(defElement);
                CreateAttribute(Document, defElement, KeyedByteTransform.BZMrALqnAu(1022690418 ^ 1022692956), KeyedByteTransform.BZMrALqnAu(1705407416 ^ 1705409018));
                CreateAttribute(Document, defElement, KeyedByteTransform.BZMrALqnAu(-132218704 << 3 ^ -1057746984), KeyedByteTransform.BZMrALqnAu(-852134119 ^ -852132497));
            }
        }

        /// <summary>
        /// Always appends a new element and never updates an existing one, so callers must remove
        /// old matches first, as Save and SaveSecondary do. The marker attribute is refreshed after
        /// each append.
        /// </summary>
        private void UpdateChildNodeInCategory(string categoryName, System.Collections.Generic.Dictionary<string, string> valuesToUpdate)
        {
            System.Xml.XmlNode typeNode = CreateNodePath(Document, string.Format(KeyedByteTransform.BZMrALqnAu(875376778 << 1 ^ 1750756240), StartNode, categoryName));
            System.Xml.XmlElement element = Document.CreateElement(KeyedByteTransform.BZMrALqnAu(2119781141 ^ 2119778721));
            typeNode.AppendChild(element);

            foreach (string key in valuesToUpdate.Keys)
            {
                CreateAttribute(Document, element, key, valuesToUpdate[key]);                
            }            
            UpdateMarkerAttribute();
        }

        /// <summary>
        /// Overwrites the value when the attribute already exists, so a repeated key never yields a
        /// second attribute with the same name.
        /// </summary>
        private void CreateAttribute(System.Xml.XmlDocument doc, System.Xml.XmlNode element, string key, string value)
        {
            if (element.Attributes[key] == null)
            {
                System.Xml.XmlAttribute attr = doc.CreateAttribute(key);
                attr.Value = value;
                element.Attributes.Append(attr);
            }
            else
            {
                element.Attributes[key].Value = value;
            }
        }

        
        /// <summary>
        /// Drops one leading and one trailing character when they match fixed strings, then splits
        /// the rest on '/'. It descends from the document, selecting each segment as a child and
        /// creating it when absent. For example, for root/a/b with only root present, it appends a
        /// under root, then b under a, and returns b.
        /// </summary>
        private System.Xml.XmlNode CreateNodePath(System.Xml.XmlDocument doc, string xpath)
        {
            if (xpath.StartsWith(KeyedByteTransform.BZMrALqnAu(2018377172 ^ 2018377048)))
                xpath = xpath.Substring(1);

            if (xpath.EndsWith(KeyedByteTransform.BZMrALqnAu(-1776986223 ^ -1776986339)))
                xpath = xpath.Substring(0, xpath.Length - 1);

            string[] aryNodes = xpath.Split(new char[] { '/' });
            // Starting at the document node means the first segment selects or creates the
            // document's root element.
            System.Xml.XmlNode objNode = doc;

            foreach (string strNodeName in aryNodes)
            {
                // SelectSingleNode returns the first match, so when several siblings share a name
                // the walk continues under the first one.
                System.Xml.XmlElement objTempNode = (System.Xml.XmlElement)objNode.SelectSingleNode(strNodeName);

                if (objTempNode == null)
                {
                    objTempNode = doc.CreateElement(strNodeName);
                    objNode.AppendChild(objTempNode);
                }

                objNode = objTempNode;
            }

            return objNode;
        }


        /// <summary>
        /// Creates the fixed path if needed and sets a fixed attribute value on it. It is protected
        /// so subclasses can call it directly, as ExtendedConfigWriter does.
        /// </summary>
        protected void UpdateMarkerAttribute()
        {
            System.Xml.XmlNode node = CreateNodePath(Document, KeyedByteTransform.BZMrALqnAu(-1263151811 ^ -1263149181));
            CreateAttribute(Document, node, KeyedByteTransform.BZMrALqnAu(1740115430 ^ 1740113648), KeyedByteTransform.BZMrALqnAu(~-1805096931 ^ 1805098800));
        }

        private System.Xml.XmlNode GetPrimaryCategoryNode(System.Xml.XmlDocument doc, bool createNode)
        {
            return GetNode(doc, createNode, PrimaryCategoryName);
        }

        private System.Xml.XmlNode GetSecondaryCategoryNode(System.Xml.XmlDocument doc, bool createNode)
        {
            return GetNode(doc, createNode, SecondaryCategoryName);
        }

        /// <summary>
        /// For example, a.b becomes a_b. A null parentID makes Replace throw a
        /// NullReferenceException.
        /// </summary>
        protected static string ReplaceDotsWithUnderscores(string parentID)
        {        
            return parentID.Replace('.', '_');
        }

        /// <summary>
        /// With createNode false this only queries, returning null when the start node/category
        /// path is absent. With true, CreateNodePath builds the path before the select.
        /// </summary>
        private System.Xml.XmlNode GetNode(System.Xml.XmlDocument doc, bool createNode, string catName)
        {
            string xPath = string.Format(KeyedByteTransform.BZMrALqnAu(unchecked(266022217 + 2083543007) ^ -1945399380), StartNode, catName);
            if (createNode) CreateNodePath(doc, xPath);
            return doc.SelectSingleNode(xPath);
        }

        /// <summary>
        /// Produces one predicate string: a fixed opening, then one clause per map entry, then a
        /// fixed closing. Each clause is formatted with the key as argument {0} and the value as
        /// argument {1}, and useContentOrValue picks which of two clause templates is used.
        /// </summary>
        private string BuildXPathFilter(System.Collections.Generic.Dictionary<string, string> dict, bool useContentOrValue)
        {
            string attrName;
            System.Text.StringBuilder ans = new System.Text.StringBuilder();
            // first starts false and becomes true after the first clause, so the joiner is written
            // only between clauses. Every caller here passes a single entry, so no joiner is ever
            // written.
            bool first = false;
            ans.Append(KeyedByteTransform.BZMrALqnAu(943273959 ^ 943275143));

            if (useContentOrValue)
            {
                attrName = KeyedByteTransform.BZMrALqnAu(1858675400 << 2 ^ -1155235764);
            }
            else
            {
                attrName = KeyedByteTransform.BZMrALqnAu(1297463114 ^ -1840942051 ^ -552548105);
            }

            foreach (string key in dict.Keys)
            {
                if (first) ans.Append(KeyedByteTransform.BZMrALqnAu(2093417933 ^ 2093420149));
                ans.AppendFormat(attrName, key, dict[key]);
                first = true;
            }
            ans.Append(KeyedByteTransform.BZMrALqnAu(unchecked(266022217 + 2083543007) ^ -1945399570));

            return ans.ToString();
        }

        /// <summary>
        /// Returns false without creating anything when the primary category path is missing.
        /// Otherwise it tests for a child that matches a fixed template formatted with value.
        /// </summary>
        public bool HasPrimaryEntry(string value)
        {

            System.Xml.XmlNode node = GetPrimaryCategoryNode(Document, false);
            if (node == null)
            {
                return false;
            }
            return node.SelectSingleNode(string.Format(KeyedByteTransform.BZMrALqnAu(-2131819248 ^ -271438782 ^ 1866277534), value)) != null;
        }

        /// <summary>
        /// Uses the same template flag (true) as RemoveSecondaryEntry, and like HasPrimaryEntry it
        /// never creates nodes.
        /// </summary>
        internal bool HasSecondaryEntry(string content)
        {

            System.Xml.XmlNode node = GetSecondaryCategoryNode(Document, false);
            if (node == null)
            {
                return false;
            }
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
            dict[KeyedByteTransform.BZMrALqnAu(-1192268217 ^ -1192270111)] = content;
            return node.SelectSingleNode(BuildXPathFilter(dict, true)) != null;
        }

        private void RemovePrimaryEntry(string parentId)
        {
            // Primary removal uses the second clause template (false), while secondary removal
            // uses the first (true).
            RemoveNode(Document, PrimaryCategoryName, KeyedByteTransform.BZMrALqnAu(-1762145051 ^ 365555281 ^ -2093077970), parentId, false);
        }

        private void RemoveSecondaryEntry(string content)
        {
            RemoveNode(Document, SecondaryCategoryName, KeyedByteTransform.BZMrALqnAu(368363382 << 3 ^ -1348062442), content, true);
        }

        /// <summary>
        /// Does nothing when the category path does not exist. Otherwise every node matched by the
        /// one-entry filter is detached through its own ParentNode.
        /// </summary>
        private void RemoveNode(System.Xml.XmlDocument doc, string catNode, string xPathIndex, string xPathValue, bool useVS)
        {
            System.Collections.Generic.Dictionary<string, string> newItem = new System.Collections.Generic.Dictionary<string, string>();
            newItem[xPathIndex] = xPathValue;
            string xpath = BuildXPathFilter(newItem, useVS);
            System.Xml.XmlNode node = GetNode(doc, false, catNode);
            if (node != null)
            {
                System.Xml.XmlNodeList list = node.SelectNodes(xpath);
                if (list.Count > 0)
                {
                    foreach (System.Xml.XmlNode n in list)
                    {
                        n.ParentNode.RemoveChild(n);
                    }
                }
            }
        }

        /// <summary>
        /// These read-only accessors expose values fixed in the constructor; no member changes them
        /// afterward.
        /// </summary>
        private System.Xml.XmlDocument Document
        {
            get { return document; }
        }

        private string PrimaryCategoryName
        {
            get { return primaryCategoryName; }
        }

        private string SecondaryCategoryName
        {
            get { return secondaryCategoryName; }
        }

        private string StartNode
        {
            get { return startNode; }
        }
    }
}
