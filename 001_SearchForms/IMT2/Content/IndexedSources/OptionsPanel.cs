/*
 * Shows a titled column of links. Assigning Commands replaces the whole set: the old links are
 * unhooked and removed, then the new ones are hooked up and stacked below the title. A click on
 * any link goes through link_LinkClicked and raises OptionSelected with that link's text. The
 * nested delegate and args class are also used by IndexedSourcesListControl to pass on its own
 * commands.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// The column of command links beside the source list; a click raises OptionSelected with the link's text.
    /// </summary>
    [ToolboxItem(false)]
    public class OptionsPanel : UserControl
    {
        public delegate void OptionSelectedEventHandler(object sender, OptionSelectedEventArgs e);

        public class OptionSelectedEventArgs : EventArgs
        {
            private string selectedOption;

            public OptionSelectedEventArgs(string selectedOption)
            {
                this.selectedOption = selectedOption;
            }

            public string SelectedOption
            {
                get { return selectedOption; }
            }
        }

        public event OptionSelectedEventHandler OptionSelected;

        private Label titleLabel;
        private LinkLabel[] commands;

        public OptionsPanel()
        {
            InitializeComponent();
        }

        public LinkLabel[] Commands
        {
            get { return commands; }
            set
            {
                // Old links are unhooked before they are removed so that they stop raising
                // OptionSelected. Removing a new delegate instance works because delegates are
                // matched by target and method.
                if (commands != null)
                {
                    foreach (LinkLabel link in commands)
                    {
                        link.LinkClicked -= new LinkLabelLinkClickedEventHandler(link_LinkClicked);
                        this.Controls.Remove(link);
                    }
                }
                commands = value;
                // Setting null removes every link and leaves only the title.
                if (commands == null)
                    return;

                // Links start below the title and are 24 pixels apart; three links land at y 34,
                // 58 and 82.
                int y = 34;
                foreach (LinkLabel link in commands)
                {
                    link.AutoSize = true;
                    link.Location = new Point(12, y);
                    link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
                    this.Controls.Add(link);
                    y += 24;
                }
            }
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link's text is what listeners receive, so changing a link's wording changes the
            // option they must match.
            if (OptionSelected != null)
                OptionSelected(this, new OptionSelectedEventArgs((sender as LinkLabel).Text));
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.titleLabel.ForeColor = Color.FromArgb(48, 72, 112);
            this.titleLabel.Location = new Point(8, 8);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Text = "Options";
            // 
            // OptionsPanel
            // 
            this.Controls.Add(this.titleLabel);
            this.Name = "OptionsPanel";
            this.Size = new Size(184, 261);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
