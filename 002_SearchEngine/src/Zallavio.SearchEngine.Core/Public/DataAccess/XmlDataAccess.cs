/*
 * Keeps the XML data of one index directory. The constructor creates the directory, and a default
 * stop list if there is none, then builds three category tables. The category methods pass their
 * calls straight to those tables. The auto-assign methods pick a table entry by URL root and
 * attach it to a DocumentRecord, returning whether the record changed. Every add, update or remove
 * of an indexable source reads the sources file, changes the list in memory and rewrites the whole
 * file under a lock on this instance. Two further files hold the time the index was marked valid
 * and the time its lock was taken.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// The XML data of an index directory: its location, content and security group tables, its indexable
    /// sources (indexableSourceRecord.xml), the lock mark (state.xml) and the valid-index mark (validIndex).
    /// </summary>
    public class XmlDataAccess
    {
        /// <summary>
        /// These names are relative to the index directory. Being internal, they can be read by
        /// other code in the assembly.
        /// </summary>
        internal const string sourcesFileName = "indexableSourceRecord.xml";
        internal const string stateFileName = "state.xml";
        internal const string validIndexFileName = "validIndex";

        /// <summary>
        /// The configuration is kept because the auto-assign methods read URLCaseSensitive from it
        /// on every call.
        /// </summary>
        private readonly Configuration configuration;
        private readonly string indexDirectory;
        private readonly XmlLocationTable locationTable;
        private readonly XmlContentTable contentTable;
        private readonly XmlSecurityGroupTable securityGroupTable;

        public XmlDataAccess(Configuration configuration)
        {
            this.configuration = configuration;
            indexDirectory = configuration.IndexDirectory;
            // CreateDirectory does nothing when the directory already exists. It must run before
            // the stop list and the tables touch files in the directory.
            Directory.CreateDirectory(indexDirectory);
            // The stop list is created and loaded only when its file is missing. When the file
            // already exists, this constructor does not load it.
            if (!File.Exists(Path.Combine(indexDirectory, StopListFile.fileName)))
            {
                StopListFile.CreateDefault(indexDirectory, configuration);
                StopListFile.LoadList(configuration);
            }
            locationTable = new XmlLocationTable(indexDirectory);
            contentTable = new XmlContentTable(indexDirectory);
            securityGroupTable = new XmlSecurityGroupTable(indexDirectory);
        }

        public XmlLocationTable XmlLocationTable { get { return locationTable; } }
        public XmlContentTable XmlContentTable { get { return contentTable; } }
        public XmlSecurityGroupTable XmlSecurityGroupTable { get { return securityGroupTable; } }

        #region Locations
        /// <summary>All location categories (LocationCategoryRecord), the default first.</summary>
        public ArrayList GetLocationCategories() { return locationTable.GetAll(); }
        public LocationCategoryRecord GetLocationCategoryRecord(string name) { return locationTable.GetLocationCategoryRecord(name); }
        /// <summary>Saves a new location under the next free ID; false when the name is already used.</summary>
        public bool AddLocation(LocationCategoryRecord record) { return locationTable.Add(record, short.MaxValue); }
        public bool UpdateLocationCategory(LocationCategoryRecord record) { return locationTable.Update(record); }
        public bool RemoveLocation(string name) { return locationTable.Remove(name); }
        #endregion

        #region Contents
        /// <summary>All content categories (ContentCategoryRecord), the default first.</summary>
        public ArrayList GetContentCategories() { return contentTable.GetAll(); }
        public ContentCategoryRecord GetContentCategoryRecord(string name) { return contentTable.GetContentCategoryRecord(name); }
        /// <summary>
        /// Contents use the same short.MaxValue limit as locations. Security groups use
        /// byte.MaxValue instead.
        /// </summary>
        public bool AddContent(ContentCategoryRecord record) { return contentTable.Add(record, short.MaxValue); }
        public bool UpdateContentCategory(ContentCategoryRecord record) { return contentTable.Update(record); }
        public bool RemoveContent(string name) { return contentTable.Remove(name); }
        #endregion

        #region Security groups
        /// <summary>All security groups (SecurityGroupRecord), the default first.</summary>
        public ArrayList GetSecurityGroups() { return securityGroupTable.GetAll(); }
        public SecurityGroupRecord GetSecurityGroupRecord(string name) { return securityGroupTable.GetSecurityGroupRecord(name); }
        /// <summary>Saves a new security group; IDs are stored in one byte, so at most 255 exist.</summary>
        public bool AddSecurityGroup(SecurityGroupRecord record) { return securityGroupTable.Add(record, byte.MaxValue); }
        public bool UpdateSecurityGroup(SecurityGroupRecord record) { return securityGroupTable.Update(record); }
        public bool RemoveSecurityGroup(string name) { return securityGroupTable.Remove(name); }
        #endregion

        #region Auto assignment by URL root
        /// <summary>
        /// Assigns the location whose Root is the longest prefix of the document's URL.
        /// With onlyUnassigned, documents that already have a location other than the default keep it.
        /// Returns whether the record changed.
        /// </summary>
        public bool AutoAssignLocationCategory(DocumentRecord document, bool onlyUnassigned)
        {
            // For locations, a null location or the default ID counts as unassigned. So with
            // onlyUnassigned, a document in the default location can still be moved.
            if (onlyUnassigned && document.LocationCategory != null && document.LocationCategory.ID != LocationCategoryRecord.DefaultID)
                return false;
            // Case sensitivity of the root match follows the configuration. The "as" cast turns
            // any non-location result into null, and null means no change.
            LocationCategoryRecord location = locationTable.FindByRoot(document.Uri, configuration.URLCaseSensitive) as LocationCategoryRecord;
            // The document is not updated if it already holds an equal location, so the method
            // only reports true for a real change.
            if (location == null || location.Equals(document.LocationCategory))
                return false;
            document.LocationCategory = location;
            return true;
        }

        /// <summary>Adds the content category whose Root is the longest prefix of the URL (see AutoAssignLocationCategory).</summary>
        public bool AutoAssignContentCategory(DocumentRecord document, bool onlyUnassigned)
        {
            // For contents, unlike locations, any category already on the document counts as
            // assigned, including a default one.
            if (onlyUnassigned && document.ContentCategories.Count > 0)
                return false;
            ContentCategoryRecord content = contentTable.FindByRoot(document.Uri, configuration.URLCaseSensitive) as ContentCategoryRecord;
            if (content == null || document.ContentCategories.Contains(content))
                return false;
            // The document receives a new record copied from the table entry's name, ID and Root,
            // not the table's own instance. It is flagged with createdToNonDefault.
            ContentCategoryRecord assigned = ContentCategoryRecord.CreateContentCategoryRecord(content.Name);
            assigned.ID = content.ID;
            assigned.Root = content.Root;
            assigned.createdToNonDefault = true;
            document.ContentCategories.Add(assigned);
            return true;
        }

        /// <summary>Adds the security group whose Root is the longest prefix of the URL (see AutoAssignLocationCategory).</summary>
        public bool AutoAssignSecurityGroup(DocumentRecord document, bool onlyUnassigned)
        {
            if (onlyUnassigned && document.SecurityGroups.Count > 0)
                return false;
            SecurityGroupRecord group = securityGroupTable.FindByRoot(document.Uri, configuration.URLCaseSensitive) as SecurityGroupRecord;
            if (group == null || document.SecurityGroups.Contains(group))
                return false;
            // Built the same way as content categories, except that Root goes through the factory
            // call.
            SecurityGroupRecord assigned = SecurityGroupRecord.CreateSecurityGroupRecord(group.Name, group.Root);
            assigned.ID = group.ID;
            assigned.createdToNonDefault = true;
            document.SecurityGroups.Add(assigned, true);
            return true;
        }
        #endregion

        #region Indexable sources
        /// <summary>All indexable sources of the index (IndexableSourceRecord), in the order they were added.</summary>
        public ArrayList GetIndexableSourceRecords()
        {
            // A missing sources file yields an empty list, not an exception.
            ArrayList list = new ArrayList();
            string file = Path.Combine(indexDirectory, sourcesFileName);
            if (!File.Exists(file))
                return list;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Only IndexableSourceRecord elements directly under the root element are read, in
            // file order.
            foreach (XmlElement el in doc.DocumentElement.SelectNodes("IndexableSourceRecord"))
            {
                // Enum.Parse throws if the saved SourceType name is not a current member. Text
                // turns a missing child into "", so no field is null.
                IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(
                    (SourceType)Enum.Parse(typeof(SourceType), el.GetAttribute("SourceType")),
                    Text(el, "Location"), Text(el, "Query"), Text(el, "UniqueColumn"), Text(el, "ResultURL"), Text(el, "ExtensionData"));
                // A missing ID attribute reads as "", and int.Parse throws on it.
                record.ID = int.Parse(el.GetAttribute("ID"), CultureInfo.InvariantCulture);
                list.Add(record);
            }
            return list;
        }

        /// <summary>
        /// Re-reads the whole file on each call. Returns null when no record has the ID.
        /// </summary>
        public IndexableSourceRecord GetIndexableSourceRecord(int id)
        {
            foreach (IndexableSourceRecord record in GetIndexableSourceRecords())
                if (record.ID == id)
                    return record;
            return null;
        }

        /// <summary>Saves a new source under the next free ID (set on the record).</summary>
        public void AddIndexableSourceRecord(IndexableSourceRecord record)
        {
            // The lock only serialises calls made on this instance. It does not guard against
            // other instances or other processes writing the same file.
            lock (this)
            {
                ArrayList list = GetIndexableSourceRecords();
                // The new ID is the highest existing ID plus one, and it is 1 when there are no
                // records. For example, IDs 1 and 4 give 5. If 5 is then removed, the next add
                // gets 5 again.
                int id = 0;
                foreach (IndexableSourceRecord r in list)
                    id = Math.Max(id, r.ID);
                record.ID = id + 1;
                list.Add(record);
                SaveIndexableSourceRecords(list);
            }
        }

        /// <summary>Replaces the saved source with the record's ID; false when there is none.</summary>
        public bool UpdateIndexableSourceRecord(IndexableSourceRecord record)
        {
            lock (this)
            {
                // Records are matched by ID alone. The passed object takes the old one's place in
                // the list, and the whole list is saved.
                ArrayList list = GetIndexableSourceRecords();
                for (int i = 0; i < list.Count; i++)
                {
                    if (((IndexableSourceRecord)list[i]).ID == record.ID)
                    {
                        list[i] = record;
                        SaveIndexableSourceRecords(list);
                        return true;
                    }
                }
                return false;
            }
        }

        public bool RemoveIndexableSourceRecord(IndexableSourceRecord record)
        {
            lock (this)
            {
                // Only the passed record's ID is used. Its other fields play no part in the match.
                ArrayList list = GetIndexableSourceRecords();
                for (int i = 0; i < list.Count; i++)
                {
                    if (((IndexableSourceRecord)list[i]).ID == record.ID)
                    {
                        list.RemoveAt(i);
                        SaveIndexableSourceRecords(list);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the whole list, in list order, over the existing file. That is why reading it
        /// back gives the records in the order they were added.
        /// </summary>
        private void SaveIndexableSourceRecords(ArrayList list)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("IndexableSourceRecords");
            doc.AppendChild(root);
            foreach (IndexableSourceRecord record in list)
            {
                XmlElement el = doc.CreateElement("IndexableSourceRecord");
                el.SetAttribute("ID", record.ID.ToString(CultureInfo.InvariantCulture));
                // The enum member's name is stored, which GetIndexableSourceRecords parses back.
                el.SetAttribute("SourceType", record.SourceType.ToString());
                AddText(el, "Location", record.Location);
                AddText(el, "Query", record.Query);
                AddText(el, "UniqueColumn", record.UniqueColumn);
                AddText(el, "ResultURL", record.ResultURL);
                AddText(el, "ExtensionData", record.ExtensionData);
                root.AppendChild(el);
            }
            doc.Save(Path.Combine(indexDirectory, sourcesFileName));
        }

        /// <summary>
        /// Returns "" when the child element is missing.
        /// </summary>
        private static string Text(XmlElement el, string name)
        {
            XmlNode node = el.SelectSingleNode(name);
            return node == null ? "" : node.InnerText;
        }

        /// <summary>
        /// A null value is written as an empty element. So null and "" both read back as "".
        /// </summary>
        private static void AddText(XmlElement el, string name, string value)
        {
            XmlElement child = el.OwnerDocument.CreateElement(name);
            child.InnerText = value ?? "";
            el.AppendChild(child);
        }
        #endregion

        #region Index state
        /// <summary>Marks the index as valid (all writes completed) or not (being written).</summary>
        public void MarkIndexValid(bool valid)
        {
            // A valid index has a file holding the round-trip ("o") time it was marked. An invalid
            // index has no file, and deleting is skipped when the file is already absent.
            string file = Path.Combine(indexDirectory, validIndexFileName);
            if (valid)
                File.WriteAllText(file, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
            else if (File.Exists(file))
                File.Delete(file);
        }

        /// <summary>Sets (the time now) or clears the mark of a process holding the index lock.</summary>
        public void MarkIndexLocked(bool locked)
        {
            // Load, change and save of state.xml happen under one lock, so two calls on this
            // instance cannot interleave.
            lock (this)
            {
                XmlDocument doc = LoadState();
                // The Locked element is reused if present, otherwise appended. Unlocking leaves it
                // in place with empty text.
                XmlElement el = doc.DocumentElement["Locked"];
                if (el == null)
                    el = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Locked"));
                el.InnerText = locked ? DateTime.Now.ToString("o", CultureInfo.InvariantCulture) : "";
                doc.Save(Path.Combine(indexDirectory, stateFileName));
            }
        }

        /// <summary>When the lock mark was last set; DateTime.MinValue when the index is not locked.</summary>
        public DateTime LockMarkDateTime()
        {
            lock (this)
            {
                XmlElement el = LoadState().DocumentElement["Locked"];
                if (el == null || el.InnerText.Length == 0)
                    return DateTime.MinValue;
                // Empty text means unlocked. RoundtripKind keeps the Kind carried by the "o" text,
                // so a local time with its offset comes back as Local. Malformed text throws.
                return DateTime.Parse(el.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
        }

        /// <summary>
        /// When state.xml is missing, this returns an in-memory document with an empty State root.
        /// Nothing is written until MarkIndexLocked saves it.
        /// </summary>
        private XmlDocument LoadState()
        {
            XmlDocument doc = new XmlDocument();
            string file = Path.Combine(indexDirectory, stateFileName);
            if (File.Exists(file))
                doc.Load(file);
            else
                doc.AppendChild(doc.CreateElement("State"));
            return doc;
        }
        #endregion
    }
}
