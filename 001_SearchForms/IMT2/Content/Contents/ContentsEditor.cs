/*
 * Supplies the content-category data behind the inherited Locations screen. Each override maps one
 * operation on an AttributeView to the matching IndexModel call for content categories: listing,
 * showing documents, adding, updating, removing, checking use and assigning. Auto-assignment runs
 * through the model, which is handed the onFinish callback.
 */
using System;
using System.Threading;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents
{
    /// <summary>
    /// The Contents screen: the Locations screen over content categories. A document can be in several.
    /// </summary>
    public class ContentsEditor : Locations2.Locations
    {
        public ContentsEditor()
        {
            Name = "ContentsEditor";
            SetScreenTexts("Content Categories", "Each document can belong to several Content categories.  \r\nA document's Content categories can be specified by;\r\n1. HTML meta tags\r\n2. Your plug-in,\r\n3. Matching the auto-assign path, or\r\n4. Manually (this form).", Resources.Locations_Main);
        }

        internal override CustomBindingList<AttributeView> WrapList()
        {
            var items = model.GetContentCategories();
            // The array is sorted in place with the inherited CompareNames before wrapping, so the
            // list follows that order whatever order the model returned.
            Array.Sort(items, delegate(ContentCategoryRecord a, ContentCategoryRecord b) { return CompareNames(a.Name, b.Name); });
            return AttributeView.WrapList(items, this);
        }

        internal override AttributeView ShowDocuments(string name)
        {
            var record = model.GetContentCategoryRecord(name);
            DocumentList.ShowDocuments(record);
            // Null when no category has that name. The document list still receives the null
            // record, which gives it an empty header and loads nothing.
            return record == null ? null : new AttributeView(record);
        }

        internal override int RecordID(AttributeView group)
        {
            return group.WrappedContentCategory.ID;
        }

        internal override void Add(AttributeView group)
        {
            model.AddContent(group.WrappedContentCategory);
        }

        internal override void Update(AttributeView group)
        {
            model.UpdateContentCategory(group.WrappedContentCategory);
        }

        internal override void Remove(AttributeView group)
        {
            // Removal goes by the category name, unlike Add and Update, which pass the wrapped
            // record.
            model.RemoveContent(group.WrappedContentCategory.Name);
        }

        internal override bool IsUsed(AttributeView group)
        {
            return model.IsContentCategoryUsed(group.WrappedContentCategory);
        }

        internal override void UnassignAll(AttributeView group)
        {
            model.UnassignDocumentsInContentCategory(group.WrappedContentCategory);
        }

        internal override bool Assign(Document d, AttributeView group)
        {
            // Returns false without writing when the document already has the category, so a
            // second assignment neither duplicates it nor calls the model. True means the
            // collection changed and was passed to UpdateDocumentCategories.
            if (d.ContentCategories.Contains(group.WrappedContentCategory))
                return false;
            d.ContentCategories.Add(group.WrappedContentCategory);
            model.UpdateDocumentCategories(d);
            return true;
        }

        internal override bool Unassign(Document d, AttributeView group)
        {
            // The mirror of Assign: a document without the category returns false with no model
            // call.
            if (!d.ContentCategories.Contains(group.WrappedContentCategory))
                return false;
            d.ContentCategories.Remove(group.WrappedContentCategory);
            model.UpdateDocumentCategories(d);
            return true;
        }

        internal override void AutoAssign(bool onlyUnassigned, ThreadStart onFinish)
        {
            model.AutoAssignDocumentContent(onlyUnassigned, onFinish);
        }
    }
}
