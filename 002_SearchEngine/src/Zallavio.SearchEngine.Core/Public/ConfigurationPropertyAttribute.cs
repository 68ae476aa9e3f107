using System;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// Marks a property that is saved in configuration.xml (or in a source's extension data) and shown by the editors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigurationPropertyAttribute : Attribute
    {
        public ConfigurationPropertyAttribute(string category)
        {
            Category = category;
        }

        /// <summary>Group the editor shows the property in.</summary>
        public string Category { get; }
        public string HelpText { get; set; }
        public string Note { get; set; }
        /// <summary>The value is stored encrypted (see Utils.SSTCryptographer) and edited as a password.</summary>
        public bool IsPassword { get; set; }
        /// <summary>Type of the values of a Hashtable property.</summary>
        public Type ChildType { get; set; }
        public string KeyAttributeName { get; set; } = "Key";
        public string ValueAttributeName { get; set; } = "Value";
    }
}
