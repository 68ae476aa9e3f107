/*
 * Keeps one selection across two parts, the All tile and the source list. Choosing one part clears
 * the other, and both paths go through OnSourceSelect, which stores the record and then raises
 * SourceSelect. Each list row carries its IndexableSourceRecord in Tag, and the selection methods
 * and context menu read it back from there. Context menu commands and the tile's own options are
 * both passed on as OptionSelected, with the command text as the option.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// The "All Sources" tile and the list of the index's sources (the Unassigned documents first);
    /// picking one raises SourceSelect, the context menu raises OptionSelected.
    /// </summary>
    [ToolboxItem(false)]
    public class IndexedSourcesListControl : UserControl
    {
        public event SourceSelectEventHandler SourceSelect;
        public event OptionsPanel.OptionSelectedEventHandler OptionSelected;

        private IndexedSourcesAllItemControl allItemControl;
        private ListView sourceList;
        private ColumnHeader locationColumn;
        private ColumnHeader typeColumn;
        /// <summary>
        /// The last record given to OnSourceSelect, from the tile or the list; DeselectAll leaves
        /// it unchanged.
        /// </summary>
        private IndexableSourceRecord selectedSource;

        public IndexedSourcesListControl()
        {
            InitializeComponent();
            this.allItemControl.SourceSelect += new SourceSelectEventHandler(allItemControl_SourceSelect);
            this.allItemControl.OptionSelected += new OptionsPanel.OptionSelectedEventHandler(item_OptionSelected);
        }

        public IndexableSourceRecord SelectedSource
        {
            get { return selectedSource; }
        }

        /// <summary>
        /// Replaces every row but does not change selectedSource or raise SourceSelect. Clearing
        /// the items may raise SelectedIndexChanged with nothing selected, and the handler ignores
        /// that.
        /// </summary>
        public void SetSourceList(ArrayList sources)
        {
            sourceList.BeginUpdate();
            sourceList.Items.Clear();
            foreach (IndexableSourceRecord record in sources)
            {
                ListViewItem item = new ListViewItem(record.ToString());
                // Unassigned documents show fixed text, because this record is not shown by its
                // SourceType.
                item.SubItems.Add(record is UnassignedDocuments ? "Documents added singly" : record.SourceType.ToString());
                item.Tag = record;
                sourceList.Items.Add(item);
            }
            sourceList.EndUpdate();
        }

        public void SelectAllItem()
        {
            // Clears the list first so that the tile is left as the only selection.
            sourceList.SelectedItems.Clear();
            allItemControl.ClearSelection();
            allItemControl.SelectItem();
        }

        public void SelectItem(IndexableSourceRecord record)
        {
            foreach (ListViewItem item in sourceList.Items)
            {
                IndexableSourceRecord listed = (IndexableSourceRecord)item.Tag;
                // Unassigned documents are matched by type alone and any other record by ID. For
                // example, a record with ID 7 selects the row whose record has ID 7. If no row
                // matches, the All tile is selected instead.
                if ((listed is UnassignedDocuments && record is UnassignedDocuments)
                    || (!(listed is UnassignedDocuments) && !(record is UnassignedDocuments) && listed.ID == record.ID))
                {
                    SelectListItem(item);
                    return;
                }
            }
            SelectAllItem();
        }

        public void SelectLastItem()
        {
            // With an empty list there is no last row, so the tile is selected instead.
            if (sourceList.Items.Count == 0)
                SelectAllItem();
            else
                SelectListItem(sourceList.Items[sourceList.Items.Count - 1]);
        }

        public void DeselectAll()
        {
            // Unlike the selection methods, this raises no SourceSelect and keeps selectedSource.
            allItemControl.ClearSelection();
            allItemControl.Dehighlight();
            sourceList.SelectedItems.Clear();
        }

        // the tile's size follows its font, so the list is placed beside it at layout time
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // With the tile's Right at 160, its Top at 12 and a client area of 712 by 338, the
            // list gets x 172, width max(100, 516) = 516 and height max(50, 314) = 314.
            sourceList.Bounds = new Rectangle(allItemControl.Right + 12, allItemControl.Top,
                Math.Max(100, ClientSize.Width - allItemControl.Right - 36), Math.Max(50, ClientSize.Height - allItemControl.Top - 12));
        }

        private void SelectListItem(ListViewItem item)
        {
            sourceList.Focus();
            // Clearing first keeps a single selected row. Setting Selected raises
            // SelectedIndexChanged, and its handler goes on to raise SourceSelect.
            sourceList.SelectedItems.Clear();
            item.Selected = true;
            item.EnsureVisible();
        }

        private void allItemControl_SourceSelect(object sender, SourceSelectEventArgs e)
        {
            // Keeps the tile and the list from both showing a selection.
            sourceList.SelectedItems.Clear();
            OnSourceSelect(e.Record);
        }

        private void sourceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing a selection also raises this event with no item selected; returning here
            // avoids raising SourceSelect without a record.
            if (sourceList.SelectedItems.Count == 0)
                return;
            allItemControl.ClearSelection();
            allItemControl.Dehighlight();
            OnSourceSelect((IndexableSourceRecord)sourceList.SelectedItems[0].Tag);
        }

        private void OnSourceSelect(IndexableSourceRecord record)
        {
            selectedSource = record;
            if (SourceSelect != null)
                SourceSelect(this, new SourceSelectEventArgs(record));
        }

        private void sourceList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || sourceList.GetItemAt(e.X, e.Y) == null)
                return;
            IndexableSourceRecord record = (IndexableSourceRecord)sourceList.GetItemAt(e.X, e.Y).Tag;
            ContextMenuStrip popup = new ContextMenuStrip();
            // Every source can be reindexed. Unassigned documents get no edit or delete command.
            popup.Items.Add(IndexedSources.reindexSourceCommandText, null, new EventHandler(this.ContextMenu_Click));
            if (!(record is UnassignedDocuments))
            {
                popup.Items.Add(IndexedSources.editIndexSourceCommandText, null, new EventHandler(this.ContextMenu_Click));
                popup.Items.Add(IndexedSources.deleteSourceCommandText, null, new EventHandler(this.ContextMenu_Click));
            }
            popup.Show(sourceList, e.X, e.Y);
        }

        private void ContextMenu_Click(object sender, EventArgs e)
        {
            // The menu item's text is passed on as the option, so listeners compare it with the
            // IndexedSources command texts.
            item_OptionSelected(this, new OptionsPanel.OptionSelectedEventArgs((sender as ToolStripMenuItem).Text));
        }

        private void item_OptionSelected(object sender, OptionsPanel.OptionSelectedEventArgs e)
        {
            if (OptionSelected != null)
                OptionSelected(this, e);
        }

        private void InitializeComponent()
        {
            this.allItemControl = new IndexedSourcesAllItemControl();
            this.sourceList = new ListView();
            this.locationColumn = new ColumnHeader();
            this.typeColumn = new ColumnHeader();
            this.SuspendLayout();
            // 
            // allItemControl
            // 
            this.allItemControl.Location = new Point(12, 12);
            this.allItemControl.Name = "allItemControl";
            this.allItemControl.TabIndex = 0;
            // 
            // sourceList
            // 
            this.sourceList.Columns.AddRange(new ColumnHeader[] { this.locationColumn, this.typeColumn });
            this.sourceList.FullRowSelect = true;
            this.sourceList.HideSelection = false;
            this.sourceList.MultiSelect = false;
            this.sourceList.Location = new Point(172, 12);
            this.sourceList.Name = "sourceList";
            this.sourceList.Size = new Size(528, 314);
            this.sourceList.TabIndex = 1;
            this.sourceList.UseCompatibleStateImageBehavior = false;
            this.sourceList.View = View.Details;
            this.sourceList.SelectedIndexChanged += new EventHandler(this.sourceList_SelectedIndexChanged);
            this.sourceList.MouseUp += new MouseEventHandler(this.sourceList_MouseUp);
            // 
            // locationColumn
            // 
            this.locationColumn.Text = "Source";
            this.locationColumn.Width = 360;
            // 
            // typeColumn
            // 
            this.typeColumn.Text = "Type";
            this.typeColumn.Width = 150;
            // 
            // IndexedSourcesListControl
            // 
            this.Controls.Add(this.allItemControl);
            this.Controls.Add(this.sourceList);
            this.Name = "IndexedSourcesListControl";
            this.Size = new Size(712, 338);
            this.ResumeLayout(false);
        }
    }
}
