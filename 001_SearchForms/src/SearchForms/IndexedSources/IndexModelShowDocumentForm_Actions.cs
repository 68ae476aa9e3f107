/*
 * Fetches a document from the index model by its URI and shows it in a modal form that is also
 * given the model; DidAction turns true once the form closes.
 */
using System;
using System.Windows.Forms;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions
{
    internal class ShowDocumentAction: IIndexAction
    {
        private IndexModel model;
        private Form callerForm;
       
        private String documentUri;
        private ShowDocumentForm showForm;

        private bool didAction = false;
        public bool DidAction
        {
            get { return didAction; }
        }

        public ShowDocumentAction(Form callerForm, IndexModel model, String documentUri)
        {
            this.model = model;
            this.callerForm = callerForm;
            this.documentUri = documentUri;
        }

        public void Start()
        {
            Document doc = model.GetDocument(documentUri);
            showForm = new ShowDocumentForm(doc, model);
            showForm.ShowDialog(callerForm);
            // Set after the dialog returns, however it was closed.
            didAction = true;
        }
    }
}
