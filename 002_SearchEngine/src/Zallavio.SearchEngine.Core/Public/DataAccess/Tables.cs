/*
 * Holds each kind of category as an in-memory list, loaded from its XML file when the table is
 * built. The whole list is written back after every successful Add, Update or Remove. The base
 * class works on untyped objects and reaches record fields only through the abstract hooks, which
 * each subclass maps onto its own record type. Every access to the list locks it, and lookups
 * return copies made by CreateRecord, so callers never hold the stored records.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A table of category records kept as an XML file in the index directory (location.xml, content.xml, securityGroup.xml).
    /// Holds the default record (ID 1) from the start. Records go in and come out as copies, so a record is only
    /// changed in the table through Update.
    /// </summary>
    public abstract class XmlCategoryTable
    {
        private readonly string file;
        private readonly string recordElement;
        /// <summary>
        /// Also serves as the lock object for every method here.
        /// </summary>
        protected readonly ArrayList records = new ArrayList();

        protected XmlCategoryTable(string indexDirectory, string fileName, string recordElement)
        {
            file = Path.Combine(indexDirectory, fileName);
            this.recordElement = recordElement;
            // Load runs in the constructor and calls the abstract CreateRecord, so a subclass
            // override runs before the subclass constructor body. The overrides shown use no
            // instance state.
            Load();
        }

        /// <summary>
        /// The overrides cast their argument, so passing an object not made by the same table's
        /// CreateRecord throws InvalidCastException.
        /// </summary>
        protected abstract object CreateRecord(int id, string name, string root);
        protected abstract int GetID(object record);
        protected abstract string GetName(object record);
        protected abstract string GetRoot(object record);
        protected abstract void SetID(object record, int id);

        private void Load()
        {
            records.Clear();
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                // A missing or non-numeric ID attribute makes int.Parse throw, and the table fails
                // to build. Missing Name or Root attributes read as empty strings.
                foreach (XmlElement el in doc.DocumentElement.SelectNodes(recordElement))
                    records.Add(CreateRecord(int.Parse(el.GetAttribute("ID"), CultureInfo.InvariantCulture),
                        el.GetAttribute("Name"), el.GetAttribute("Root")));
            }
            // Ensures the default record exists even with no file. It is inserted first, while a
            // default already in the file keeps its place.
            if (Find(LocationCategoryRecord.DefaultID) == null)
                records.Insert(0, CreateRecord(LocationCategoryRecord.DefaultID, LocationCategoryRecord.DefaultName, ""));
        }

        internal void Save()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The root element is the record element name plus "s", for example Locations for
            // Location.
            XmlElement root = doc.CreateElement(recordElement + "s");
            doc.AppendChild(root);
            lock (records)
            {
                foreach (object record in records)
                {
                    XmlElement el = doc.CreateElement(recordElement);
                    el.SetAttribute("ID", GetID(record).ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("Name", GetName(record));
                    el.SetAttribute("Root", GetRoot(record) ?? "");
                    root.AppendChild(el);
                }
            }
            // The file is written after the lock is released, from a document that already holds
            // the list as it was under the lock.
            doc.Save(file);
        }

        private object Copy(object record)
        {
            // A copy carries only ID, Name and Root. Other fields, such as createdToNonDefault,
            // start false on the copy.
            return record == null ? null : CreateRecord(GetID(record), GetName(record), GetRoot(record));
        }

        protected object Get(int id)
        {
            return Copy(Find(id));
        }

        protected object Get(string name)
        {
            return Copy(Find(name));
        }

        private object Find(int id)
        {
            // Add, Update and Remove call Find while already holding this lock. Monitor locks are
            // reentrant, so the nested lock does not block.
            lock (records)
            {
                foreach (object record in records)
                    if (GetID(record) == id)
                        return record;
            }
            return null;
        }

        private object Find(string name)
        {
            // A null name matches nothing. Otherwise names match case-insensitively, so "Docs"
            // finds a record named "docs".
            if (name == null)
                return null;
            lock (records)
            {
                foreach (object record in records)
                    if (string.Equals(GetName(record), name, StringComparison.OrdinalIgnoreCase))
                        return record;
            }
            return null;
        }

        /// <summary>Adds and saves a record under the next free ID; false when the name is taken.</summary>
        internal bool Add(object record, int maxID)
        {
            lock (records)
            {
                if (Find(GetName(record)) != null)
                    return false;
                // The new ID is one more than the largest ID present; for example, with IDs 1, 2
                // and 5 the next is 6. Gaps are not filled, but removing the highest record frees
                // its ID for reuse.
                int id = 0;
                foreach (object r in records)
                    id = Math.Max(id, GetID(r));
                // With maxID 3 and IDs 1 to 3 present, the next ID would be 4, so Add throws.
                if (id + 1 > maxID)
                    throw new InvalidOperationException("No more than " + maxID + " records can be added to " + Path.GetFileName(file) + ".");
                // Changes the caller's object so it learns its ID, while the list stores a
                // separate copy.
                SetID(record, id + 1);
                records.Add(Copy(record));
            }
            // Save locks the list again to read it.
            Save();
            return true;
        }

        /// <summary>Replaces and saves the record with the same ID; false when there is none or the new name is taken.</summary>
        internal bool Update(object record)
        {
            lock (records)
            {
                object existing = Find(GetID(record));
                object sameName = Find(GetName(record));
                // Both results are stored references, so comparing them by reference tells whether
                // the name belongs to another record. Renaming a record to its own name in a
                // different case is allowed.
                if (existing == null || (sameName != null && sameName != existing))
                    return false;
                records[records.IndexOf(existing)] = Copy(record);
            }
            Save();
            return true;
        }

        /// <summary>Removes and saves a record by name; the default record stays.</summary>
        internal bool Remove(string name)
        {
            lock (records)
            {
                object record = Find(name);
                // The default record (ID 1) is never removed, so the table always keeps it.
                if (record == null || GetID(record) == LocationCategoryRecord.DefaultID)
                    return false;
                records.Remove(record);
            }
            Save();
            return true;
        }

        /// <summary>The record whose non-empty Root is the longest prefix of the URL, or null.</summary>
        internal object FindByRoot(Uri uri, bool caseSensitive)
        {
            object best = null;
            int bestLength = 0;
            // Roots are compared with the escaped absolute form of the URL, so a root must be
            // stored in that form, for example with a space as %20.
            string url = uri.AbsoluteUri;
            lock (records)
            {
                foreach (object record in records)
                {
                    string root = GetRoot(record);
                    if (!string.IsNullOrEmpty(root) && root.Length > bestLength
                        && url.StartsWith(root, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        best = record;
                        bestLength = root.Length;
                    }
                }
            }
            return Copy(best);
        }

        internal ArrayList GetAll()
        {
            lock (records)
            {
                // Each element is a new copy in list order, so changing the returned list or its
                // records leaves the table as it was.
                ArrayList list = new ArrayList(records.Count);
                foreach (object record in records)
                    list.Add(Copy(record));
                return list;
            }
        }
    }

    /// <summary>The location categories of an index (location.xml).</summary>
    public class XmlLocationTable : XmlCategoryTable
    {
        internal const string fileName = "location.xml";

        public XmlLocationTable(string indexDirectory) : base(indexDirectory, fileName, "Location") { }

        /// <summary>
        /// The short ID widens to int for Get. An unknown ID gives null.
        /// </summary>
        public LocationCategoryRecord GetLocationCategoryRecordFromID(short id)
        {
            return Get(id) as LocationCategoryRecord;
        }

        internal LocationCategoryRecord GetLocationCategoryRecord(string name)
        {
            return Get(name) as LocationCategoryRecord;
        }

        protected override object CreateRecord(int id, string name, string root)
        {
            return new LocationCategoryRecord() { ID = id, Name = name, Root = root };
        }

        protected override int GetID(object record) { return ((LocationCategoryRecord)record).ID; }
        protected override string GetName(object record) { return ((LocationCategoryRecord)record).Name; }
        protected override string GetRoot(object record) { return ((LocationCategoryRecord)record).Root; }
        protected override void SetID(object record, int id) { ((LocationCategoryRecord)record).ID = id; }
    }

    /// <summary>The content categories of an index (content.xml).</summary>
    public class XmlContentTable : XmlCategoryTable
    {
        internal const string fileName = "content.xml";

        public XmlContentTable(string indexDirectory) : base(indexDirectory, fileName, "Content") { }

        public ContentCategoryRecord GetContentCategoryRecordFromID(int id)
        {
            return Get(id) as ContentCategoryRecord;
        }

        internal ContentCategoryRecord GetContentCategoryRecord(string name)
        {
            return Get(name) as ContentCategoryRecord;
        }

        protected override object CreateRecord(int id, string name, string root)
        {
            return new ContentCategoryRecord() { ID = id, Name = name, Root = root };
        }

        protected override int GetID(object record) { return ((ContentCategoryRecord)record).ID; }
        protected override string GetName(object record) { return ((ContentCategoryRecord)record).Name; }
        protected override string GetRoot(object record) { return ((ContentCategoryRecord)record).Root; }
        protected override void SetID(object record, int id) { ((ContentCategoryRecord)record).ID = id; }
    }

    /// <summary>The security groups of an index (securityGroup.xml).</summary>
    public class XmlSecurityGroupTable : XmlCategoryTable
    {
        internal const string fileName = "securityGroup.xml";

        public XmlSecurityGroupTable(string indexDirectory) : base(indexDirectory, fileName, "SecurityGroup") { }

        public SecurityGroupRecord GetSecurityGroupRecordFromID(int id)
        {
            return Get(id) as SecurityGroupRecord;
        }

        internal SecurityGroupRecord GetSecurityGroupRecord(string name)
        {
            return Get(name) as SecurityGroupRecord;
        }

        protected override object CreateRecord(int id, string name, string root)
        {
            return new SecurityGroupRecord() { ID = id, Name = name, Root = root };
        }

        protected override int GetID(object record) { return ((SecurityGroupRecord)record).ID; }
        protected override string GetName(object record) { return ((SecurityGroupRecord)record).Name; }
        protected override string GetRoot(object record) { return ((SecurityGroupRecord)record).Root; }
        protected override void SetID(object record, int id) { ((SecurityGroupRecord)record).ID = id; }
    }
}
