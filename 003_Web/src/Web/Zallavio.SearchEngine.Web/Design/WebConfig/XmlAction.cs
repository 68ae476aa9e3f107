/*
 * Edits an in-memory XmlDocument holding a web configuration, adding or replacing add entries
 * under /configuration/{webSection}/{section}. Subclasses pass the section names to the
 * constructor and build the attribute sets for new entries. AddHandler and AddModule first remove
 * matching entries, then create any missing element path, append the new entry and turn off
 * integrated-mode validation under system.webServer. Nothing is saved here; the caller owns the
 * document and must persist it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Zallavio.SearchEngine.Web.Design.WebConfig
{
    abstract class XmlAction
    {
        private XmlDocument _document;
        private string _handlersSection;
        private string _modulesSection;
        private string _webSection;

        /// <summary>
        /// The dictionary's enumeration order is the order in which attributes are appended to the
        /// new element.
        /// </summary>
        protected abstract Dictionary<string, string> GetNewHandlerAttributes(string path, string type, string verb);
        protected abstract Dictionary<string, string> GetNewModuleAttributes(string name, string type);

        public XmlAction(XmlDocument document, string webSection, string handlersSection, string modulesSection)
        {
            _webSection = webSection;
            _handlersSection = handlersSection;
            _modulesSection = modulesSection;
            _document = document;
        }

        /// <summary>
        /// Removing by path first means calling twice with the same path leaves a single entry
        /// holding the latest type and verb.
        /// </summary>
        public void AddHandler(string path, string type, string verb)
        {
            RemoveHandler(path);

            Dictionary<string, string> attributes = GetNewHandlerAttributes(path, type, verb);
            AddNode(HandlersSection, attributes);

            AddMimeMap();
        }
        /// <summary>
        /// Virtual so a subclass can add steps after the base insertion. RemoveModule matches by
        /// prefix, so every module whose type begins with the given type is dropped, e.g. type
        /// "A.B, Asm" also removes "A.B, Asm, Version=2".
        /// </summary>
        internal virtual void AddModule(string name, string type)
        {
            RemoveModule(type);

            Dictionary<string, string> attributes = GetNewModuleAttributes(name, type);
            AddNode(ModulesSection, attributes);
        }

        private void AddMimeMap()
        {
            // Only placeholder {1} is used, so the path is always
            // /configuration/system.webServer/staticContent whatever WebSection holds.
            XmlNode staticContentSection = EnsureElementPathExists(Document, string.Format("/configuration/system.webServer/{1}", WebSection, "staticContent"));

            // The .ashx mapping is added once; an existing mimeMap for .ashx is left unchanged.
            if (staticContentSection.SelectSingleNode("mimeMap[@fileExtension='.ashx']") == null)
            {
                XmlElement mimeMapElement = Document.CreateElement("mimeMap");
                staticContentSection.AppendChild(mimeMapElement);
                EnsureAttribute(Document, mimeMapElement, "mimeType", "text/html");
                EnsureAttribute(Document, mimeMapElement, "fileExtension", ".ashx");

            }
        }
        private void AddNode(string section, Dictionary<string, string> attributes)
        {
            // Each call appends a fresh add element and never reuses one, so duplicates are
            // avoided only by the removal done before it.
            XmlNode handlersSection = EnsureElementPathExists(Document, string.Format("/configuration/{0}/{1}", WebSection, section));

            XmlElement addElement = Document.CreateElement("add");
            handlersSection.AppendChild(addElement);

            foreach (string attribute in attributes.Keys)
            {
                EnsureAttribute(Document, addElement, attribute, attributes[attribute]);
            }

            // Runs for every added node, including entries under system.web.
            EnsureValidationElement();
        }
        /// <summary>
        /// Creates the attribute if absent, otherwise overwrites its value, so repeated calls leave
        /// one attribute with the last value.
        /// </summary>
        private void EnsureAttribute(XmlDocument document, XmlNode addElement, string attributeName, string attributeValue)
        {
            if (addElement.Attributes[attributeName] == null)
            {
                XmlAttribute attribute = document.CreateAttribute(attributeName);
                attribute.Value = attributeValue;
                addElement.Attributes.Append(attribute);
            }
            else
            {
                addElement.Attributes[attributeName].Value = attributeValue;
            }
        }
        /// <summary>
        /// Strips one leading and one trailing slash, then walks the names from the document root,
        /// creating each missing child. For "/configuration/system.webServer/validation" the
        /// segments are configuration, system.webServer and validation, and the validation element
        /// is returned. Each segment is evaluated as a relative XPath from the current node and the
        /// first match is cast to XmlElement.
        /// </summary>
        private XmlNode EnsureElementPathExists(XmlDocument document, string absoluteXPath)
        {
            if (absoluteXPath.StartsWith("/"))
            {
                absoluteXPath = absoluteXPath.Substring(1);
            }
            if (absoluteXPath.EndsWith("/"))
            {
                absoluteXPath = absoluteXPath.Substring(0, absoluteXPath.Length - 1);
            }
            string[] elementNames = absoluteXPath.Split('/');

            XmlNode parentNode = ((XmlNode)document);

            foreach (string elementName in elementNames)
            {
                XmlElement node = (XmlElement)parentNode.SelectSingleNode(elementName);
                if (node == null)
                {
                    node = document.CreateElement(elementName);
                    parentNode.AppendChild(node);
                }
                parentNode = node;
            }
            return parentNode;
        }
        /// <summary>
        /// Rectify 500.19 Internal Server Error
        /// Received when this custom handler is added under IIS 7:
        ///    <add path="searchEngine.ashx" verb="*" type="Zallavio.SearchEngine.Web.AjaxService.AjaxController, Zallavio.SearchEngine.Web" preCondition="integratedMode" />
        /// Rectified by turning off validation of the integrated mode configuration.
        /// </summary>
        protected void EnsureValidationElement()
        {
            XmlNode validation = EnsureElementPathExists(Document, "/configuration/system.webServer/validation");
            EnsureAttribute(Document, validation, "validateIntegratedModeConfiguration", "false");
        }
        private XmlNode GetHandlersNode(XmlDocument document, bool createNonExistent)
        {
            return GetSectionNode(document, createNonExistent, HandlersSection);
        }
        private XmlNode GetModulesNode(XmlDocument document, bool createNonExistent)
        {
            return GetSectionNode(document, createNonExistent, ModulesSection);
        }

        /// <summary>
        /// Replaces every dot with an underscore, e.g. a.b.ashx becomes a_b_ashx.
        /// </summary>
        protected static string GetNameFromPath(string path)
        {
            return path.Replace('.', '_');
        }

        /// <summary>
        /// With createNonExistent false this returns null when the section is missing, which
        /// HandlerExists, ModuleExists and RemoveNode check before searching.
        /// </summary>
        private XmlNode GetSectionNode(XmlDocument document, bool createNonExistent, string sectionName)
        {
            string xPath = string.Format("/configuration/{0}/{1}", WebSection, sectionName);
            if (createNonExistent)
            {
                EnsureElementPathExists(document, xPath);
            }
            return document.SelectSingleNode(xPath);
        }
        private string GetXPath(Dictionary<string, string> attributes, bool useStartsWith)
        {

            string attributeXPath;
            StringBuilder sb = new StringBuilder();

            // firstLoop is false only before the first attribute, so the separator goes between
            // terms and never before the first.
            bool firstLoop = false;
            sb.Append("add[");
            if (useStartsWith)
            {
                attributeXPath = "starts-with(@{0}, '{1}')";
            }
            else
            {
                attributeXPath = "@{0}='{1}'";
            }
            foreach (string key in attributes.Keys)
            {

                if (firstLoop)
                {
                    sb.Append(" and ");
                }

                sb.AppendFormat(attributeXPath, key, attributes[key]);

                firstLoop = true;
            }

            sb.Append("]");
            return sb.ToString();
        }
        /// <summary>
        /// Matches type exactly, unlike ModuleExists, and creates nothing when the handlers section
        /// is absent.
        /// </summary>
        public bool HandlerExists(string type)
        {
            XmlNode handlersNode = GetHandlersNode(Document, false);
            if (handlersNode == null)
            {
                return false;
            }
            return handlersNode.SelectSingleNode(string.Format("add[@type='{0}']", type)) != null;
        }
        /// <summary>
        /// Uses the same prefix match on type as RemoveModule.
        /// </summary>
        internal bool ModuleExists(string type)
        {
            XmlNode modulesNode = GetModulesNode(Document, false);
            if (modulesNode == null)
            {
                return false;
            }

            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes["type"] = type;


            return modulesNode.SelectSingleNode(GetXPath(attributes, true)) != null;
        }

        /// <summary>
        /// Handlers are keyed by exact path, modules by type prefix.
        /// </summary>
        private void RemoveHandler(string path)
        {
            RemoveNode(Document, HandlersSection, "path", path, false);
        }
        private void RemoveModule(string type)
        {
            RemoveNode(Document, ModulesSection, "type", type, true);
        }
        private void RemoveNode(XmlDocument document, string section, string keyAttributeName, string keyAttributeValue, bool useStartsWith)
        {

            Dictionary<string, string> xpathValues = new Dictionary<string, string>();
            xpathValues[keyAttributeName] = keyAttributeValue;

            string xPath = GetXPath(xpathValues, useStartsWith);

            XmlNode sectionNode = GetSectionNode(document, false, section);

            if (sectionNode != null)
            {

                XmlNodeList nodes = sectionNode.SelectNodes(xPath);

                if (nodes.Count != 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        // Each match is removed through its own parent, which is the section node.
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
        }



        private XmlDocument Document
        {
            get { return _document; }
        }
        private string HandlersSection
        {
            get { return _handlersSection; }
        }
        private string ModulesSection
        {
            get { return _modulesSection; }
        }
        private string WebSection
        {
            get { return _webSection; }
        }
    }
}
