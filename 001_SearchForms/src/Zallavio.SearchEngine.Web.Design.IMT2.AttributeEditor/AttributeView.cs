/*
 * Wraps one location category, security group or content category record so its Name and Root can
 * be edited through change notification. Edits are written into the wrapped record right away and
 * reported through PropertyChanged. A handler that marks the event args as cancelled makes the
 * setter put the old value back in both the field and the record. The WrapList methods build one
 * bound list per record type and attach the editor's Item_PropertyChanged handler to each view.
 */
using System;
using System.ComponentModel;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    internal class AttributeView : INotifyPropertyChanged
    {
        private string name;
        private string root;
        /// <summary>
        /// Set only by the parameterless constructor, which is the one path that starts without a
        /// wrapped record.
        /// </summary>
        internal bool isNew = false;

        #region Wrapped Record

        /// <summary>
        /// Holds the record this view edits. It is shared by all three typed getters below, so its
        /// runtime type decides which of them returns non-null.
        /// </summary>
        private object wrappedRecord;

        /// <summary>
        /// Creates a location record from the current Name and Root if none exists yet, so on a new
        /// view the first typed getter read fixes the record type. The 'as' cast returns null when
        /// the stored record is of another type.
        /// </summary>
        internal LocationCategoryRecord WrappedLocation
        {
            get 
            {
                if (wrappedRecord == null)
                {
                    wrappedRecord = LocationCategoryRecord.CreateLocationCategoryRecord(Name, Root);
                }
                return wrappedRecord as LocationCategoryRecord;
            }
        }

        internal SecurityGroupRecord WrappedSecurityGroup
        {
            get 
            {
                if (wrappedRecord == null)
                {
                    wrappedRecord = SecurityGroupRecord.CreateSecurityGroupRecord(Name, Root);
                }
                return wrappedRecord as SecurityGroupRecord;
            }
        }

        internal ContentCategoryRecord WrappedContentCategory
        {
            get
            {
                if (wrappedRecord == null)
                {
                    wrappedRecord = ContentCategoryRecord.CreateContentCategoryRecord(Name);
                }
                return wrappedRecord as ContentCategoryRecord;
            }
        }

        #endregion

        /// <summary>
        /// The record stays null until a typed getter is read. Until then Name and Root edits live
        /// only in the fields, because the setters push values only to an existing record.
        /// </summary>
        public AttributeView()
        {
            this.isNew = true;
            this.name = "";
            this.root = "";
        }

        public AttributeView(LocationCategoryRecord record)
        {
            wrappedRecord = record;
            name = record.Name;
            root = record.Root;
        }

        public AttributeView(ContentCategoryRecord record)
        {
            wrappedRecord = record;
            name = record.Name;
            root = record.Root;
        }

        /// <summary>
        /// Stores the value, copies it into whichever record type is wrapped, and raises the event
        /// only when the value really changed.
        /// </summary>
        public string Name 
        {
            get 
            {
                return this.name;
            }
            set
            {
                string old = name;
                name = value;
                CancellablePropertyChangedEventArgs e = new CancellablePropertyChangedEventArgs("Name");
                if (wrappedRecord != null && wrappedRecord is SecurityGroupRecord)
                    ((LocationCategoryRecord)WrappedSecurityGroup).Name = name;
                if (wrappedRecord != null && wrappedRecord is LocationCategoryRecord)
                    WrappedLocation.Name = name;

                if (wrappedRecord != null && wrappedRecord is ContentCategoryRecord)
                    WrappedContentCategory.Name = name;                

                // An unchanged value raises no event, so handlers get no chance to cancel it.
                if (name != old)
                    OnPropertyChanged(this, e);

                // Handlers set Cancelled on the same args object, and it is read after they
                // return. The rollback restores the old name in the field and in the wrapped
                // record, keeping them in step.
                if (e.Cancelled)
                {
                    name = old;
                    if (wrappedRecord != null && wrappedRecord is SecurityGroupRecord)
                        ((LocationCategoryRecord)WrappedSecurityGroup).Name = name;
                    if (wrappedRecord != null && wrappedRecord is LocationCategoryRecord)
                    {
                        WrappedLocation.Name = name;
                    }
                    if (wrappedRecord != null && wrappedRecord is ContentCategoryRecord)
                        WrappedContentCategory.Name = name;
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as Name: store, push to the record, notify on change, then
        /// roll back both copies if a handler cancelled.
        /// </summary>
        public string Root
        {
            get
            {
                return this.root;
            }
            set
            {
                string old = root;
                root = value;
                CancellablePropertyChangedEventArgs e = new CancellablePropertyChangedEventArgs("Root");
                if (wrappedRecord != null && wrappedRecord is SecurityGroupRecord)
                    ((LocationCategoryRecord)WrappedSecurityGroup).Root = root;
                if (wrappedRecord != null && wrappedRecord is LocationCategoryRecord)
                    WrappedLocation.Root = root;
                if (wrappedRecord != null && wrappedRecord is ContentCategoryRecord)
                    WrappedContentCategory.Root = root;
                if (root != old)
                    OnPropertyChanged(this, e);  

                if (e.Cancelled)
                {
                    root = old;
                    if (wrappedRecord != null && wrappedRecord is SecurityGroupRecord)
                        ((LocationCategoryRecord)WrappedSecurityGroup).Root = root;
                    if (wrappedRecord != null && wrappedRecord is LocationCategoryRecord)
                        WrappedLocation.Root = root;
                    if (wrappedRecord != null && wrappedRecord is ContentCategoryRecord)
                        WrappedContentCategory.Root = root;
                };
            }
        }

        /// <summary>
        /// Subscribes each view to the listener before returning it, so edits in the bound grid
        /// reach the listener, which can cancel them. An empty input gives an empty list.
        /// </summary>
        internal static CustomBindingList<AttributeView> WrapList(SecurityGroupRecordList groups, DocumentSecurityGroups listener)
        {
            CustomBindingList<AttributeView> list = new CustomBindingList<AttributeView>();
            foreach (SecurityGroupRecord record in groups)
            {
                AttributeView view = new AttributeView(record);
                view.PropertyChanged += listener.Item_PropertyChanged;
                list.Add(view);
            }
            return list;
        }

        internal static CustomBindingList<AttributeView> WrapList(ContentCategoryRecord[] groups, ContentsEditor listener)
        {
            CustomBindingList<AttributeView> list = new CustomBindingList<AttributeView>();
            foreach (ContentCategoryRecord record in groups)
            {
                AttributeView view = new AttributeView(record);
                view.PropertyChanged += listener.Item_PropertyChanged;
                list.Add(view);
            }
            return list;
        }

        internal static CustomBindingList<AttributeView> WrapList(LocationCategoryRecord[] groups, Locations listener)
        {
            CustomBindingList<AttributeView> list = new CustomBindingList<AttributeView>();
            foreach (LocationCategoryRecord record in groups)
            {
                AttributeView view = new AttributeView(record);
                view.PropertyChanged += listener.Item_PropertyChanged;
                list.Add(view);
            }
            return list;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is always raised with this view as sender, whatever the sender argument is.
        /// </summary>
        protected void OnPropertyChanged(Object sender, CancellablePropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
