/*
 * Shows a single "All Sources" tile. Selecting it raises SourceSelect with an
 * AllIndexableSourceRecords whose ID is -1, and a right-click menu raises OptionSelected with the
 * chosen command's text, which matches the constants IndexedSources switches on. Highlight colours
 * are set by hand on selection and undone by Dehighlight, and leaving the control clears its
 * selection.
 */
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources 
{
	[ToolboxItem( false )]
	public class IndexedSourcesAllItemControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ListView listView1;

		public event OptionsPanel.OptionSelectedEventHandler OptionSelected;
		public event SourceSelectEventHandler SourceSelect;

		public IndexedSourcesAllItemControl()
		{
			this.components = null;

			InitializeComponent();

			this.listView1.LargeImageList = new System.Windows.Forms.ImageList();
			this.listView1.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
			// The resource key is the display name with spaces replaced by underscores.
			this.listView1.LargeImageList.Images.Add(Resources.ResourceManager.GetObject("Indexed Sources Large".Replace(' ','_')) as Image);
			this.listView1.Items.Add("All Sources",0);
			this.listView1.LargeImageList.ImageSize = new System.Drawing.Size(45, 50);

		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // SelectedIndexChanged also fires when the selection is cleared, so an empty selection
            // raises nothing.
            if (this.listView1.SelectedItems.Count > 0)
            {
                IndexableSourceRecord record = new AllIndexableSourceRecords();
                record.ID = -1;

                // Colours are set by hand so the tile shows as highlighted; Dehighlight restores
                // white and black.
                this.listView1.SelectedItems[0].BackColor = SystemColors.Highlight;
                this.listView1.SelectedItems[0].ForeColor = SystemColors.HighlightText;

                if (SourceSelect!=null)
                    SourceSelect(this,new SourceSelectEventArgs(record));
            }

		}

		internal void SelectItem()
		{
			this.listView1.Focus();
			// Selecting item 0, when it was not already selected, fires SelectedIndexChanged and
			// so raises SourceSelect for the All record.
			this.listView1.Items[0].Selected=true;		
		}

		private void IndexedSourcesAllItemControl_Leave(object sender, System.EventArgs e)
		{
			this.listView1.SelectedIndices.Clear();
		}

		internal void Dehighlight()
		{
			this.listView1.Items[0].BackColor = Color.White;
			this.listView1.Items[0].ForeColor = Color.Black;
		}

		internal void ClearSelection()
		{
			this.listView1.SelectedItems.Clear();
		}

		private void listView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ContextMenuStrip popup = new ContextMenuStrip();
				// Menu texts are the IndexedSources command constants, so the Text forwarded by
				// the click handler matches a case in its switch.
				popup.Items.Add(IndexedSources.addNewSourceCommandText, null, new EventHandler(this.ListView1_ContextMenu_Click));
				popup.Items.Add(IndexedSources.reindexSourceCommandText, null, new EventHandler(this.ListView1_ContextMenu_Click));
				popup.Items.Add(IndexedSources.deleteSourceCommandText, null, new EventHandler(this.ListView1_ContextMenu_Click));					
				popup.Show(this.listView1,e.X,e.Y);
			}
		}

		private void ListView1_ContextMenu_Click(object sender, EventArgs e)
		{
			if (OptionSelected!=null)
				OptionSelected(this,new OptionsPanel.OptionSelectedEventArgs((sender as ToolStripMenuItem).Text));
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.listView1 = new System.Windows.Forms.ListView();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(149, 100);
			this.panel1.TabIndex = 2;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left) 
			| AnchorStyles.Right)));
			this.panel2.BackColor = System.Drawing.Color.White;
			this.panel2.Controls.Add(this.listView1);
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Margin = new Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(143, 94);
			this.panel2.TabIndex = 3;
			// 
			// listView1
			// 
			this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Default;
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView1.Location = new System.Drawing.Point(12, 3);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(130, 90);
			this.listView1.TabIndex = 2;
			this.listView1.TileSize = new Size(128, 80);
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Tile;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
			// 
			// IndexedSourcesAllItemControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panel1);
			this.Margin=new Padding(0);
			this.Name = "IndexedSourcesAllItemControl";
			this.Size = new System.Drawing.Size(148, 99);
			this.Leave += new System.EventHandler(this.IndexedSourcesAllItemControl_Leave);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
