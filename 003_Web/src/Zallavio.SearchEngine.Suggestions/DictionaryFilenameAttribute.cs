/*
 * Attaches a dictionary file name to an enum field, and finds that name for a LanguageType value
 * by reflecting on the enum field with the same name.
 */
using System;

namespace Zallavio.SearchEngine.Suggestions
{
    /// <summary>
    /// Names the dictionary file of a LanguageType
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DictionaryFilenameAttribute : Attribute
    {
        private string filename;

        public DictionaryFilenameAttribute(string filename)
        {
            this.filename = filename;
        }

        public string Filename
        {
            get { return filename; }
        }

        public static DictionaryFilenameAttribute GetAttribute(LanguageType languageType)
        {
            // Returns null when the field carries no such attribute.
            return (DictionaryFilenameAttribute)Attribute.GetCustomAttribute(typeof(LanguageType).GetField(languageType.ToString()), typeof(DictionaryFilenameAttribute));
        }
    }
}
