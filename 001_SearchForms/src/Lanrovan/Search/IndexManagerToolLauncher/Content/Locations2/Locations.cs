/*
 * Runs the location-category page: an Editor grid lists the categories, and an
 * AttributeAssignerControl docked in the editor's panel assigns, unassigns or auto-assigns the
 * selected documents. GetItemList builds groupList, which both the grid and the assigner's combo
 * box use, and each added item is hooked so that name edits are validated, then added or updated.
 * Deleting from the grid row or from the context menu first offers to unassign documents. Changes
 * end with model.RefreshIndexInstance, and errorFlag lets Deactivate refuse to leave after a
 * rejected name edit.
 */
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2
{
    public partial class Locations : ContentControl
    {
        public Locations()
        {
            InitializeComponent();

            editor1.HeaderText = "Location Categories";
            editor1.SideBarText = "Each document can belong to one Location category.  \r\nA document's Location can be specified by;\r\n1. HTML meta tags\r\n2. Your plug-in,\r\n3. Matching the auto-assign path, or\r\n4. Manually (this form).";
            editor1.SideImage = Resources.Locations_Main;
            editor1.ListProvider = new Editor.ListProviderDelegate(GetItemList);
            editor1.ColumnProvider = new Editor.ColumnProviderDelegate(ColumnProvider);
            editor1.AttributeSelected += new Editor.AttributeSelectedEventArgs(editor1_AttributeSelected);
            editor1.DeleteAttributeRequested += new EventHandler(editor1_DeleteAttributeRequested);
            editor1.UserDeletingRow += new DataGridViewRowCancelEventHandler(editor1_UserDeletingRow);
            // The assigner is built here rather than by the designer, and is given the name of a
            // newly created default location category record.
            sga = new AttributeEditor.AttributeAssignerControl(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name);
            sga.Dock = DockStyle.Fill;
            this.sga.AssignRequested += new EventHandler(sga_AssignRequested);
            this.sga.UnassignRequested += new EventHandler(sga_UnassignRequested);
            this.sga.AutoAssignRequested += new EventHandler(sga_AutoAssignRequested);
            this.editor1.panel1.Controls.Add(sga);
        }

        /// <summary>
        /// Tab changes are blocked on both this control and the editor until the AutoAssign
        /// callback runs, because only that callback clears the flags and re-enables the buttons.
        /// </summary>
        private void sga_AutoAssignRequested(object sender, EventArgs e)
        {
            editor1.PauseShowLoadingControl();
            DeactivateButtons();

            blockTabChange = true;
            editor1.blockTabChange = true;
            // The callback may run off the UI thread: ActivateButtons checks InvokeRequired and
            // the message box goes through Invoke, so any new UI work added here must be
            // marshalled the same way.
            AutoAssign(sga.OnlyUnassigned,delegate() {
                
                blockTabChange = false;
                editor1.blockTabChange = false;

                editor1.DismissLoadingControl();
                ActivateButtons();
                editor1.DocumentList.UpdateView(false, true);
                model.RefreshIndexInstance();
                this.Invoke((MethodInvoker)delegate() { MessageBox.Show(this,"Auto assign complete."); });
                
            });
        }

        /// <summary>
        /// Called from another thread, it reruns itself on the UI thread through Invoke;
        /// DeactivateButtons follows the same pattern.
        /// </summary>
        private void ActivateButtons()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ActivateButtons));
            }else
                sga.Enabled = true;
        }

        private void DeactivateButtons()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(DeactivateButtons));
            }else
                sga.Enabled = false;
        }

        /// <summary>
        /// A group that has documents needs confirmation: OK unassigns them and lets the row delete
        /// go ahead, while Cancel sets e.Cancel so the row stays. Unused groups are deleted without
        /// asking.
        /// </summary>
        private void editor1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // e.Row.Index indexes groupList directly, so grid rows and list items must stay in the
            // same order.
            if (IsUsed(groupList[e.Row.Index]))
            {
                if (DialogResult.OK == MessageBox.Show(this, "Documents are currently assigned to this location, would you like to unassign them?", "Cannot delete in use group.", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    UnassignAll(groupList[e.Row.Index]);
                    model.RefreshIndexInstance();
                }
                else
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Deletes editor1.rightClickedRecord from the context menu; removing the stored record is
        /// left to the ItemDeleted case in l_ListChanged.
        /// </summary>
        private void editor1_DeleteAttributeRequested(object sender, EventArgs e)
        {
            bool doDelete = false;
            if (IsUsed(editor1.rightClickedRecord))
            {
                if (DialogResult.OK == MessageBox.Show(this, "Documents are currently assigned to this location, would you like to unassign them?", "Cannot delete in use group.", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    doDelete = true;
                    UnassignAll(editor1.rightClickedRecord);
                }
            }
            else
                doDelete = true;

            // doDelete stays false only when the group is in use and the user cancels, so the
            // group and its assignments are left untouched.
            if (doDelete)
            {
                groupList.Remove(editor1.rightClickedRecord);
                model.RefreshIndexInstance();
            }
        }

        /// <summary>
        /// The document list redraws only for documents where Unassign returns true, while the
        /// index instance is refreshed once after the loop, even when nothing was selected.
        /// </summary>
        private void sga_UnassignRequested(object sender, EventArgs e)
        {
            var selectedDocuments = editor1.GetSelectedDocuments();
            foreach (var selectedDocumentPath in selectedDocuments)
            {
                var d = model.GetDocument(selectedDocumentPath);
                if (Unassign(d, sga.WorkingGroup))
                {
                    editor1.DocumentList.UpdateView(false, true);
                }
            }
            model.RefreshIndexInstance();
        }

        /// <summary>
        /// Same pattern as sga_UnassignRequested, but with sga.SelectedGroup as the target instead
        /// of sga.WorkingGroup.
        /// </summary>
        private void sga_AssignRequested(object sender, EventArgs e)
        {
            var selectedDocuments = editor1.GetSelectedDocuments();
            foreach (var selectedDocumentPath in selectedDocuments)
            {
                var d = model.GetDocument(selectedDocumentPath);
                if (Assign(d, sga.SelectedGroup)) // if not the same
                {
                    editor1.DocumentList.UpdateView(false, true);
                }
            }
            model.RefreshIndexInstance();
        }

        /// <summary>
        /// Item_PropertyChanged also calls this after adding a group; when ShowDocuments returns
        /// null, the assigner's unassign target is left unchanged.
        /// </summary>
        private void editor1_AttributeSelected(object s, string selectedItemName)
        {
            editor1.DocumentList.Reset();
            var selectedView = ShowDocuments(selectedItemName);
            if (selectedView != null)
                sga.UnassignIsFor(selectedView);
        }

        private CustomBindingList<AttributeView> GetItemList()
        {
            groupList = WrapList();
            groupList.ListChanged += new ListChangedEventHandler(l_ListChanged);
            groupList.AllowNew = true;
            groupList.AllowEdit = true;
            groupList.AllowRemove = true;

            (sga.comboBox1.ComboBox as ComboBox).DisplayMember = "Name";
            // The assigner's combo box receives groupList as its mirrored source and displays each
            // item's Name property.
            sga.SetComboSourceMirror(groupList);

            return groupList;
        }

        void l_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemChanged:
                    break;
                case ListChangedType.ItemAdded:
                    // Hooking PropertyChanged on each added item is what lets new rows be
                    // validated and saved once they have a name.
                    groupList[e.NewIndex].PropertyChanged += Item_PropertyChanged;
                    break;
                case ListChangedType.ItemDeleted:
                    // Acts only on deletion events that carry the removed item, and never while
                    // the editor is filling its source list, so repopulating cannot delete stored
                    // records.
                    if (e is ListChangedEventArgsItemDeleted<AttributeView> && !editor1.settingSourcesList)
                    {
                        // A negative RecordID is the case that Item_PropertyChanged treats as not
                        // yet added, so there is nothing stored to remove; the document list
                        // refreshes either way.
                        if (RecordID((e as ListChangedEventArgsItemDeleted<AttributeView>).Item) >= 0)
                        {
                            Remove((e as ListChangedEventArgsItemDeleted<AttributeView>).Item);
                        }
                        editor1.DocumentList.UpdateView(false, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// A name change is cancelled and errorFlag is set when the new name is blank, whether the
        /// item is new or existing, or when it duplicates another name. Any other change adds the
        /// item if RecordID is negative and its name is non-blank, and otherwise updates it.
        /// </summary>
        internal void Item_PropertyChanged(object o, PropertyChangedEventArgs e)
        {
            if (editor1.settingSourcesList)
                return;
            
            var curItem = o as AttributeView;

            if (!curItem.isNew && e.PropertyName == "Name" && (curItem.Name == null || curItem.Name.Trim().Length == 0))
            {
                MessageBox.Show(this, "Group name must be at least 1 character long.  To delete a group, right click and use the context menu, please.", "Cannot change", MessageBoxButtons.OK, MessageBoxIcon.Information);
                (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                errorFlag = true;
            }else if ( e.PropertyName == "Name" && (curItem.Name == null || curItem.Name.Trim().Length == 0))
            {
                MessageBox.Show(this, "Group name must be at least 1 character long.  To delete a group, right click and use the context menu, please.", "Cannot change", MessageBoxButtons.OK, MessageBoxIcon.Information);
                (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                errorFlag = true;
            }else if ( e.PropertyName == "Name" && GroupNameIsInUse(curItem))
            {
                MessageBox.Show(this, "Please specify a unique group name.", "Cannot change", MessageBoxButtons.OK, MessageBoxIcon.Information);
                (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                errorFlag = true;
            }else
            {
                // Example: on a new row the user fills Root first, so PropertyName is "Root" with
                // a blank name; none of the branches above match, and because the name is blank
                // nothing is added until one is typed.
                if (RecordID(curItem) < 0)
                {
                    if (curItem.Name != null && curItem.Name.Trim().Length > 0)
                    {
                        Add(curItem);
                        editor1_AttributeSelected(this, curItem.Name);
                    }
                }
                else if (RecordID(curItem) >= 0)
                {
                    Update(curItem);
                    editor1.DocumentList.UpdateView(false, false);
                }
                errorFlag = false;
            }
        }

        /// <summary>
        /// Names are compared with case-sensitive equality, and the item itself is skipped by
        /// reference, so "North" and "north" do not clash and keeping an unchanged name is allowed.
        /// </summary>
        private bool GroupNameIsInUse(AttributeView newGroup)
        {
            foreach (AttributeView aView in groupList)
            {
                if (aView.Name == newGroup.Name //same name being used
                    && aView != newGroup) // but it isn't the name used by this item
                    return true; // in use!
            }
            return false; // not used
        }

        /// <summary>
        /// Name and Root are bound to AttributeView properties by DataPropertyName; the image
        /// column is unbound and shows the same icon on every row, and Root fills the width left
        /// after 30 and 200 pixels.
        /// </summary>
        DataGridViewColumn[] ColumnProvider()
        {
            var imageColumn = new DataGridViewImageColumn() { Image = Zallavio.SearchEngine.Web.Properties.Resources.Locations_Small, Width = 30 };
            var nameColumn = new DataGridViewTextBoxColumn() { DataPropertyName = "Name", HeaderText = "Name", Name = "Name", Width = 200 };
            var defaultColumn = new DataGridViewTextBoxColumn() { DataPropertyName = "Root" , Name="Root", HeaderText="Auto Assign Path (Optional)", AutoSizeMode=DataGridViewAutoSizeColumnMode.Fill};
            return new DataGridViewColumn[] { 
                imageColumn,
                nameColumn,
                defaultColumn
            };
        }

        public override void Activate()
        {
            base.Activate();
            editor1.Activate();
        }

        /// <summary>
        /// errorFlag is cleared first, so only a name edit rejected during base.Deactivate or
        /// editor1.Deactivate blocks leaving; if the base cancels, the method returns before the
        /// editor is asked.
        /// </summary>
        public override void Deactivate(ref bool cancel)
        {
            errorFlag = false;
            base.Deactivate(ref cancel);
            if (cancel)
                return;
            editor1.Deactivate(ref cancel);
            if (errorFlag)
                cancel = true;
            
        }

        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            editor1.SetModel(model);
        }
    }
}
