using System;
using System.Reflection;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>Labels of a source type's fields; a null label means the field is not used.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceFieldsAttribute : Attribute
    {
        public string LocationText { get; set; }
        public string LocationDefaultValue { get; set; }
        public string QueryText { get; set; }
        public string UniqueText { get; set; }
        public string ResultURLText { get; set; }
        /// <summary>Whether the type has extension data to edit (see IndexableSourceRecord.GetExtensionData).</summary>
        public bool MoreOptions { get; set; }

        public static IndexableSourceFieldsAttribute GetAttribute(SourceType type)
        {
            return Get<IndexableSourceFieldsAttribute>(type) ?? new IndexableSourceFieldsAttribute();
        }

        internal static T Get<T>(SourceType type) where T : Attribute
        {
            FieldInfo field = typeof(SourceType).GetField(type.ToString());
            return field == null ? null : (T)Attribute.GetCustomAttribute(field, typeof(T));
        }
    }

    /// <summary>Help texts of a source type's fields.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceFieldHelpAttribute : Attribute
    {
        public string LocationHelp { get; set; } = "";
        public string QueryHelp { get; set; } = "";
        public string UniqueHelp { get; set; } = "";
        public string ResultURLHelp { get; set; } = "";

        public static IndexableSourceFieldHelpAttribute GetAttribute(SourceType type)
        {
            return IndexableSourceFieldsAttribute.Get<IndexableSourceFieldHelpAttribute>(type) ?? new IndexableSourceFieldHelpAttribute();
        }
    }

    /// <summary>Whether records of a source type are saved (and offered when adding a source); true unless marked.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceRecordPersistenceAttribute : Attribute
    {
        public IndexableSourceRecordPersistenceAttribute(bool isPersisted)
        {
            IsPersisted = isPersisted;
        }

        public bool IsPersisted { get; }

        public static IndexableSourceRecordPersistenceAttribute GetAttribute(SourceType type)
        {
            return IndexableSourceFieldsAttribute.Get<IndexableSourceRecordPersistenceAttribute>(type) ?? new IndexableSourceRecordPersistenceAttribute(true);
        }
    }
}
