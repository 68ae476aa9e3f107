/*
 * Targets the system.webServer section with its handlers and modules lists. Each handler and
 * module entry written here carries preCondition integratedMode, and handlers also get a name
 * attribute derived from their path.
 */
using System.Collections.Generic;
using System.Xml;

namespace Zallavio.SearchEngine.Web.Design.WebConfig
{
    class IIS7XmlAction : XmlAction
    {
        public IIS7XmlAction(XmlDocument configuration)
            : base(configuration, "system.webServer", "handlers", "modules")
        {
        }

        /// <summary>
        /// Runs the base removal and insertion, then sets the validation attribute again;
        /// EnsureAttribute overwrites the same value, so repeating it changes nothing.
        /// </summary>
        internal override void AddModule(string name, string type)
        {
            base.AddModule(name, type);
            EnsureValidationElement();

        }

        protected override Dictionary<string, string> GetNewHandlerAttributes(string path, string type, string verb)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // GetNameFromPath turns searchEngine.ashx into searchEngine_ashx.
            result["name"] = GetNameFromPath(path); // Name is required for IIS 7 handlers
            result["verb"] = verb;
            result["preCondition"] = "integratedMode";
            result["path"] = path;
            result["type"] = type;
            return result;
        }
        protected override Dictionary<string, string> GetNewModuleAttributes(string name, string type)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result["name"] = name;
            result["preCondition"] = "integratedMode";
            result["type"] = type;
            return result;
        }

    }
}
