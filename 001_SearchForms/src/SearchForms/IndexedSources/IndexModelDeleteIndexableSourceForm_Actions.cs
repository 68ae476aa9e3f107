/*
 * Confirms and carries out the deletion of one indexable source. Start builds a short description
 * of the record, shows a modal confirmation form and waits until it closes. When the form raises
 * Delete, the model deletes the source and reports progress and messages back to that same form.
 * DidAction tells the caller that a deletion was requested.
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
    internal class DeleteSourceAction: IIndexAction
    {
        private ReaderExceptionLog readerLog;
        private IndexModel model;
        private DeleteSourceForm deleteForm;
        private Form callerForm;

        private IndexableSourceRecord _IndexableSourceRecord;
        public IndexableSourceRecord IndexableSourceRecord {
            get { return _IndexableSourceRecord; }
            set { this._IndexableSourceRecord = value; }
        }

        private bool didAction = false;
        public bool DidAction
        {
            get { return didAction; }
        }

        public DeleteSourceAction(Form callerForm, IndexModel model, ReaderExceptionLog readerLog, IndexableSourceRecord rec)
        {
            this.model = model;
            this.callerForm = callerForm;
            this.readerLog = readerLog;
            this.IndexableSourceRecord = rec;
        }

        public void Start()
        {
            // The type prefix is left out for Other; a Website record, for example, gives
            // "Website; " followed by its ToString text.
            string optionalTypeName = (IndexableSourceRecord.SourceType == SourceType.Other) ? "" : IndexableSourceRecord.SourceType.ToString() + "; ";
            string longRec = optionalTypeName + IndexableSourceRecord.ToString();
            // Long descriptions are cut, so a 75-character text shows as its first 60 characters
            // followed by "...".
            if (longRec.Length > 60)
                longRec = longRec.Substring(0, 60) + "...";
            deleteForm = new DeleteSourceForm(longRec);
            deleteForm.Delete += deleteForm_Delete;
            deleteForm.ShowDialog(callerForm);
            deleteForm.Dispose();
            // The handler is removed after disposal, so the form cannot trigger another deletion
            // through this action.
            deleteForm.Delete -= deleteForm_Delete;
        }

        private void deleteForm_Delete(object sender, EventArgs e)
        {
            // Set as soon as the user confirms, before the model has finished deleting.
            didAction = true;
            model.DeleteSource(IndexableSourceRecord,
                    new IndexModel.UpdateProgressDelegate(deleteForm.UpdateDelete),
                    new IndexModel.MessageDelegate(deleteForm.UpdateDelete));
        }
    }
}
