/*
 * Drives the add, edit and reimport dialog for an indexable source. Start copies the model's crawl
 * configuration into the form, hooks the form and model events, shows the form modally, and
 * unhooks everything once it closes. While the dialog is open, its Save, Import, Pause, Cancel,
 * Test and Show-log requests are routed to the model. Save and Import both first check the
 * ignore-pattern pair, write the settings back and persist them, and then build a record from the
 * form fields. Import also checks that website and file-system sources have an absolute URL before
 * starting, and the model's ImportFinished sets DidAction.
 */
using System;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions
{
    internal class AddSourceAction: IIndexAction
    {
        private ReaderExceptionLog readerLog;
        private IndexModel model;
        private AddSourceForm addForm;
        private Form callerForm;

        /// <summary>
        /// Add starts with a blank form, while Edit and Reimport also hand PreloadedSource to the
        /// form in Start.
        /// </summary>
        internal enum Mode {
            Add,
            Edit,
            Reimport
        }

        private Mode _CurrentMode = Mode.Add;
        public Mode CurrentMode {
            get { return _CurrentMode; }
            set { this._CurrentMode = value; }
        }

        /// <summary>
        /// The record being edited or reimported; its ID is copied onto an imported record, and on
        /// save it is passed as the old record. It is null when the short constructor is used.
        /// </summary>
        private IndexableSourceRecord _PreloadedSource;
        public IndexableSourceRecord PreloadedSource {
            get { return _PreloadedSource; }
            set { this._PreloadedSource = value; }
        }

        /// <summary>
        /// Set only when the model reports that an import has finished, so a plain save leaves it
        /// false.
        /// </summary>
        private bool didAction = false;
        public bool DidAction
        {
            get { return didAction; }
        }

        /// <summary>
        /// Uses Add mode with no preloaded record.
        /// </summary>
        public AddSourceAction(Form callerForm, IndexModel model, ReaderExceptionLog readerLog) :
            this(callerForm, model, readerLog, AddSourceAction.Mode.Add, null){
              
        }

        public AddSourceAction(Form callerForm, IndexModel model, ReaderExceptionLog readerLog, Mode mode, IndexableSourceRecord indexableSourceRecord)
        {
            this.callerForm = callerForm;
            this.model = model;
            this.readerLog = readerLog;
            this.CurrentMode = mode;
            this.PreloadedSource = indexableSourceRecord;
        }

        public void Start()
        {
                addForm = new AddSourceForm(CurrentMode);
                // Only Edit and Reimport preload the form; in Add mode a PreloadedSource is not
                // shown, although Save still passes it to the model.
                if (CurrentMode == AddSourceAction.Mode.Reimport || CurrentMode == AddSourceAction.Mode.Edit)
                    addForm.PreloadedSource = PreloadedSource;
                // These model events are hooked only for the lifetime of the dialog; the matching
                // removals after ShowDialog stop later imports from calling into the disposed
                // form.
                model.ReaderExceptionOccurred += model_ReaderExceptionOccurred;
                model.ImportFinished += model_ImportFinished;
                addForm.cb_robots.Checked = model.Configuration.RespectsRobotsTXT;
                addForm.cb_logging.Checked = model.Configuration.Logging;
                // The checkbox is the inverse of IgnoreLastModifiedDate, so checked means
                // modification dates are used; UpdateConfiguration inverts it back.
                addForm.cb_skipModDate.Checked = !model.Configuration.IgnoreLastModifiedDate;
                addForm.cb_skipModSize.Checked = model.Configuration.UseFileSizeToIdentifyChange;

                addForm.tb_ignoreStart.Text = model.Configuration.IgnoreBlockBeginPattern;
                addForm.tb_ignoreEnd.Text = model.Configuration.IgnoreBlockEndPattern;

                addForm.cb_crawlsubdomains.Checked = model.Configuration.CrawlSubdomains;

                addForm.Save += addForm_Save;
                addForm.ImportIndexableSource += addForm_ImportIndexableSource;
                addForm.TogglePauseImportIndexableSource += addForm_PauseImportIndexableSource;
                addForm.CancelImportIndexableSource += addForm_CancelImportIndexableSource;

                addForm.TestConnection += addForm_TestConnection;
                addForm.ShowErrorLog += addForm_ShowErrorLog;
                // Blocks until the form closes, either through Save or through the user; the form
                // handlers below fire during this call.
                addForm.ShowDialog(callerForm);
                addForm.Dispose();

                model.ReaderExceptionOccurred -= model_ReaderExceptionOccurred;
                model.ImportFinished -= model_ImportFinished;
                addForm.TogglePauseImportIndexableSource -= addForm_PauseImportIndexableSource;
                addForm.Save -= addForm_Save;
                addForm.ImportIndexableSource -= addForm_ImportIndexableSource;
                addForm.CancelImportIndexableSource -= addForm_CancelImportIndexableSource;
                addForm.TestConnection -= addForm_TestConnection;
                addForm.ShowErrorLog -= addForm_ShowErrorLog;
        }

        private void addForm_PauseImportIndexableSource(object sender, EventArgs e)
        {
            model.TogglePauseImport();
        }

        private void addForm_Save(object sender, EventArgs e) {
            // The ignore patterns must be both filled or both empty; with only a start pattern and
            // an empty end, nothing is saved and the form stays open.
            if ((addForm.tb_ignoreStart.TextLength > 0 && addForm.tb_ignoreEnd.TextLength == 0) ||
                (addForm.tb_ignoreStart.TextLength == 0 && addForm.tb_ignoreEnd.TextLength > 0)){
                System.Windows.Forms.MessageBox.Show(addForm,
                "Please enter both a start and end ignore pattern, or neither.  Settings not saved.",
                    "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }else{

                // The model-wide configuration is persisted before the record is updated, so the
                // checkbox settings are kept even though they are not part of the record.
                UpdateConfiguration();

                IndexableSourceRecord newSource = createIndexSourceFromFormData();
                // In Add mode PreloadedSource is null, so the model gets no old record to replace.
                model.UpdateIndexableSourceRecord(this.PreloadedSource, newSource);
                addForm.Close();
            }
        }

        /// <summary>
        /// Marks DidAction, tells the form the import ended, and lets it show the error-log option
        /// only if the reader log holds at least one exception.
        /// </summary>
        void model_ImportFinished(object sender, EventArgs e)
        {
            didAction = true;
            addForm.OnImportEnd();
            addForm.SetServerErrorLogExists(readerLog.ReaderExceptionList.Length>0);
        }

        void model_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            readerLog.ReaderExceptionHandler(sender, e);
        }

        void addForm_ShowErrorLog(object sender, EventArgs e)
        {
            readerLog.ShowLogViewerReaderExceptions(addForm);
        }

        /// <summary>
        /// Tests the unsaved form contents as a record without touching the configuration; the test
        /// opens its own modal dialog over addForm.
        /// </summary>
        void addForm_TestConnection(object sender, EventArgs e)
        {
            TestConnectionAction test = new TestConnectionAction(addForm, model, readerLog, createIndexSourceFromFormData());
            test.Start();
        }

        private IndexableSourceRecord createIndexSourceFromFormData()
        {
            // The type text is parsed case-insensitively; a name that is not a SourceType makes
            // Enum.Parse throw an ArgumentException.
            SourceType sourceType = (SourceType)Enum.Parse(typeof(SourceType), addForm.Type, true);
            
            IndexableSourceRecord thisIndexableSource;
            // The location "All" and the unassigned-documents name map to fixed record types and
            // ignore the other fields; any other location goes to the factory along with the type,
            // query and column fields.
            if (addForm.DataLocation == "All")
                thisIndexableSource = new AllIndexableSourceRecords();
            else if (addForm.DataLocation == UnassignedDocuments.DefaultLocationName)
                thisIndexableSource = new UnassignedDocuments();
            else
                thisIndexableSource = IndexableSourceRecordFactory.CreateRecord(
                        sourceType, addForm.DataLocation, addForm.Query, addForm.UniqueColumn, addForm.ResultURL, addForm._ExtensionData);

            return thisIndexableSource;
        }

        private void addForm_ImportIndexableSource(object sender, EventArgs e)
        {
            if ((addForm.tb_ignoreStart.TextLength > 0 && addForm.tb_ignoreEnd.TextLength == 0) ||
                (addForm.tb_ignoreStart.TextLength == 0 && addForm.tb_ignoreEnd.TextLength > 0))
            {
                System.Windows.Forms.MessageBox.Show(addForm,
                "Please enter both a start and end ignore pattern, or neither.",
                    "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // No import starts, so the form is told the import ended, just as ImportFinished
                // would tell it.
                addForm.OnImportEnd();
            }
            else
            {

                UpdateConfiguration();

                IndexableSourceRecord thisIndexableSource = createIndexSourceFromFormData();
                // Giving the new record the existing ID makes an edit or reimport refer to the
                // same source.
                if (PreloadedSource != null)
                    thisIndexableSource.ID = PreloadedSource.ID;

                if ((thisIndexableSource.SourceType == SourceType.Website && 
                    !Uri.IsWellFormedUriString(((WebsiteBasedIndexableSourceRecord)thisIndexableSource).GetWebsiteStartUrl(), UriKind.Absolute)) ||
                    (thisIndexableSource.SourceType == SourceType.FileSystemDocumentStore && 
                    !Uri.IsWellFormedUriString(((FileSystemFolderBasedSourceRecord)thisIndexableSource).GetVirtualPath(), UriKind.Absolute))){

                    System.Windows.Forms.MessageBox.Show(addForm,
                        "Please correct the URL (eg. it should start with http://, file:/// or https://).  If you have included a login password GET parameter, make sure any special characters are URL encoded.",
                    "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    addForm.OnImportEnd();
                }else{
                    // The form's UpdateImport method serves as both the progress callback and the
                    // message callback, and completion arrives through ImportFinished.
                    model.Import(thisIndexableSource,
                        new IndexModel.UpdateProgressDelegate(addForm.UpdateImport),
                        new IndexModel.MessageDelegate(addForm.UpdateImport));
                }
            }
        }

        /// <summary>
        /// Copies every setting from the form into the model's configuration and saves it; both
        /// Save and Import call it, so an import runs with the values shown on screen.
        /// </summary>
        private void UpdateConfiguration()
        {
            model.Configuration.RespectsRobotsTXT = addForm.cb_robots.Checked;
            model.Configuration.Logging = addForm.cb_logging.Checked;
            model.Configuration.CrawlSubdomains = addForm.cb_crawlsubdomains.Checked;
            model.Configuration.IgnoreLastModifiedDate = !addForm.cb_skipModDate.Checked;
            model.Configuration.UseFileSizeToIdentifyChange = addForm.cb_skipModSize.Checked;
            model.Configuration.IgnoreBlockBeginPattern = addForm.tb_ignoreStart.Text;
            model.Configuration.IgnoreBlockEndPattern = addForm.tb_ignoreEnd.Text;

            model.SaveConfiguration(model.Configuration);
        }

        /// <summary>
        /// Cancellation is left to the model, and the form keeps running until ImportFinished
        /// reaches it.
        /// </summary>
        private void addForm_CancelImportIndexableSource(object sender, EventArgs e)
        {
            model.CancelImport();
        }
    }
}
