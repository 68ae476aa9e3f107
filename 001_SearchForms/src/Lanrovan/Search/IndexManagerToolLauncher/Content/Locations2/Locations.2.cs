using System;
using System.Drawing;
using System.Threading;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2
{
    /// <summary>
    /// What the screen does to its kind of group: here location categories. ContentsEditor and
    /// DocumentSecurityGroups are this screen with these members overridden for their kind.
    /// </summary>
    public partial class Locations
    {
        /// <summary>Texts of the screen for another kind of group.</summary>
        internal void SetScreenTexts(string headerText, string sideBarText, Image sideImage)
        {
            editor1.HeaderText = headerText;
            editor1.SideBarText = sideBarText;
            editor1.SideImage = sideImage;
        }

        internal Web.Design.IMT2.Content.IndexedSources.DocumentList DocumentList
        {
            get { return editor1.DocumentList; }
        }

        /// <summary>The groups, the default one first and the others by name, wrapped for the grid.</summary>
        internal virtual CustomBindingList<AttributeView> WrapList()
        {
            var items = model.GetLocationCategories();
            Array.Sort(items, delegate(LocationCategoryRecord a, LocationCategoryRecord b) { return CompareNames(a.Name, b.Name); });
            return AttributeView.WrapList(items, this);
        }

        /// <summary>Instead of depending on the store, groups are sorted in the client: the default group first.</summary>
        internal static int CompareNames(string a, string b)
        {
            var defaultName = LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name;
            if (a == defaultName && b != defaultName)
                return -1;
            else if (b == defaultName && a != defaultName)
                return 1;
            else
                return a.CompareTo(b);
        }

        /// <summary>Shows the documents of the named group; the group, or null if there is none of that name.</summary>
        internal virtual AttributeView ShowDocuments(string name)
        {
            selectedRecord = model.GetLocationCategoryRecord(name);
            editor1.DocumentList.ShowDocuments(selectedRecord);
            return selectedRecord == null ? null : new AttributeView(selectedRecord);
        }

        /// <summary>ID of the group's record; negative while it is not saved.</summary>
        internal virtual int RecordID(AttributeView group)
        {
            return group.WrappedLocation.ID;
        }

        internal virtual void Add(AttributeView group)
        {
            model.AddLocation(group.WrappedLocation);
        }

        internal virtual void Update(AttributeView group)
        {
            model.UpdateLocationCategory(group.WrappedLocation);
        }

        internal virtual void Remove(AttributeView group)
        {
            model.RemoveLocation(group.WrappedLocation.Name);
        }

        internal virtual bool IsUsed(AttributeView group)
        {
            return model.IsLocationUsed(group.WrappedLocation);
        }

        internal virtual void UnassignAll(AttributeView group)
        {
            model.UnassignDocumentsInLocation(group.WrappedLocation);
        }

        /// <summary>Puts the document in the group and saves it; false if it was already there.</summary>
        internal virtual bool Assign(Document d, AttributeView group)
        {
            if (d.LocationCategory.Equals(group.WrappedLocation))
                return false;
            d.LocationCategory = group.WrappedLocation;
            model.UpdateDocumentCategories(d);
            return true;
        }

        /// <summary>Takes the document out of the group and saves it; false if it was not in it.</summary>
        internal virtual bool Unassign(Document d, AttributeView group)
        {
            if (d.LocationCategory.Name != group.WrappedLocation.Name)
                return false;
            d.LocationCategory = LocationCategoryRecord.CreateDefaultLocationCategoryRecord();
            model.UpdateDocumentCategories(d);
            return true;
        }

        internal virtual void AutoAssign(bool onlyUnassigned, ThreadStart onFinish)
        {
            model.AutoAssignDocumentLocation(onlyUnassigned, onFinish);
        }
    }
}
