/*
 * Supplies the security-group data behind the inherited Locations screen, mapping each operation
 * on an AttributeView to the IndexModel call for security groups. Listing sorts by name.
 * Assignment edits a document's SecurityGroups collection and writes it back with
 * UpdateDocumentSecurityGroup. Auto-assignment runs through the model, which is handed the
 * onFinish callback.
 */
using System.Threading;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups
{
    /// <summary>
    /// The Security Groups screen: the Locations screen over security groups. A document can be in several.
    /// </summary>
    public class DocumentSecurityGroups : Locations2.Locations
    {
        public DocumentSecurityGroups()
        {
            Name = "DocumentSecurityGroups";
            SetScreenTexts("Security Groups", "Each document can belong to several Security groups; a search can be limited to the groups a user may see.  \r\nA document's Security groups can be specified by;\r\n1. HTML meta tags\r\n2. Your plug-in,\r\n3. Matching the auto-assign path, or\r\n4. Manually (this form).", Resources.Locations_Main);
        }

        internal override CustomBindingList<AttributeView> WrapList()
        {
            var items = model.GetSecurityGroups();
            // The model returns a list here, which is sorted in place with the inherited
            // CompareNames before it is wrapped.
            items.Sort(delegate(DataAccess.SecurityGroupRecord a, DataAccess.SecurityGroupRecord b) { return CompareNames(a.Name, b.Name); });
            return AttributeView.WrapList(items, this);
        }

        internal override AttributeView ShowDocuments(string name)
        {
            var record = model.GetSecurityGroup(name);
            DocumentList.ShowDocuments(record);
            // Null when the model finds no group with that name; the document list then gets an
            // empty header and loads nothing.
            return record == null ? null : new AttributeView(record);
        }

        internal override int RecordID(AttributeView group)
        {
            return group.WrappedSecurityGroup.ID;
        }

        internal override void Add(AttributeView group)
        {
            model.AddSecurityGroup(group.WrappedSecurityGroup);
        }

        internal override void Update(AttributeView group)
        {
            model.UpdateSecurityGroup(group.WrappedSecurityGroup);
        }

        internal override void Remove(AttributeView group)
        {
            model.RemoveSecurityGroup(group.WrappedSecurityGroup);
        }

        internal override bool IsUsed(AttributeView group)
        {
            return model.IsSecurityGroupUsed(group.WrappedSecurityGroup);
        }

        internal override void UnassignAll(AttributeView group)
        {
            model.UnassignDocumentsInSecurityGroup(group.WrappedSecurityGroup);
        }

        internal override bool Assign(Document d, AttributeView group)
        {
            // An existing membership returns false with no model call; otherwise the group is
            // added, the document is written back, and the method returns true.
            if (d.SecurityGroups.Contains(group.WrappedSecurityGroup))
                return false;
            d.SecurityGroups.Add(group.WrappedSecurityGroup);
            model.UpdateDocumentSecurityGroup(d);
            return true;
        }

        internal override bool Unassign(Document d, AttributeView group)
        {
            // Remove's own result is the membership test: it is false when the group was not in
            // the collection, so nothing is written.
            if (!d.SecurityGroups.Remove(group.WrappedSecurityGroup))
                return false;
            model.UpdateDocumentSecurityGroup(d);
            return true;
        }

        internal override void AutoAssign(bool onlyUnassigned, ThreadStart onFinish)
        {
            model.AutoAssignDocumentSecurity(onlyUnassigned, onFinish);
        }
    }
}
