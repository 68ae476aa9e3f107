/*
 * Hosts the indexed-sources screen: a horizontal split with the source list and a panel of command
 * links on top, the document list below, and overlays shown when no model is set or nothing has
 * been imported. Commands come from either the links or the source list's own OptionSelected
 * event, and all go through optionsPanel1_OptionSelected. That handler runs an IIndexAction and
 * then calls the four-flag RefreshView to decide what to reload and which source to reselect.
 * Selecting a source enables or disables the links for that record type and reloads the document
 * list. Models are attached through SetModel so the view follows their SourceListInvalidated
 * event.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using System.Drawing;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	public class IndexedSources : ContentControl
	{
		/// <summary>
		/// Each command text is also the key matched in optionsPanel1_OptionSelected, so any option
		/// string raised by a link or menu item must equal one of these exactly, including the
		/// ampersand that marks the mnemonic.
		/// </summary>
		internal const string addNewSourceCommandText = "&Import New Source";
		internal const string reindexSourceCommandText = "&Re-import Source";
		internal const string deleteSourceCommandText = "&Delete Source";
		internal const string editIndexSourceCommandText = "&Edit Source Parameters";
		internal const string addDocumentCommandText = "&Add New Document";

		private System.Windows.Forms.SplitContainer sc_rightSplitContainer;
		private IndexedSourcesListControl indexedSourcesListControl1;
		private DocumentList documentList1;
		private OptionsPanel optionsPanel1;
		private ReaderExceptionLog readerLog;

		protected override bool ControlNeedsToUpdateSelf()
		{
			return this.documentList1.DocumentListIsDirty;
		}

		public override void Activate()
		{
			this.sc_rightSplitContainer.ActiveControl = this.indexedSourcesListControl1;
			base.Activate();
		}

		public override void Deactivate(ref bool cancel)
		{
            this.indexedSourcesListControl1.DeselectAll();
            base.Deactivate(ref cancel);
		}

		public override void SetModel(IndexModel model)
		{
			// this.model still holds the previous model here because base.SetModel runs last;
			// unhooking it first stops an old model from refreshing this view and avoids a second
			// handler when the same model is set again.
			if (this.model != null)
				this.model.SourceListInvalidated -= new EventHandler(model_SourceListInvalidated);
			this.indexedSourcesListControl1.DeselectAll();
			this.documentList1.SetModel(model);
			model.SourceListInvalidated += new EventHandler(model_SourceListInvalidated);
			base.SetModel(model);
		}

		private void model_SourceListInvalidated(object sender, EventArgs e)
		{
			this.RefreshView();
		}

		public IndexedSources()
		{
			InitializeComponent();
			this.indexedSourcesListControl1.SourceSelect+=new SourceSelectEventHandler(indexedSourcesListControl1_SourceSelect);
			// The source list's OptionSelected and the options panel's OptionSelected share one
			// handler, so a command behaves the same whichever control raised it.
			this.indexedSourcesListControl1.OptionSelected +=new OptionsPanel.OptionSelectedEventHandler(optionsPanel1_OptionSelected);

			//for showing themed overlays over right panels
			this.sc_rightSplitContainer.Panel1.Controls.Add(this.pleaseSelect);
			this.sc_rightSplitContainer.Panel1.Controls.Add(this.pleaseImport);

			// pleaseSelect fills the top panel, while pleaseImport gets a fixed starting size
			// anchored on all four sides so it resizes with the panel.
			this.pleaseSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pleaseImport.Size = new System.Drawing.Size(732,338);
			this.pleaseImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;	

			this.addNewSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			this.reindexSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			this.deleteSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			this.editIndexSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			this.addDocumentLink.LinkBehavior = LinkBehavior.HoverUnderline;

			// UseMnemonic makes the ampersand in each text mark a keyboard shortcut, and
			// LinkLabelEx turns that key press into a link click.
			this.addNewSourceLink.UseMnemonic=true;
			this.reindexSourceLink.UseMnemonic=true;
			this.deleteSourceLink.UseMnemonic=true;
			this.editIndexSourceLink.UseMnemonic=true;
			this.addDocumentLink.UseMnemonic=true;

			this.addNewSourceLink.Text = addNewSourceCommandText;
			this.reindexSourceLink.Text = reindexSourceCommandText;
			this.deleteSourceLink.Text = deleteSourceCommandText;
			this.editIndexSourceLink.Text = editIndexSourceCommandText;
			this.addDocumentLink.Text = addDocumentCommandText;

			this.optionsPanel1.Commands = new LinkLabel[]{this.addNewSourceLink,this.editIndexSourceLink,this.reindexSourceLink,this.deleteSourceLink, this.addDocumentLink};
			this.optionsPanel1.OptionSelected +=new OptionsPanel.OptionSelectedEventHandler(optionsPanel1_OptionSelected);

			this.readerLog = new ReaderExceptionLog();
		}

		/// <summary>
		/// These are created by field initializers, which run before the constructor body, so they
		/// already exist when the constructor configures them.
		/// </summary>
		LinkLabel addNewSourceLink = new LinkLabelEx();
        LinkLabel reindexSourceLink = new LinkLabelEx();
        LinkLabel deleteSourceLink = new LinkLabelEx();
        LinkLabel editIndexSourceLink = new LinkLabelEx();
        LinkLabel addDocumentLink = new LinkLabelEx();

        PleaseSelectIndex pleaseSelect = new PleaseSelectIndex();
		PleaseImport pleaseImport = new PleaseImport();

		private void optionsPanel1_OptionSelected(object sender, OptionsPanel.OptionSelectedEventArgs e)
		{
			IIndexAction action = null;

			// The same readerLog is initialised before every command and handed to whichever
			// action runs.
			this.readerLog.Init();
			switch(e.SelectedOption)
			{
				case addNewSourceCommandText:
                    action = new AddSourceForm_Actions.AddSourceAction(ParentForm, this.model,this.readerLog);
					action.Start();
					 
                    // If the import was cancelled all flags are false and the current source is
                    // just reselected; if it succeeded both lists reload and, since
                    // selectLastSource is true, the last item is selected and the null source is
                    // ignored.
                    if (!action.DidAction)
						RefreshView(this.indexedSourcesListControl1.SelectedSource,action.DidAction,action.DidAction,action.DidAction);
					else
						RefreshView(null,action.DidAction,action.DidAction,action.DidAction);
					break;
				case reindexSourceCommandText:
                    action = new AddSourceForm_Actions.AddSourceAction(ParentForm, this.model, this.readerLog, AddSourceForm_Actions.AddSourceAction.Mode.Reimport, this.indexedSourcesListControl1.SelectedSource);
					action.Start();
					// Only the document list is reset here, and the same source is reselected.
					RefreshView(this.indexedSourcesListControl1.SelectedSource,false,true, false);
					return;
				case editIndexSourceCommandText:
                    action = new AddSourceForm_Actions.AddSourceAction(ParentForm, this.model, this.readerLog, AddSourceForm_Actions.AddSourceAction.Mode.Edit, this.indexedSourcesListControl1.SelectedSource);
					action.Start();
					// Only the source list is reloaded and the previous source reselected; the
					// document list is kept.
					RefreshView(this.indexedSourcesListControl1.SelectedSource,true,false, false);
					return;
				case deleteSourceCommandText:
                    action = new DeleteSourceAction(ParentForm, this.model, this.readerLog, this.indexedSourcesListControl1.SelectedSource);
					action.Start();
					// After a delete all three flags are true, so both lists reload and the last
					// item is selected in place of the removed source; if nothing was deleted the
					// current source is simply reselected.
					RefreshView(this.indexedSourcesListControl1.SelectedSource,action.DidAction,action.DidAction,action.DidAction);
					return;
				case addDocumentCommandText:
                    action = new AddDocumentAction(ParentForm, this.model, this.readerLog);
					action.Start();
                    // The source list is re-read only when the import overlay was showing, because
                    // a new document can make unassigned documents non-empty and lift the overlay;
                    // the document list always resets.
                    RefreshView(this.indexedSourcesListControl1.SelectedSource, this.pleaseImport.Visible, true, false);
                    return;
			}
		}

		protected override void RefreshView()
		{
			// Default refresh, also used on SourceListInvalidated: both lists reload, and with a
			// null source and selectLastSource false the All item ends up selected.
			RefreshView(null,true,true,false);
		}

		/// <summary>
		/// selectedSource is used only when selectLastSource is false; a null source or an
		/// AllIndexableSourceRecords selects the All item, any other record is selected directly.
		/// </summary>
		private void RefreshView(IndexableSourceRecord selectedSource, bool refreshSourceList, bool refreshDocumentList, bool selectLastSource)
		{
			// Without a model the list and command panel are hidden behind pleaseSelect and no
			// selection is attempted.
			if (model ==null)
			{
				indexedSourcesListControl1.Visible=false;
				pleaseSelect.Visible=true;
                this.documentList1.Enabled = false;
				optionsPanel1.Visible = false;
			}
			else
			{
                this.documentList1.Enabled = true;
				optionsPanel1.Visible = true;
				pleaseSelect.Visible=false;

				if (refreshSourceList)
				{
					ArrayList sourceList = (model.GetIndexedSources());

					// The import overlay appears when the list has at most one entry and there are
					// no unassigned documents; for example Count 1 with none unassigned hides the
					// list, disables edit, delete and re-import, and leaves Add Document enabled.
					if (!(sourceList.Count>1 || !model.IsUnassignedDocsEmpty()))
					{
						indexedSourcesListControl1.Visible=false;
						pleaseImport.Visible=true;
						this.editIndexSourceLink.Enabled = false;
						this.deleteSourceLink.Enabled = false;
						this.reindexSourceLink.Enabled = false;
						this.addDocumentLink.Enabled = true;
					}
					else
					{
						pleaseImport.Visible=false;
						indexedSourcesListControl1.Visible=true;
						this.indexedSourcesListControl1.SetSourceList(sourceList);
					}
				}
			
				if (refreshDocumentList)
					this.documentList1.Reset();

				// No selection is made while the import overlay is up, since the list is hidden
				// then.
				if (!pleaseImport.Visible)
				{
					if (selectedSource == null && !selectLastSource)
						indexedSourcesListControl1.SelectAllItem();
					else if (!selectLastSource)
                    {
                        if (selectedSource is AllIndexableSourceRecords)
                            indexedSourcesListControl1.SelectAllItem();
                        else
                            indexedSourcesListControl1.SelectItem(selectedSource);
                    }
					else
						indexedSourcesListControl1.SelectLastItem();
				}
			}
		}

		private delegate void OneBool(Boolean a);

		private void indexedSourcesListControl1_SourceSelect(object sender, SourceSelectEventArgs e)
		{
			// Edit is off for the All entry (Location "All") and for unassigned documents;
			// re-import and delete are off only for unassigned documents; adding documents is
			// allowed only on unassigned documents or All.
			this.editIndexSourceLink.Enabled = e.Record.Location != "All" && !(e.Record is UnassignedDocuments);
			this.reindexSourceLink.Enabled = !(e.Record is UnassignedDocuments);
			this.deleteSourceLink.Enabled = !(e.Record is UnassignedDocuments);
			this.addDocumentLink.Enabled = e.Record is UnassignedDocuments || e.Record is AllIndexableSourceRecords;

			// The list is reset before ShowDocuments so the new record's documents replace the old
			// ones.
			this.documentList1.Reset();
			this.documentList1.ShowDocuments(e.Record);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.sc_rightSplitContainer = new System.Windows.Forms.SplitContainer();
			this.optionsPanel1 = new OptionsPanel();
			this.indexedSourcesListControl1 = new IndexedSourcesListControl();
			this.documentList1 = new DocumentList();
			this.sc_rightSplitContainer.Panel1.SuspendLayout();
			this.sc_rightSplitContainer.Panel2.SuspendLayout();
			this.sc_rightSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// sc_rightSplitContainer
			// 
			this.sc_rightSplitContainer.BackColor = System.Drawing.Color.Transparent;
			this.sc_rightSplitContainer.BorderStyle = BorderStyle.FixedSingle;
			this.sc_rightSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sc_rightSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.sc_rightSplitContainer.Name = "sc_rightSplitContainer";
			this.sc_rightSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// sc_rightSplitContainer.Panel1
			// 
			this.sc_rightSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
			this.sc_rightSplitContainer.Panel1.Controls.Add(this.optionsPanel1);
			this.sc_rightSplitContainer.Panel1.Controls.Add(this.indexedSourcesListControl1);
			// 
			// sc_rightSplitContainer.Panel2
			// 
			this.sc_rightSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
			this.sc_rightSplitContainer.Panel2.Controls.Add(this.documentList1);
			this.sc_rightSplitContainer.Size = new System.Drawing.Size(930, 786);
			this.sc_rightSplitContainer.SplitterDistance = 340;
			this.sc_rightSplitContainer.TabIndex = 1;
			// 
			// optionsPanel1
			// 
			this.optionsPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.optionsPanel1.BackColor = System.Drawing.Color.Transparent;
			this.optionsPanel1.Commands = null;
			this.optionsPanel1.Font = new System.Drawing.Font("Segoe UI", 8F);
			this.optionsPanel1.Location = new System.Drawing.Point(718, 57);
			this.optionsPanel1.Name = "optionsPanel1";
			this.optionsPanel1.Size = new System.Drawing.Size(184, 261);
			this.optionsPanel1.TabIndex = 1;
			// 
			// indexedSourcesListControl1
			// 
			this.indexedSourcesListControl1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left) 
			| AnchorStyles.Right));
			this.indexedSourcesListControl1.BackColor = System.Drawing.Color.Transparent;
			this.indexedSourcesListControl1.Font = new System.Drawing.Font("Segoe UI", 8F);
			this.indexedSourcesListControl1.Location = new System.Drawing.Point(0, 0);
			this.indexedSourcesListControl1.Name = "indexedSourcesListControl1";
			this.indexedSourcesListControl1.Size = new System.Drawing.Size(712, 338);
			this.indexedSourcesListControl1.TabIndex = 0;
			// 
			// documentList1
			// 
			this.documentList1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.documentList1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.documentList1.Location = new System.Drawing.Point(0, 0);
			this.documentList1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.documentList1.Name = "documentList1";
			this.documentList1.Size = new System.Drawing.Size(928, 440);
			this.documentList1.TabIndex = 0;
			// 
			// IndexedSources
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.sc_rightSplitContainer);
			this.Name = "IndexedSources";
			this.Size = new System.Drawing.Size(930, 786);
			this.sc_rightSplitContainer.Panel1.ResumeLayout(false);
			this.sc_rightSplitContainer.Panel2.ResumeLayout(false);
			this.sc_rightSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// LinkLabel whose mnemonic key raises LinkClicked for its first link, so the underlined
	/// shortcut acts like clicking the command.
	/// </summary>
	internal class LinkLabelEx : LinkLabel
	{
		protected override bool ProcessMnemonic(char charCode)
		{
            if (base.ProcessMnemonic(charCode))
            {
               
                // A label with no links has nothing to click, so the mnemonic is reported as not
                // handled.
                if (this.Links.Count == 0)
                    return false;

                this.OnLinkClicked(new LinkLabelLinkClickedEventArgs(this.Links[0]));

                return true;
            }
            return false;
		}
	}
}
