/*
 * Configures the classic system.web section of an XML configuration document. The base XmlAction
 * does all the editing; this subclass only supplies the section names httpHandlers and httpModules
 * and the attributes written onto each new add element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Zallavio.SearchEngine.Web.Design.WebConfig
{
    class IIS6XmlAction : XmlAction
    {
        public IIS6XmlAction(XmlDocument configuration)
            : base(configuration, "system.web", "httpHandlers", "httpModules")
        { }

        protected override Dictionary<string, string> GetNewHandlerAttributes(string path, string type, string verb)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result["path"] = path;
            result["type"] = type;
            result["verb"] = verb;
            result["validate"] = "false"; // Validate stops the Handler from being loaded until it is required.
            return result;
        }
        /// <summary>
        /// Module entries here carry only name and type, appended in that order.
        /// </summary>
        protected override Dictionary<string, string> GetNewModuleAttributes(string name, string type)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result["name"] = name;
            result["type"] = type;
            return result;
        }
    }
}
