/*
 * Provides a vertical tab menu. TabLeftItem entries are stacked in an auto-sized FlowLayoutPanel,
 * and the menu scrolls by moving that panel's Top inside the fixed panel2. Scrolling comes from
 * the mouse wheel or from timers that run while an arrow panel is held. After each move
 * CheckScrollVisible shows or hides the arrows and swaps their images. Selecting an item first
 * asks each item to deselect, and any of them can cancel. The control then raises MenuSelect with
 * the item's content control. MenuItemsFinalized must be called after all items are added, so the
 * scroll message filter it installs can be removed again on Disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    [System.ComponentModel.ToolboxItem(false)]
    public class VerticalMenuBar : UserControl
    {
        /// <summary>
        /// Last item passed to OnMenuSelect, so DeactivateActiveMenuItem can ask it to deselect.
        /// </summary>
        private TabLeftItem activeItem = null;
        private List<TabLeftItem> menuItems = new List<TabLeftItem>();
        /// <summary>
        /// Null until MenuItemsFinalized runs, which is why the Disposed handler checks it before
        /// removing it.
        /// </summary>
        private ScrollPanelMessageFilter filter;
        private System.Windows.Forms.Timer scrollUpTimer;
        private System.Windows.Forms.Timer scrollDownTimer;
        /// <summary>
        /// Records whether an arrow shows its deactivated image, so the hover handlers leave that
        /// image in place.
        /// </summary>
        private bool bottomScrollDeactivated = false;
        private bool topScrollDeactivated = false;
        /// <summary>
        /// Interval of both scroll timers in milliseconds. Each tick moves the list 15 pixels.
        /// </summary>
        private int scrollInterval = 10; //Lower is Faster

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel bottomScrollPanel;
        private System.Windows.Forms.Panel topScrollPanel;
        private TabLeftItemTopBorder tabLeftItemTopBorder1;
        private System.ComponentModel.IContainer components = null;

        //Define the event raised when a menu item is selected
        public event MenuSelectEventHandler MenuSelect;

        #region MenuSelectEventArgs Event Args
        //Define a class to hold custom event info
        public class MenuSelectEventArgs : EventArgs
        {
            private bool _DisabledNonPro;
            private IContentControl _ContentControl;

            #region Properties
            public bool DisabledNonPro
            {
                get { return _DisabledNonPro; }
                set { _DisabledNonPro = value; }
            }
            public IContentControl ContentControl
            {
                get { return _ContentControl; }
                set { _ContentControl = value; }
            }
            #endregion
            
            /// <summary>
            /// Carries the selected item's content control and its DisabledNonPro flag, so
            /// listeners decide what a disabled item does.
            /// </summary>
            public MenuSelectEventArgs(IContentControl content, bool disabledNonPro)
            {
                ContentControl = content;
                DisabledNonPro = disabledNonPro;
            }
        } 
        #endregion

        // Declare the delegate (if using non-generic pattern).
        public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);

        /// <summary>
        /// CheckScrollVisible runs once the designer sizes are set, so the arrows match the initial
        /// layout.
        /// </summary>
        public VerticalMenuBar()
        {
            InitializeComponent();

            CheckScrollVisible();

            this.Disposed += VerticalMenuBar_Disposed;
            this.flowLayoutPanel1.MouseWheel += flowLayoutPanel1_MouseWheel;
        }


        private void flowLayoutPanel1_MouseWheel(object sender, MouseEventArgs e)
        {
            // One standard wheel notch (Delta 120) gives a shift of 24 px. Positive shifts move
            // the list down, which reveals earlier items.
            int shift = e.Delta / 5;
            shift = FixScrollShift(shift);
            // Moves the list only while there is hidden content in the wheel direction: above for
            // up, below for down.
            if ((flowLayoutPanel1.Top < 0 && e.Delta > 0)
                || (flowLayoutPanel1.Bottom > panel2.Height && e.Delta < 0))
                flowLayoutPanel1.Top += shift;
            CheckScrollVisible();
        }

        /// <summary>
        /// Limits a shift so the list never passes its ends. Example: Top -10 with shift 24 gives
        /// shift 10, so Top lands at 0. Bottom 420 inside a 398 px panel2 with shift -24 gives -22,
        /// so Bottom lands at 398.
        /// </summary>
        private int FixScrollShift(int shift)
        {
            if (flowLayoutPanel1.Top < 0 && shift > 0)
            {
                if (shift > Math.Abs(flowLayoutPanel1.Top))
                    shift = -flowLayoutPanel1.Top;
            }
            if (flowLayoutPanel1.Bottom > panel2.Height && shift < 0)
            {
                if (Math.Abs(shift) > flowLayoutPanel1.Bottom - panel2.Height)
                    shift = panel2.Height - flowLayoutPanel1.Bottom;
            }
            return shift;
        }

        private void VerticalMenuBar_Disposed(object sender, EventArgs e)
        {
            if (filter != null)
                Application.RemoveMessageFilter(filter);
        }

        /// <summary>
        /// When all items fit, both arrows are hidden. Otherwise each arrow is swapped to its
        /// deactivated image at its end and restored once the list moves away from it.
        /// </summary>
        private void CheckScrollVisible()
        {
            if (flowLayoutPanel1.Height <= panel2.Height)
            {
                topScrollPanel.Visible = false;
                bottomScrollPanel.Visible = false;
            }
            else
            {
                topScrollPanel.Visible = true;
                bottomScrollPanel.Visible = true;

                if (flowLayoutPanel1.Top == 0)
                {
                    topScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.scroll_up_deactivated;
                    topScrollDeactivated = true;
                }
                else
                {
                    if (topScrollDeactivated)
                    {
                        topScrollDeactivated = false;
                        topScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Up;
                    }
                }
                if (flowLayoutPanel1.Bottom < panel2.Bottom)
                {
                    bottomScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.scroll_down_deactivated;
                    bottomScrollDeactivated = true;
                }
                else
                {
                    if (bottomScrollDeactivated)
                    {
                        bottomScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Down;
                        bottomScrollDeactivated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new timer on each press, which keeps scrolling until MouseUp disposes it.
        /// </summary>
        private void topScrollPanel_MouseDown(object sender, MouseEventArgs e)
        {
            scrollUpTimer = new System.Windows.Forms.Timer();
            scrollUpTimer.Interval = scrollInterval;
            scrollUpTimer.Tick += scrollUpTimer_Tick;
            scrollUpTimer.Start();
        }

        private void scrollUpTimer_Tick(object sender, EventArgs e)
        {
            // The 15 px step is clamped by FixScrollShift, so the last tick stops exactly at Top
            // 0.
            if (flowLayoutPanel1.Top < 0) flowLayoutPanel1.Top += FixScrollShift(15);
            CheckScrollVisible();
        }

        private void topScrollPanel_MouseUp(object sender, MouseEventArgs e)
        {
            scrollUpTimer.Dispose();
        }

        private void bottomScrollPanel_MouseDown(object sender, MouseEventArgs e)
        {
            scrollDownTimer = new System.Windows.Forms.Timer();
            scrollDownTimer.Interval = scrollInterval;
            scrollDownTimer.Tick += scrollDownTimer_Tick;
            scrollDownTimer.Start();
        }

        private void scrollDownTimer_Tick(object sender, EventArgs e)
        {
            // Scrolls toward later items until the list bottom reaches panel2's height, with the
            // final step clamped.
            if (flowLayoutPanel1.Bottom > panel2.Height) flowLayoutPanel1.Top += FixScrollShift(-15);
            CheckScrollVisible();
        }

        private void bottomScrollPanel_MouseUp(object sender, MouseEventArgs e)
        {
            scrollDownTimer.Dispose();
        }

        /// <summary>
        /// Recomputes the arrows after the offset reset, because panel2's height changes with the
        /// control.
        /// </summary>
        private void CustomScrollFlowLayoutPanel_Resize(object sender, EventArgs e)
        {
            flowLayoutPanel1.Top = 0;//Added so doesnt screw up scroll when changed
            CheckScrollVisible();
        }

        public void AddMenuItem(string label, 
            string imageResourceIdentifier, 
            bool selected, 
            IContentControl contentControl)
        {
            // Adds an item that is not disabled.
            AddMenuItem(label, imageResourceIdentifier, selected, contentControl, false);
        }
        public void AddMenuItem(string label,
            string imageResourceIdentifier,
            bool selected,
            IContentControl contentControl,
            bool disabledNonPro)
        {
            // Wires Selected so clicking the item goes through newItem_Select and its cancellable
            // deselection.
            TabLeftItem newItem = new TabLeftItem(contentControl, disabledNonPro);
            newItem.Label = label;
            newItem.ImageResourceIdentifier = imageResourceIdentifier;
            newItem.Selected += newItem_Select;

            // An item added as selected is marked and announced right away, before it joins the
            // list. The other items are not deselected here.
            if (selected == true)
            {
                newItem.SelectItem();
                OnMenuSelect(newItem);
            }

            if (disabledNonPro)
            {
                // Disabled items are only greyed. They still raise Selected, and the
                // DisabledNonPro flag travels in the event args.
                newItem.ForeColor = Color.FromArgb(100,100,100);
            }

            flowLayoutPanel1.Controls.Add(newItem);
            menuItems.Add(newItem);
        }

        /// <summary>
        /// Asks each item in turn to deselect. The first item to set shouldCancel stops the whole
        /// selection. Items visited before it have already had DeselectItem called.
        /// </summary>
        private void newItem_Select(object sender, EventArgs e)
        {
            bool shouldCancel = false;

            foreach (TabLeftItem item in menuItems)
            {
                item.DeselectItem(ref shouldCancel);
                if (shouldCancel) return;
            }

            (sender as TabLeftItem).SelectItem();

            OnMenuSelect(sender);
        }

        private void OnMenuSelect(Object sender)
        { 
            // Remembers the item before notifying, so DeactivateActiveMenuItem works even when
            // nobody listens.
            activeItem = sender as TabLeftItem;
            
            //Make sure someone is listening to event
            if (MenuSelect != null)
            {
                MenuSelect(this, new MenuSelectEventArgs((sender as TabLeftItem).ContentControl, (sender as TabLeftItem).DisabledNonPro));
            }
        }

        /// <summary>
        /// Passes the model to every item's content control and skips items without one.
        /// </summary>
        public void SwitchModel(IndexModel model)
        {
            foreach (TabLeftItem item in menuItems)
            {
                if (item.ContentControl != null)
                {
                    item.ContentControl.SetModel(model);
                }
            }
        }

        /// <summary>
        /// Passes the caller's cancel flag to the active item, so the caller can see whether
        /// deselection was refused. With no active item the flag is left unchanged.
        /// </summary>
        internal void DeactivateActiveMenuItem(ref bool cancel)
        {
            if (activeItem != null)
                activeItem.DeselectItem(ref cancel);
        }

        /// <summary>
        /// The hover image replaces the normal one only while the arrow is active.
        /// </summary>
        private void topScrollPanel_MouseEnter(object sender, EventArgs e)
        {
            if (!topScrollDeactivated)
                topScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Up_Over;
        }

        private void topScrollPanel_MouseLeave(object sender, EventArgs e)
        {
            if (!topScrollDeactivated)
                topScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Up;
        }

        private void bottomScrollPanel_MouseEnter(object sender, EventArgs e)
        {
            if(!bottomScrollDeactivated)
                bottomScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Down_Over;
        }

        private void bottomScrollPanel_MouseLeave(object sender, EventArgs e)
        {
            if(!bottomScrollDeactivated)
                bottomScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Down;
        }
        
        /// <summary>
        /// Add scroll message filter, call after all menu items have been added.
        /// </summary>
        internal void MenuItemsFinalized()
        {
            // The filter gets the flow panel it scrolls, and VerticalMenuBar_Disposed removes it
            // from the application again.
            filter = new ScrollPanelMessageFilter(flowLayoutPanel1);
            Application.AddMessageFilter(filter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel2 sits 21 px down and clips the auto-sized flow panel. The 13 px arrow panels lie
        /// over its top and bottom edges, and the Resize handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.topScrollPanel = new System.Windows.Forms.Panel();
            this.bottomScrollPanel = new System.Windows.Forms.Panel();
            this.tabLeftItemTopBorder1 = new TabLeftItemTopBorder();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.flowLayoutPanel1);
            this.panel2.Location = new System.Drawing.Point(0, 21);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(179, 398);
            this.panel2.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, -8);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(179, 808);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // topScrollPanel
            // 
            this.topScrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.topScrollPanel.BackColor = System.Drawing.SystemColors.Control;
            this.topScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Up;
            this.topScrollPanel.Location = new System.Drawing.Point(0, 1);
            this.topScrollPanel.Margin = new System.Windows.Forms.Padding(0);
            this.topScrollPanel.Name = "topScrollPanel";
            this.topScrollPanel.Size = new System.Drawing.Size(179, 13);
            this.topScrollPanel.TabIndex = 2;
            this.topScrollPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.topScrollPanel_MouseDown);
            this.topScrollPanel.MouseEnter += new System.EventHandler(this.topScrollPanel_MouseEnter);
            this.topScrollPanel.MouseLeave += new System.EventHandler(this.topScrollPanel_MouseLeave);
            this.topScrollPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.topScrollPanel_MouseUp);
            // 
            // bottomScrollPanel
            // 
            this.bottomScrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bottomScrollPanel.BackColor = System.Drawing.SystemColors.Control;
            this.bottomScrollPanel.BackgroundImage = Zallavio.SearchEngine.Web.Properties.Resources.Scroll_Down;
            this.bottomScrollPanel.Location = new System.Drawing.Point(0, 425);
            this.bottomScrollPanel.Margin = new System.Windows.Forms.Padding(0);
            this.bottomScrollPanel.Name = "bottomScrollPanel";
            this.bottomScrollPanel.Size = new System.Drawing.Size(179, 13);
            this.bottomScrollPanel.TabIndex = 1;
            this.bottomScrollPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.bottomScrollPanel_MouseDown);
            this.bottomScrollPanel.MouseEnter += new System.EventHandler(this.bottomScrollPanel_MouseEnter);
            this.bottomScrollPanel.MouseLeave += new System.EventHandler(this.bottomScrollPanel_MouseLeave);
            this.bottomScrollPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.bottomScrollPanel_MouseUp);
            // 
            // tabLeftItemTopBorder1
            // 
            this.tabLeftItemTopBorder1.Location = new System.Drawing.Point(0, 0);
            this.tabLeftItemTopBorder1.Margin = new System.Windows.Forms.Padding(0);
            this.tabLeftItemTopBorder1.Name = "tabLeftItemTopBorder1";
            this.tabLeftItemTopBorder1.Size = new System.Drawing.Size(200, 1);
            this.tabLeftItemTopBorder1.TabIndex = 3;
            // 
            // VerticalMenuBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabLeftItemTopBorder1);
            this.Controls.Add(this.topScrollPanel);
            this.Controls.Add(this.bottomScrollPanel);
            this.Controls.Add(this.panel2);
            this.Name = "VerticalMenuBar";
            this.Size = new System.Drawing.Size(179, 439);
            this.Resize += new System.EventHandler(this.CustomScrollFlowLayoutPanel_Resize);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
