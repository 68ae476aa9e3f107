/*
 * A tool bar whose buttons only raise Requested events; the screen reads SelectedGroup,
 * WorkingGroup and OnlyUnassigned to do the work. SetComboSourceMirror subscribes to the group
 * list, and every change to it rebuilds the combo box while keeping the current choice where
 * possible. UnassignIsFor records the group being shown, and it enables Unassign for any group
 * except the default one. The constructor calls it with null, so Unassign starts out disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor
{
    /// <summary>
    /// Tool bar under a group grid: assign the selected documents to the group chosen in the combo box, unassign
    /// them from the group shown (not from the default group), and auto-assign all (or only unassigned)
    /// documents by the groups' roots. The screen does the work on the Requested events.
    /// </summary>
    [ToolboxItem(false)]
    internal class AttributeAssignerControl : UserControl
    {
        public event EventHandler AssignRequested;
        public event EventHandler UnassignRequested;
        public event EventHandler AutoAssignRequested;

        /// <summary>
        /// Holds the same AttributeView objects as the mirrored list, which lets FillCombo find the
        /// previous choice again by reference.
        /// </summary>
        public ToolStripComboBox comboBox1;

        /// <summary>
        /// Compared ignoring case; a group with this name can never be unassigned from.
        /// </summary>
        private readonly string defaultGroupName;
        private AttributeView workingGroup;
        /// <summary>
        /// The only list subscribed to; replacing it moves the subscription.
        /// </summary>
        private CustomBindingList<AttributeView> mirroredList;
        private ToolStrip toolStrip;
        private ToolStripButton assignButton;
        private ToolStripButton unassignButton;
        private ToolStripButton autoAssignButton;
        private ToolStripButton onlyUnassignedButton;

        public AttributeAssignerControl(string defaultGroupName)
        {
            this.defaultGroupName = defaultGroupName;
            InitializeComponent();
            UnassignIsFor(null);
        }

        /// <summary>Auto-assign only documents that have no group of this kind yet.</summary>
        public bool OnlyUnassigned
        {
            get { return onlyUnassignedButton.Checked; }
        }

        /// <summary>The group whose documents are shown: Unassign takes the selected documents out of it.</summary>
        public AttributeView WorkingGroup
        {
            get { return workingGroup; }
        }

        /// <summary>The group chosen to assign the selected documents to.</summary>
        public AttributeView SelectedGroup
        {
            get { return comboBox1.SelectedItem as AttributeView; }
        }

        public void UnassignIsFor(AttributeView group)
        {
            workingGroup = group;
            // For example, with a default group name of "Default", a group named "default" leaves
            // Unassign disabled and labelled plainly "Unassign".
            bool canUnassign = group != null && !string.Equals(group.Name, defaultGroupName, StringComparison.OrdinalIgnoreCase);
            unassignButton.Text = canUnassign ? "Unassign from \"" + group.Name + "\"" : "Unassign";
            unassignButton.Enabled = canUnassign;
        }

        /// <summary>Keeps the combo box's groups in step with the list (a copy, so choosing one does not move the grid).</summary>
        public void SetComboSourceMirror(CustomBindingList<AttributeView> list)
        {
            // Detaching from the old list stops its changes from refilling the combo box after it
            // has been replaced.
            if (mirroredList != null)
                mirroredList.ListChanged -= new ListChangedEventHandler(mirroredList_ListChanged);
            mirroredList = list;
            if (list != null)
                list.ListChanged += new ListChangedEventHandler(mirroredList_ListChanged);
            FillCombo();
        }

        private void mirroredList_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A change made off the UI thread is posted to it, because the combo box may only be
            // touched there.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(FillCombo));
            else
                FillCombo();
        }

        private void FillCombo()
        {
            // The current choice is kept across the rebuild when the same object is still listed;
            // otherwise the first group is chosen.
            object selected = comboBox1.SelectedItem;
            comboBox1.BeginUpdate();
            comboBox1.Items.Clear();
            if (mirroredList != null)
            {
                // Groups without a name, such as a row just added and not yet named, are left out.
                foreach (AttributeView view in mirroredList)
                    if (!string.IsNullOrEmpty(view.Name))
                        comboBox1.Items.Add(view);
            }
            comboBox1.EndUpdate();
            if (selected != null && comboBox1.Items.Contains(selected))
                comboBox1.SelectedItem = selected;
            else if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = 0;
            // Assign is available only when at least one named group exists.
            assignButton.Enabled = comboBox1.Items.Count > 0;
        }

        private void assignButton_Click(object sender, EventArgs e)
        {
            // The event is raised only when a group is chosen.
            if (SelectedGroup != null && AssignRequested != null)
                AssignRequested(this, EventArgs.Empty);
        }

        private void unassignButton_Click(object sender, EventArgs e)
        {
            // The event is raised only after UnassignIsFor has set a group.
            if (workingGroup != null && UnassignRequested != null)
                UnassignRequested(this, EventArgs.Empty);
        }

        private void autoAssignButton_Click(object sender, EventArgs e)
        {
            if (AutoAssignRequested != null)
                AutoAssignRequested(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            toolStrip = new ToolStrip();
            comboBox1 = new ToolStripComboBox();
            assignButton = new ToolStripButton("Assign");
            unassignButton = new ToolStripButton("Unassign");
            autoAssignButton = new ToolStripButton("Auto Assign");
            onlyUnassignedButton = new ToolStripButton("Only unassigned");

            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Width = 160;
            assignButton.ToolTipText = "Assign the selected documents to the group chosen on the left";
            assignButton.Click += new EventHandler(assignButton_Click);
            unassignButton.ToolTipText = "Take the selected documents out of the group shown";
            unassignButton.Click += new EventHandler(unassignButton_Click);
            autoAssignButton.ToolTipText = "Assign the documents whose URL starts with a group's auto assign path";
            autoAssignButton.Click += new EventHandler(autoAssignButton_Click);
            onlyUnassignedButton.CheckOnClick = true;
            onlyUnassignedButton.ToolTipText = "Auto assign only documents without a group";

            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.CanOverflow = false;
            toolStrip.Dock = DockStyle.Fill;
            toolStrip.Items.AddRange(new ToolStripItem[] {
                new ToolStripLabel("Selected documents:"), comboBox1, assignButton, new ToolStripSeparator(),
                unassignButton, new ToolStripSeparator(), autoAssignButton, onlyUnassignedButton });

            Controls.Add(toolStrip);
            Name = "AttributeAssignerControl";
            Size = new System.Drawing.Size(700, 28);
        }
    }
}
