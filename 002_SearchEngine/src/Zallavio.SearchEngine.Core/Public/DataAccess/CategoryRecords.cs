using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A location category: a named part of the indexed content, assigned to documents whose URL starts with its Root.
    /// ID 1 is the default location; a negative ID marks a record not yet saved.
    /// </summary>
    public class LocationCategoryRecord
    {
        internal const int DefaultID = 1;
        internal const string DefaultName = "default";

        public int ID { get; set; } = -1;
        public string Name { get; set; }
        /// <summary>URL prefix of the documents that are assigned this record automatically ("" for none).</summary>
        public string Root { get; set; } = "";

        public static LocationCategoryRecord CreateLocationCategoryRecord(string name, string root)
        {
            return new LocationCategoryRecord() { Name = name, Root = root ?? "" };
        }

        public static LocationCategoryRecord CreateDefaultLocationCategoryRecord()
        {
            return new LocationCategoryRecord() { ID = DefaultID, Name = DefaultName };
        }

        public override bool Equals(object obj)
        {
            LocationCategoryRecord other = obj as LocationCategoryRecord;
            return other != null && other.GetType() == GetType() && other.ID == ID
                && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A security group; documents under its Root are assigned it automatically. ID 1 is the default group.
    /// </summary>
    public class SecurityGroupRecord : LocationCategoryRecord
    {
        /// <summary>Set on a group assigned by URL root rather than by the document's own meta data or the user.</summary>
        public bool createdToNonDefault;

        public static SecurityGroupRecord CreateSecurityGroupRecord(string name, string root)
        {
            return new SecurityGroupRecord() { Name = name, Root = root ?? "" };
        }

        public static SecurityGroupRecord CreateDefaultSecurityGroupRecord()
        {
            return new SecurityGroupRecord() { ID = DefaultID, Name = DefaultName };
        }
    }

    /// <summary>A content category. ID 1 is the default category.</summary>
    public class ContentCategoryRecord
    {
        /// <summary>Set on a category assigned by URL root rather than by the document's own meta data or the user.</summary>
        public bool createdToNonDefault;

        public int ID { get; set; } = -1;
        public string Name { get; set; }
        /// <summary>URL prefix of the documents that are assigned this category automatically ("" for none).</summary>
        public string Root { get; set; } = "";

        public static ContentCategoryRecord CreateContentCategoryRecord(string name)
        {
            return new ContentCategoryRecord() { Name = name };
        }

        public static ContentCategoryRecord CreateDefaultContentCategoryRecord()
        {
            return new ContentCategoryRecord() { ID = LocationCategoryRecord.DefaultID, Name = LocationCategoryRecord.DefaultName };
        }

        public override bool Equals(object obj)
        {
            ContentCategoryRecord other = obj as ContentCategoryRecord;
            return other != null && other.ID == ID && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
