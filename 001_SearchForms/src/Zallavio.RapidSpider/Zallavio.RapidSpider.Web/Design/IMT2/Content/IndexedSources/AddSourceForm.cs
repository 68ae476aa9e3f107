/*
 * A Windows Forms dialog that collects the settings of an indexable source (type, location, query,
 * unique field, result URL and an opaque extension-data string) and hands every action to its host
 * by raising events instead of importing anything itself. The type list is filled from the
 * SourceType enum, and choosing a type relabels, resets and enables the fields from a per-type
 * fields attribute, then re-checks which buttons may be used. One button cycles through Import,
 * Pause and Resume using the importing and paused flags. The host reports back through
 * UpdateImport, SetServerErrorLogExists and OnImportEnd, which move the work onto the UI thread
 * when called from another thread. The constructor's mode either locks the fields for a re-import
 * or swaps the import buttons for Save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    internal class AddSourceForm : Form
    {
        public delegate void OneString(string m);
        public event EventHandler ImportIndexableSource;    // fires when import triggered
        public event EventHandler CancelImportIndexableSource;    // fires when import cancelled
        public event EventHandler TogglePauseImportIndexableSource;    // fires when import paused/unpaused
        public event EventHandler TestConnection;    // fires when Test Import triggered
        public event EventHandler Save;    // fires when save triggered
        public event EventHandler ShowErrorLog;    // fires when the error log is requested
        /// <summary>
        /// Written into resultURLTB whenever the newly chosen type defines a result URL label; the
        /// three numbered placeholders are left unfilled here.
        /// </summary>
        private string defaultResultURL = "http://localhost/recordViewer.aspx?key={0}&keyField={1}&sourceID={2}";
        /// <summary>
        /// Shown by the type help pop-up whatever type is selected, unlike the per-type help texts.
        /// </summary>
        private string sourceTypeHelp = "Choose the type of source that you wish to import documents from.\nWebsite - to crawl a web-site.\nFileSystemDocumentStore - to import documents from a virtual directory on this machine.\nMSSQL, Oracle, OLE, CustomDataSetProvider - to import data from a database or dataset";

        /// <summary>
        /// Kept apart from any control: the type change handler clears it, and a preloaded source
        /// or the More Options dialog replaces it.
        /// </summary>
        private string extData = "";
        /// <summary>
        /// Only meaningful while importing is true; importBT_Click flips it, and it is reset to
        /// false only when the next import starts.
        /// </summary>
        private bool paused = false;
        private bool importing = false;

        private IndexableSourceRecord _PreloadedSource;
        /// <summary>
        /// The setter copies the record into the controls, Type first: changing the selection fires
        /// typeList_SelectedIndexChanged, which resets location and result URL and clears the
        /// extension data, so the later assignments must come after it to survive. Assigning null
        /// stores null and leaves the controls as they are.
        /// </summary>
        public IndexableSourceRecord PreloadedSource
        {
            get
            {
                return this._PreloadedSource;
            }
            set
            {
                this._PreloadedSource = value;

                if (_PreloadedSource != null)
                {
                    this.Type = PreloadedSource.SourceType.ToString();
                    this.Query = PreloadedSource.Query;
                    this.ResultURL = PreloadedSource.ResultURL;
                    this.DataLocation = PreloadedSource.Location;
                    this.UniqueColumn = PreloadedSource.UniqueColumn;
                    this._ExtensionData = PreloadedSource.ExtensionData;
                }
            }
        }

        private bool CanTestImport
        {
            get
            {                
                if (PreloadedSource is UnassignedDocuments)
                    return false;
                
                else if (typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.MSSQL_DB) ||
                    typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.Oracle_DB) ||
                    typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.OLE_DB))
                {
                    return queryTB.Text.Length > 0 && locationTB.Text.Length > 0;
                }
                else if (typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.CustomDataSetProvider))
                {
                    return queryTB.Text.Length > 0 && locationTB.Text.Length > 0;
                }
                else if (typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.Website))
                {
                    return locationTB.Text.Length > ("http://".Length);
                }
                else if (typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.FileSystemDocumentStore))
                {
                    return queryTB.Text.Length > 0 && locationTB.Text.Length > 0 ;
                }
                return false;
            }
        }

        /// <summary>
        /// The two preloaded record kinds may always be imported. The three database types also
        /// need a unique field; every other type follows CanTestImport.
        /// </summary>
        private bool CanImport
        {
            get
            {
                if (PreloadedSource is UnassignedDocuments || PreloadedSource is AllIndexableSourceRecords)
                    return true;

                else if (typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.MSSQL_DB) ||
                    typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.OLE_DB) ||
                    typeList.SelectedItem.ToString() == Enum.GetName(typeof(SourceType), SourceType.Oracle_DB))
                {
                    return CanTestImport && uniqueFieldTB.Text.Length > 0;
                }
                return CanTestImport;
            }
        }

        public AddSourceForm() : this(AddSourceAction.Mode.Add) { }
        /// <summary>
        /// Assigned before OnImportEnd runs in the constructor, because OnImportEnd reads it.
        /// </summary>
        AddSourceForm_Actions.AddSourceAction.Mode mode;
        /// <summary>
        /// InitializeComponent wires the handlers, so the SelectedIndex = 0 inside InitDBTypes
        /// already runs typeList_SelectedIndexChanged. OnImportEnd then sets the idle button state,
        /// and the mode branches below come last so their locks and hidden buttons are not undone
        /// by it.
        /// </summary>
        public AddSourceForm(AddSourceForm_Actions.AddSourceAction.Mode mode)
        {
            InitializeComponent();
            
            this.mode = mode;

            InitDBTypes();
            SetHelpTexts();
            OnImportEnd(); //i.e. its not importing anything yet
            
            if (mode == AddSourceAction.Mode.Reimport)
            {
                // Re-import locks every field, so the values loaded into the form are the ones
                // used.
                typeList.Enabled = false;
                locationTB.ReadOnly = true;
                queryTB.ReadOnly = true;
                uniqueFieldTB.ReadOnly = true;
                resultURLTB.ReadOnly = true;
                moreOptionsBT.Enabled = false;
                this.Text = "Reimport Source";
                groupBox1.Text = "Reimport from indexable source";
                label5.Text = "This form is used to re-import an 'indexable source' to the index.  An indexable source is a resource or location that holds items (documents) to be indexed.  A source can be; a web-site to crawl, a set of documents under a local directory, a database or a custom DataSet from your own assembly.  Choose the 'type of source' and fill in the required fields - the help icons next to the field provide context info.  It's suggested that you keep Windows Explorer closed or away from the Index Directory during importation, for maximum speed.";
                
            }
            else if (mode == AddSourceAction.Mode.Edit)
            {
                // Edit mode hides Import, Stop and the error log, shows Save instead, and fixes
                // the type.
                this.Text = "Edit Source Import Parameters";
                groupBox1.Text = "Edit import parameters";
                label5.Text = "This form is used to edit the parameters used to import data from a source - it will not automatically re-import the source, please use the 'Re-import Source' action for that.";
                importBT.Visible = false;
                cancelBT.Visible = false;
                errorLogBT.Visible = false;
                saveBT.Visible = true;
                cancelBT.Text = "Cancel";
                typeList.Enabled = false;
            }
        }

        /// <summary>
        /// Parses the selected item back into SourceType, so it needs a selected item that is an
        /// enum name; InitDBTypes makes this true before the constructor calls it.
        /// </summary>
        private void SetHelpTexts()
        {
            SourceType a = (SourceType)Enum.Parse(typeof(SourceType), typeList.SelectedItem.ToString());
            IndexableSourceFieldHelpAttribute help = IndexableSourceFieldHelpAttribute.GetAttribute(a);
            helpPopUpLocation.HelpText = help.LocationHelp;
            helpPopUpQuery.HelpText = help.QueryHelp;
            helpPopUpUnique.HelpText = help.UniqueHelp;
            helpPopUpResultURL.HelpText = help.ResultURLHelp;
            helpPopUpSourceType.HelpText = this.sourceTypeHelp;
        }

        /// <summary>
        /// Replaces the designer's item list with one entry per enum name. A type is left out only
        /// when its persistence attribute says it is not persisted; if the attribute lookup throws,
        /// the type is kept. Selecting index 0 raises ArgumentOutOfRangeException if no type is
        /// left.
        /// </summary>
        internal void InitDBTypes()
        {
            Type enumType = typeof(SourceType);
            typeList.Items.Clear();

            foreach (string name in Enum.GetNames(enumType))
            {
                //check the attribute for this type is not excluded from the design
                bool a = true; //the default
                try
                {
                    a = IndexableSourceRecordPersistenceAttribute.GetAttribute((SourceType)Enum.Parse(typeof(SourceType), name)).IsPersisted;
                }
                catch (Exception)
                {
                }
                if (a) //add if allowed by attribute
                    typeList.Items.Add(name);
            }
            typeList.SelectedIndex = 0;
        }

        private delegate void OneBool(bool a);
        /// <summary>
        /// Invoke runs this same method again on the UI thread and blocks the caller until it is
        /// done.
        /// </summary>
        public void SetServerErrorLogExists(bool exists)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new OneBool(SetServerErrorLogExists), new object[] { exists});
            }
            else
            {
                this.errorLogBT.Enabled = exists;
            }
        }

        /// <summary>
        /// The getter throws NullReferenceException when nothing is selected. Setting a different
        /// item fires typeList_SelectedIndexChanged and its resets.
        /// </summary>
        public string Type
        {
            get
            {
                return typeList.SelectedItem.ToString();
            }
            set
            {
                typeList.SelectedItem = value;
            }
        }

        public string DataLocation
        {
            get
            {
                return locationTB.Text;
            }
            set
            {
                locationTB.Text = value;
            }
        }

        public string Query
        {
            get
            {
                return queryTB.Text;
            }
            set
            {
                queryTB.Text = value;
            }
        }

        public string UniqueColumn
        {
            get
            {
                return uniqueFieldTB.Text;
            }
            set
            {
                uniqueFieldTB.Text = value;
            }
        }

        public string ResultURL
        {
            get
            {
                return resultURLTB.Text;
            }
            set
            {
                resultURLTB.Text = value;
            }
        }

        /// <summary>
        /// Passed as-is to IndexableSourceRecordFactory in moreOptionsBT_Click; this form never
        /// reads its contents.
        /// </summary>
        internal string _ExtensionData
        {
            get { return extData; }
            set
            {
                extData = value;
            }
        }

        /// <summary>
        /// A null label text in the fields attribute marks a field the type does not use: its label
        /// is blanked and SetControlEnables disables its box. Location and result URL are reset to
        /// the type's defaults, but query and unique field keep their text. Extension data is
        /// cleared because it belonged to the previous type.
        /// </summary>
        private void typeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceType a = (SourceType)Enum.Parse(typeof(SourceType), typeList.SelectedItem.ToString());
            IndexableSourceFieldsAttribute att = (IndexableSourceFieldsAttribute)IndexableSourceFieldsAttribute.GetAttribute(a);

            locationLabel.Text = att.LocationText != null ? att.LocationText : "";
            locationTB.Text = att.LocationDefaultValue == null ? "" : att.LocationDefaultValue;
            queryLabel.Text = att.QueryText != null ? att.QueryText : "";

            uniqueFieldLabel.Text = att.UniqueText != null ? att.UniqueText : "";

            resultURLLabel.Text = att.ResultURLText != null ? att.ResultURLText : "";
            resultURLTB.Text = att.ResultURLText != null ? defaultResultURL : "";

            SetControlEnables(a, att);
            _ExtensionData = "";

            AssessImportButtons();

            SetHelpTexts();
        }

        /// <summary>
        /// Only the location label is enabled or disabled; the other labels stay enabled and are
        /// just blanked. Browse is offered only for the file-system store.
        /// </summary>
        private void SetControlEnables(SourceType type, IndexableSourceFieldsAttribute att)
        {
            locationLabel.Enabled = (att.LocationText != null);
            queryTB.Enabled = (att.QueryText != null);
            locationTB.Enabled = locationLabel.Enabled;
            uniqueFieldTB.Enabled = (att.UniqueText != null);
            resultURLTB.Enabled = (att.ResultURLText != null);
            moreOptionsBT.Enabled = att.MoreOptions;
            btBrowse.Enabled = (type == SourceType.FileSystemDocumentStore);
        }

        /// <summary>
        /// The first branch starts an import, the other two pause or resume it. For the file-system
        /// store, spaces in the query are encoded before the start, so "my docs" becomes
        /// "my%20docs"; this edit also fires queryTB_TextChanged. OnImportStart disables
        /// everything, then Stop and this button are enabled again, relabelled Pause, before the
        /// event is raised, so a handler sees importing already true.
        /// </summary>
        private void importBT_Click(object sender, EventArgs e)
        {
            if (!importing)
            {
                SourceType type = (SourceType)Enum.Parse(typeof(SourceType), typeList.SelectedItem.ToString());
                if (SourceType.FileSystemDocumentStore == type)
                    queryTB.Text = queryTB.Text.Replace(" ", "%20");

                OnImportStart();
                cancelBT.Enabled = true;
                importBT.Text = "Pause";
                importBT.Enabled = true;
                paused = false;

                if (ImportIndexableSource != null)
                    ImportIndexableSource(this, null);

            }
            else if (importing && !paused)
            {
                // Pause and resume raise the same event; the paused flag and the button text are
                // what tell the two states apart.
                paused = true;
                importBT.Text = "Resume";
                if (TogglePauseImportIndexableSource != null)
                    TogglePauseImportIndexableSource(this, null);
            }
            else if (importing && paused)
            {
                paused = false;
                importBT.Text = "Pause";
                if (TogglePauseImportIndexableSource != null)
                    TogglePauseImportIndexableSource(this, null);
            }
        }
        private delegate void IntArgument(int arg);
        private delegate void StringArgument(string arg);
        private delegate void IntStringArgument(int arg, int arg2, string a2);
        /// <summary>
        /// The label's InvokeRequired decides whether to marshal. Invoke blocks the reporting
        /// thread until the label is updated.
        /// </summary>
        public void UpdateImport(int itemsImported, int totalItems, string lastURL)
        {
            // If calling UI thread, or no call back method was supplied, update immediately.
            if (recordsImportedLabel.InvokeRequired)
                recordsImportedLabel.Invoke(new IntStringArgument(UpdateImport_Invoked), new object[] { itemsImported, totalItems, lastURL});
            else
                UpdateImport_Invoked(itemsImported, totalItems, lastURL);
        }

        public void UpdateImport(string mesg)
        {
            // If calling UI thread, or no call back method was supplied, update immediately.
            if (recordsImportedLabel.InvokeRequired)
                recordsImportedLabel.Invoke(new StringArgument(UpdateImport_Invoked), new object[] { mesg });
            else
                UpdateImport_Invoked(mesg);
        }

        /// <summary>
        /// For example (25, -1, url) shows "25 items indexed so far..." with the url on a second
        /// line, (25, 100, url) shows "25 (of 100) items...", 0 shows the waiting text, and any
        /// negative count blanks the label.
        /// </summary>
        private void UpdateImport_Invoked(int itemsImported, int totalItems, string lastURL)
        {
            string text;
            if (itemsImported > 0 && totalItems==-1)
                text = (itemsImported).ToString() + " items indexed so far...\r\n" + lastURL;
            else if (itemsImported > 0)
                text = (itemsImported).ToString() + " (of " + totalItems.ToString() + ") items indexed so far...\r\n" + lastURL;
            else if (itemsImported == 0)
                text = "Waiting for DNS / server response...";
            else
                text = "";

            // The assignment is skipped when the text is unchanged.
            if (recordsImportedLabel.Text != text)
            {
                recordsImportedLabel.Text = text;
            }
            
        }

        private void UpdateImport_Invoked(string mesg)
        {
            recordsImportedLabel.Text = mesg;
        }

        private delegate void NoArgs();
        /// <summary>
        /// Also called by the constructor to set the idle state. Import is enabled without
        /// consulting CanImport, and the error log button is left to SetServerErrorLogExists.
        /// SetControlEnables runs after the More Options line and sets that button again from the
        /// attribute alone.
        /// </summary>
        public void OnImportEnd()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NoArgs(OnImportEnd));
            }
            else
            {
                importing = false;
                importBT.Enabled = true;
                importBT.Text = "Import";
                testConnectionBT.Enabled = true;
                closeBT.Enabled = true;
                cancelBT.Enabled = false;

                SourceType type = (SourceType)Enum.Parse(typeof(SourceType), typeList.SelectedItem.ToString());
                IndexableSourceFieldsAttribute att = (IndexableSourceFieldsAttribute)IndexableSourceFieldsAttribute.GetAttribute(type);
                moreOptionsBT.Enabled = (att.MoreOptions) && this.mode != AddSourceAction.Mode.Reimport;
                SetControlEnables(type, att);
                groupBox2.Enabled = true;
            }
        }

        /// <summary>
        /// Stop and Import end up disabled here too; importBT_Click enables them again right after.
        /// The global settings group is disabled as a whole while an import runs.
        /// </summary>
        private void OnImportStart()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NoArgs(OnImportStart));
            }
            else
            {
                importing = true;
                importBT.Enabled = false;
                importBT.Text = "Import";
                testConnectionBT.Enabled = false;
                closeBT.Enabled = false;
                cancelBT.Enabled = false;
                locationTB.Enabled = false;
                moreOptionsBT.Enabled = false;
                errorLogBT.Enabled = false;
                groupBox2.Enabled = false;
            }
        }

        /// <summary>
        /// Called by the text boxes' change handlers, the type change handler and Load, so the
        /// buttons follow every edit.
        /// </summary>
        private void AssessImportButtons()
        {
            testConnectionBT.Enabled = CanTestImport;
            importBT.Enabled = CanImport;
        }

        private void locationTB_TextChanged(object sender, EventArgs e)
        {
            AssessImportButtons();
        }

        private void queryTB_TextChanged(object sender, EventArgs e)
        {
            AssessImportButtons();
        }

        private void uniqueFieldTB_TextChanged(object sender, EventArgs e)
        {
            AssessImportButtons();
        }

        /// <summary>
        /// Builds a temporary record from the current fields so that the record can turn the
        /// extension string into editable values. Those values are written back after the modal
        /// dialog closes, whatever result the dialog returned, and the record then produces the new
        /// string.
        /// </summary>
        private void moreOptionsBT_Click(object sender, EventArgs e)
        {
            SourceType type = (SourceType)Enum.Parse(typeof(SourceType), this.Type);

            IndexableSourceRecord thisSource = IndexableSourceRecordFactory.CreateRecord(type, DataLocation, Query, UniqueColumn, ResultURL, _ExtensionData);
            MoreOptionsForm f = new MoreOptionsForm(thisSource.GetExtensionData());
            f.ShowDialog(this);
            thisSource.SetExtensionData(f.GetValueEditorSet());
            this._ExtensionData = thisSource.ExtensionData;
            f.Dispose();
        }

        private void closeBT_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs after any PreloadedSource was set following construction, so the buttons reflect
        /// the loaded values.
        /// </summary>
        private void AddSourceForm_Load(object sender, EventArgs e)
        {
            typeList.Focus();
            AssessImportButtons();
        }

        private void cancelBT_Click(object sender, EventArgs e)
        {
            if (CancelImportIndexableSource != null)
                CancelImportIndexableSource(this, e);
        }

        private void testConnectionBT_Click(object sender, EventArgs e)
        {
            if (TestConnection != null)
                TestConnection(this, e);
        }
        private void errorLogBT_Click(object sender, EventArgs e)
        {
            if (ShowErrorLog != null)
                ShowErrorLog(this, e);
        }

        private void saveBT_Click(object sender, EventArgs e)
        {
            if (Save != null)
                Save(this, e);
        }

        /// <summary>
        /// closeBT.Enabled is the idle marker: OnImportStart disables it and OnImportEnd enables it
        /// again, so closing is refused only while an import runs.
        /// </summary>
        private void AddSourceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.closeBT.Enabled)
            {
                e.Cancel = true;
                MessageBox.Show(this, "Please stop the import before closing the form.");
            }
        }

        /// <summary>
        /// Setting the text fires locationTB_TextChanged, which re-checks the buttons.
        /// </summary>
        private void btBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                locationTB.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every event handler used above. The type list items set here
        /// are replaced by InitDBTypes; the help label text, two help texts and the icon come from
        /// the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSourceForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btBrowse = new System.Windows.Forms.Button();
            this.recordsImportedLabel = new System.Windows.Forms.Label();
            this.errorLogBT = new System.Windows.Forms.Button();
            this.moreOptionsBT = new System.Windows.Forms.Button();
            this.uniqueFieldTB = new System.Windows.Forms.TextBox();
            this.importBT = new System.Windows.Forms.Button();
            this.testConnectionBT = new System.Windows.Forms.Button();
            this.resultURLTB = new System.Windows.Forms.TextBox();
            this.queryTB = new System.Windows.Forms.TextBox();
            this.locationTB = new System.Windows.Forms.TextBox();
            this.typeList = new System.Windows.Forms.ComboBox();
            this.cancelBT = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.helpPopUpResultURL = new HelpPopUp();
            this.helpPopUpUnique = new HelpPopUp();
            this.helpPopUpQuery = new HelpPopUp();
            this.helpPopUpLocation = new HelpPopUp();
            this.helpPopUpSourceType = new HelpPopUp();
            this.uniqueFieldLabel = new System.Windows.Forms.Label();
            this.resultURLLabel = new System.Windows.Forms.Label();
            this.queryLabel = new System.Windows.Forms.Label();
            this.locationLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.closeBT = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.saveBT = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.cb_logging = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cb_crawlsubdomains = new System.Windows.Forms.CheckBox();
            this.helpPopUp2 = new HelpPopUp();
            this.helpPopUp1 = new HelpPopUp();
            this.cb_skipModSize = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cb_robots = new System.Windows.Forms.CheckBox();
            this.tb_ignoreEnd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_ignoreStart = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_skipModDate = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(761, 300);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Import from indexable source";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btBrowse);
            this.panel2.Controls.Add(this.recordsImportedLabel);
            this.panel2.Controls.Add(this.errorLogBT);
            this.panel2.Controls.Add(this.moreOptionsBT);
            this.panel2.Controls.Add(this.uniqueFieldTB);
            this.panel2.Controls.Add(this.importBT);
            this.panel2.Controls.Add(this.testConnectionBT);
            this.panel2.Controls.Add(this.resultURLTB);
            this.panel2.Controls.Add(this.queryTB);
            this.panel2.Controls.Add(this.locationTB);
            this.panel2.Controls.Add(this.typeList);
            this.panel2.Controls.Add(this.cancelBT);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.panel2.Location = new System.Drawing.Point(160, 18);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(598, 279);
            this.panel2.TabIndex = 1;
            // 
            // btBrowse
            // 
            this.btBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowse.Enabled = false;
            this.btBrowse.Location = new System.Drawing.Point(498, 36);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(74, 23);
            this.btBrowse.TabIndex = 2;
            this.btBrowse.Text = "Browse";
            this.btBrowse.UseVisualStyleBackColor = true;
            this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // recordsImportedLabel
            // 
            this.recordsImportedLabel.Location = new System.Drawing.Point(3, 232);
            this.recordsImportedLabel.Name = "recordsImportedLabel";
            this.recordsImportedLabel.Size = new System.Drawing.Size(590, 42);
            this.recordsImportedLabel.TabIndex = 12;
            // 
            // errorLogBT
            // 
            this.errorLogBT.Enabled = false;
            this.errorLogBT.Location = new System.Drawing.Point(265, 203);
            this.errorLogBT.Name = "errorLogBT";
            this.errorLogBT.Size = new System.Drawing.Size(100, 23);
            this.errorLogBT.TabIndex = 10;
            this.errorLogBT.Text = "Server Error Log";
            this.errorLogBT.Click += new System.EventHandler(this.errorLogBT_Click);
            // 
            // moreOptionsBT
            // 
            this.moreOptionsBT.Enabled = false;
            this.moreOptionsBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.moreOptionsBT.Location = new System.Drawing.Point(0, 174);
            this.moreOptionsBT.Name = "moreOptionsBT";
            this.moreOptionsBT.Size = new System.Drawing.Size(96, 23);
            this.moreOptionsBT.TabIndex = 6;
            this.moreOptionsBT.Text = "More &Options";
            this.moreOptionsBT.Click += new System.EventHandler(this.moreOptionsBT_Click);
            // 
            // uniqueFieldTB
            // 
            this.uniqueFieldTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uniqueFieldTB.Location = new System.Drawing.Point(0, 111);
            this.uniqueFieldTB.Name = "uniqueFieldTB";
            this.uniqueFieldTB.Size = new System.Drawing.Size(593, 22);
            this.uniqueFieldTB.TabIndex = 4;
            this.uniqueFieldTB.TextChanged += new System.EventHandler(this.uniqueFieldTB_TextChanged);
            // 
            // importBT
            // 
            this.importBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.importBT.Location = new System.Drawing.Point(101, 203);
            this.importBT.Name = "importBT";
            this.importBT.Size = new System.Drawing.Size(75, 23);
            this.importBT.TabIndex = 8;
            this.importBT.Text = "Import";
            this.importBT.Click += new System.EventHandler(this.importBT_Click);
            // 
            // testConnectionBT
            // 
            this.testConnectionBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.testConnectionBT.Location = new System.Drawing.Point(0, 203);
            this.testConnectionBT.Name = "testConnectionBT";
            this.testConnectionBT.Size = new System.Drawing.Size(96, 23);
            this.testConnectionBT.TabIndex = 7;
            this.testConnectionBT.Text = "Test Import";
            this.testConnectionBT.Click += new System.EventHandler(this.testConnectionBT_Click);
            // 
            // resultURLTB
            // 
            this.resultURLTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.resultURLTB.Location = new System.Drawing.Point(0, 148);
            this.resultURLTB.Name = "resultURLTB";
            this.resultURLTB.Size = new System.Drawing.Size(593, 22);
            this.resultURLTB.TabIndex = 5;
            this.resultURLTB.Text = "http://localhost/recordViewer.aspx?key={0}&keyField={1}&sourceID={2}";
            // 
            // queryTB
            // 
            this.queryTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.queryTB.Location = new System.Drawing.Point(0, 74);
            this.queryTB.Name = "queryTB";
            this.queryTB.Size = new System.Drawing.Size(593, 22);
            this.queryTB.TabIndex = 3;
            this.queryTB.TextChanged += new System.EventHandler(this.queryTB_TextChanged);
            // 
            // locationTB
            // 
            this.locationTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.locationTB.Location = new System.Drawing.Point(0, 37);
            this.locationTB.Name = "locationTB";
            this.locationTB.Size = new System.Drawing.Size(520, 22);
            this.locationTB.TabIndex = 1;
            this.locationTB.TextChanged += new System.EventHandler(this.locationTB_TextChanged);
            // 
            // typeList
            // 
            this.typeList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeList.Items.AddRange(new object[] {
            "MSSQL_DB",
            "OLE_DB",
            "Oracle_DB",
            "XML"});
            this.typeList.Location = new System.Drawing.Point(0, 0);
            this.typeList.Name = "typeList";
            this.typeList.Size = new System.Drawing.Size(240, 21);
            this.typeList.TabIndex = 0;
            this.typeList.SelectedIndexChanged += new System.EventHandler(this.typeList_SelectedIndexChanged);
            // 
            // cancelBT
            // 
            this.cancelBT.Enabled = false;
            this.cancelBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelBT.Location = new System.Drawing.Point(184, 203);
            this.cancelBT.Name = "cancelBT";
            this.cancelBT.Size = new System.Drawing.Size(75, 23);
            this.cancelBT.TabIndex = 9;
            this.cancelBT.Text = "Stop";
            this.cancelBT.Click += new System.EventHandler(this.cancelBT_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.helpPopUpResultURL);
            this.panel1.Controls.Add(this.helpPopUpUnique);
            this.panel1.Controls.Add(this.helpPopUpQuery);
            this.panel1.Controls.Add(this.helpPopUpLocation);
            this.panel1.Controls.Add(this.helpPopUpSourceType);
            this.panel1.Controls.Add(this.uniqueFieldLabel);
            this.panel1.Controls.Add(this.resultURLLabel);
            this.panel1.Controls.Add(this.queryLabel);
            this.panel1.Controls.Add(this.locationLabel);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.panel1.Location = new System.Drawing.Point(3, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(157, 279);
            this.panel1.TabIndex = 0;
            // 
            // helpPopUpResultURL
            // 
            this.helpPopUpResultURL.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUpResultURL.HelpText = null;
            this.helpPopUpResultURL.Location = new System.Drawing.Point(8, 148);
            this.helpPopUpResultURL.Name = "helpPopUpResultURL";
            this.helpPopUpResultURL.Size = new System.Drawing.Size(16, 16);
            this.helpPopUpResultURL.TabIndex = 34;
            this.helpPopUpResultURL.TabStop = false;
            // 
            // helpPopUpUnique
            // 
            this.helpPopUpUnique.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUpUnique.HelpText = null;
            this.helpPopUpUnique.Location = new System.Drawing.Point(8, 111);
            this.helpPopUpUnique.Name = "helpPopUpUnique";
            this.helpPopUpUnique.Size = new System.Drawing.Size(16, 16);
            this.helpPopUpUnique.TabIndex = 33;
            this.helpPopUpUnique.TabStop = false;
            // 
            // helpPopUpQuery
            // 
            this.helpPopUpQuery.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUpQuery.HelpText = null;
            this.helpPopUpQuery.Location = new System.Drawing.Point(8, 74);
            this.helpPopUpQuery.Name = "helpPopUpQuery";
            this.helpPopUpQuery.Size = new System.Drawing.Size(16, 16);
            this.helpPopUpQuery.TabIndex = 32;
            this.helpPopUpQuery.TabStop = false;
            // 
            // helpPopUpLocation
            // 
            this.helpPopUpLocation.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUpLocation.HelpText = null;
            this.helpPopUpLocation.Location = new System.Drawing.Point(8, 37);
            this.helpPopUpLocation.Name = "helpPopUpLocation";
            this.helpPopUpLocation.Size = new System.Drawing.Size(16, 16);
            this.helpPopUpLocation.TabIndex = 31;
            this.helpPopUpLocation.TabStop = false;
            // 
            // helpPopUpSourceType
            // 
            this.helpPopUpSourceType.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUpSourceType.HelpText = "";
            this.helpPopUpSourceType.Location = new System.Drawing.Point(8, 0);
            this.helpPopUpSourceType.Name = "helpPopUpSourceType";
            this.helpPopUpSourceType.Size = new System.Drawing.Size(16, 16);
            this.helpPopUpSourceType.TabIndex = 1;
            this.helpPopUpSourceType.TabStop = false;
            // 
            // uniqueFieldLabel
            // 
            this.uniqueFieldLabel.Location = new System.Drawing.Point(24, 109);
            this.uniqueFieldLabel.Name = "uniqueFieldLabel";
            this.uniqueFieldLabel.Size = new System.Drawing.Size(128, 23);
            this.uniqueFieldLabel.TabIndex = 4;
            this.uniqueFieldLabel.Text = "Unique field";
            this.uniqueFieldLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // resultURLLabel
            // 
            this.resultURLLabel.Location = new System.Drawing.Point(24, 146);
            this.resultURLLabel.Name = "resultURLLabel";
            this.resultURLLabel.Size = new System.Drawing.Size(128, 23);
            this.resultURLLabel.TabIndex = 3;
            this.resultURLLabel.Text = "Result URL format";
            this.resultURLLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // queryLabel
            // 
            this.queryLabel.Location = new System.Drawing.Point(24, 67);
            this.queryLabel.Name = "queryLabel";
            this.queryLabel.Size = new System.Drawing.Size(128, 32);
            this.queryLabel.TabIndex = 2;
            this.queryLabel.Text = "<query>";
            this.queryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // locationLabel
            // 
            this.locationLabel.Location = new System.Drawing.Point(24, 30);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(147, 32);
            this.locationLabel.TabIndex = 1;
            this.locationLabel.Text = "<location>";
            this.locationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, -2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 0;
            this.label2.Text = "Type of source";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // closeBT
            // 
            this.closeBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBT.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeBT.Location = new System.Drawing.Point(698, 546);
            this.closeBT.Name = "closeBT";
            this.closeBT.Size = new System.Drawing.Size(75, 23);
            this.closeBT.TabIndex = 2;
            this.closeBT.Text = "Close";
            this.closeBT.UseVisualStyleBackColor = true;
            this.closeBT.Click += new System.EventHandler(this.closeBT_Click);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label5.Location = new System.Drawing.Point(67, 469);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(702, 73);
            this.label5.TabIndex = 5;
            this.label5.Text = resources.GetString("label5.Text");
            // 
            // pictureBox6
            // 
            this.pictureBox6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox6.Image = global::Zallavio.SearchEngine.Web.Properties.Resources.Help_Large;
            this.pictureBox6.Location = new System.Drawing.Point(23, 474);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(38, 43);
            this.pictureBox6.TabIndex = 6;
            this.pictureBox6.TabStop = false;
            // 
            // saveBT
            // 
            this.saveBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveBT.Location = new System.Drawing.Point(617, 545);
            this.saveBT.Name = "saveBT";
            this.saveBT.Size = new System.Drawing.Size(75, 23);
            this.saveBT.TabIndex = 1;
            this.saveBT.Text = "Save";
            this.saveBT.UseVisualStyleBackColor = true;
            this.saveBT.Visible = false;
            this.saveBT.Click += new System.EventHandler(this.saveBT_Click);
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // cb_logging
            // 
            this.cb_logging.AutoSize = true;
            this.cb_logging.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cb_logging.Location = new System.Drawing.Point(30, 21);
            this.cb_logging.Name = "cb_logging";
            this.cb_logging.Size = new System.Drawing.Size(69, 17);
            this.cb_logging.TabIndex = 0;
            this.cb_logging.Text = "Logging";
            this.cb_logging.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.cb_crawlsubdomains);
            this.groupBox2.Controls.Add(this.helpPopUp2);
            this.groupBox2.Controls.Add(this.helpPopUp1);
            this.groupBox2.Controls.Add(this.cb_skipModSize);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.cb_robots);
            this.groupBox2.Controls.Add(this.tb_ignoreEnd);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tb_ignoreStart);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.cb_skipModDate);
            this.groupBox2.Controls.Add(this.cb_logging);
            this.groupBox2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(12, 322);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(758, 124);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Global Settings For This Index Directory";
            // 
            // cb_crawlsubdomains
            // 
            this.cb_crawlsubdomains.AutoSize = true;
            this.cb_crawlsubdomains.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cb_crawlsubdomains.Location = new System.Drawing.Point(31, 82);
            this.cb_crawlsubdomains.Name = "cb_crawlsubdomains";
            this.cb_crawlsubdomains.Size = new System.Drawing.Size(121, 17);
            this.cb_crawlsubdomains.TabIndex = 6;
            this.cb_crawlsubdomains.Text = "Crawl subdomains";
            this.cb_crawlsubdomains.UseVisualStyleBackColor = true;
            // 
            // helpPopUp2
            // 
            this.helpPopUp2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp2.HelpText = resources.GetString("helpPopUp2.HelpText");
            this.helpPopUp2.Location = new System.Drawing.Point(433, 20);
            this.helpPopUp2.Name = "helpPopUp2";
            this.helpPopUp2.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp2.TabIndex = 7;
            this.helpPopUp2.TabStop = false;
            // 
            // helpPopUp1
            // 
            this.helpPopUp1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp1.HelpText = resources.GetString("helpPopUp1.HelpText");
            this.helpPopUp1.Location = new System.Drawing.Point(658, 20);
            this.helpPopUp1.Name = "helpPopUp1";
            this.helpPopUp1.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp1.TabIndex = 8;
            this.helpPopUp1.TabStop = false;
            // 
            // cb_skipModSize
            // 
            this.cb_skipModSize.AutoSize = true;
            this.cb_skipModSize.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cb_skipModSize.Location = new System.Drawing.Point(473, 21);
            this.cb_skipModSize.Name = "cb_skipModSize";
            this.cb_skipModSize.Size = new System.Drawing.Size(182, 17);
            this.cb_skipModSize.TabIndex = 3;
            this.cb_skipModSize.Text = "Skip Unmodified Files (By Size)";
            this.cb_skipModSize.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label4.Location = new System.Drawing.Point(474, 86);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(248, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "See the Configuration form for more settings...";
            // 
            // cb_robots
            // 
            this.cb_robots.AutoSize = true;
            this.cb_robots.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cb_robots.Location = new System.Drawing.Point(110, 21);
            this.cb_robots.Name = "cb_robots";
            this.cb_robots.Size = new System.Drawing.Size(122, 17);
            this.cb_robots.TabIndex = 1;
            this.cb_robots.Text = "Respect Robots.txt";
            this.cb_robots.UseVisualStyleBackColor = true;
            // 
            // tb_ignoreEnd
            // 
            this.tb_ignoreEnd.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.tb_ignoreEnd.Location = new System.Drawing.Point(470, 49);
            this.tb_ignoreEnd.Name = "tb_ignoreEnd";
            this.tb_ignoreEnd.Size = new System.Drawing.Size(252, 22);
            this.tb_ignoreEnd.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label3.Location = new System.Drawing.Point(430, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "/ End";
            // 
            // tb_ignoreStart
            // 
            this.tb_ignoreStart.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.tb_ignoreStart.Location = new System.Drawing.Point(172, 49);
            this.tb_ignoreStart.Name = "tb_ignoreStart";
            this.tb_ignoreStart.Size = new System.Drawing.Size(252, 22);
            this.tb_ignoreStart.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label1.Location = new System.Drawing.Point(27, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(139, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Ignore Block Pattern Start";
            // 
            // cb_skipModDate
            // 
            this.cb_skipModDate.AutoSize = true;
            this.cb_skipModDate.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cb_skipModDate.Location = new System.Drawing.Point(243, 21);
            this.cb_skipModDate.Name = "cb_skipModDate";
            this.cb_skipModDate.Size = new System.Drawing.Size(186, 17);
            this.cb_skipModDate.TabIndex = 2;
            this.cb_skipModDate.Text = "Skip Unmodified Files (By Date)";
            this.cb_skipModDate.UseVisualStyleBackColor = true;
            // 
            // AddSourceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
            this.CancelButton = this.closeBT;
            this.ClientSize = new System.Drawing.Size(781, 580);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.saveBT);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.closeBT);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(797, 600);
            this.Name = "AddSourceForm";
            this.Text = "Add a source to the index";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddSourceForm_FormClosing);
            this.Load += new System.EventHandler(this.AddSourceForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button errorLogBT;
        private System.Windows.Forms.Button moreOptionsBT;
        private System.Windows.Forms.TextBox uniqueFieldTB;
        private System.Windows.Forms.Button importBT;
        private System.Windows.Forms.Button testConnectionBT;
        private System.Windows.Forms.TextBox resultURLTB;
        private System.Windows.Forms.TextBox queryTB;
        private System.Windows.Forms.TextBox locationTB;
        /// <summary>
        /// Its items must be exact SourceType names, because several handlers pass the selected
        /// item to Enum.Parse.
        /// </summary>
        private System.Windows.Forms.ComboBox typeList;
        private System.Windows.Forms.Button cancelBT;
        private System.Windows.Forms.Panel panel1;
        private HelpPopUp helpPopUpResultURL;
        private HelpPopUp helpPopUpUnique;
        private HelpPopUp helpPopUpQuery;
        private HelpPopUp helpPopUpLocation;
        private HelpPopUp helpPopUpSourceType;
        private System.Windows.Forms.Label uniqueFieldLabel;
        private System.Windows.Forms.Label resultURLLabel;
        private System.Windows.Forms.Label queryLabel;
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button closeBT;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button saveBT;
        private System.Windows.Forms.Label recordsImportedLabel;
        private System.Windows.Forms.Button btBrowse;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// Holds the global-settings controls below; this class never reads or writes their values,
        /// and only disables and enables the group around an import.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// These settings controls are internal rather than private, so other code in the assembly
        /// can reach them.
        /// </summary>
        internal System.Windows.Forms.CheckBox cb_logging;
        internal System.Windows.Forms.Label label4;
        internal System.Windows.Forms.CheckBox cb_robots;
        internal System.Windows.Forms.TextBox tb_ignoreEnd;
        internal System.Windows.Forms.Label label3;
        internal System.Windows.Forms.TextBox tb_ignoreStart;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.CheckBox cb_skipModDate;
        internal System.Windows.Forms.CheckBox cb_skipModSize;
        private HelpPopUp helpPopUp2;
        private HelpPopUp helpPopUp1;
        internal System.Windows.Forms.CheckBox cb_crawlsubdomains;
    }
}
