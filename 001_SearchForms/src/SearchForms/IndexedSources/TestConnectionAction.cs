/*
 * Runs a sample import of a source record on a background thread and shows the result in a modal
 * grid form. Start hooks the form's stop request and the model's column-ready event, starts
 * FillDataSource on a new thread, and then blocks in ShowDialog until the user closes the form,
 * after which it unhooks both. When the columns are ready, the event handler waits for the form to
 * become visible and then hands over to the UI thread to bind the table to the grid.
 */
using System;
using System.Data;
using Zallavio.SearchEngine.Index;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions
{
    internal partial class TestConnectionAction
    {
        const int ROWS_IN_THE_TEST_GRID = 50;
        
        private Form callerForm;

        private DataSet ds;
        private DataTable table;

        private ReaderExceptionLog readerLog;

        private IndexableSourceForm_SourceTest indexableSourceForm_SourceTest;
        private IndexModel model;
        private Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord testRecord;

        private bool didAction = false;
        public bool DidAction
        {
            get { return didAction; }
        }


        public TestConnectionAction(Form callerForm, IndexModel model, ReaderExceptionLog readerLog, Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord testRecord)
        {
            this.model = model;
            this.testRecord = testRecord;
            this.callerForm = callerForm;
            this.readerLog = readerLog;
        }

        public void Start()
        {
            // Set at the start, so DidAction is true for any test whatever its outcome.
            didAction = true;
            indexableSourceForm_SourceTest = new IndexableSourceForm_SourceTest();
            indexableSourceForm_SourceTest.StopRequested += indexableSourceForm_SourceTest_StopRequested;

            table = new DataTable();
            
            model.ImportSampleDataTableColumnsFinalized += model_ImportSampleDataTableColumnsFinalized;

            indexableSourceForm_SourceTest.Status = "Importing...";
            // The thread starts before ShowDialog because ShowDialog blocks this thread until the
            // form closes.
            Thread thread = new Thread (new ThreadStart(FillDataSource)); 
            thread.Start();
            indexableSourceForm_SourceTest.ShowDialog(callerForm); 

            indexableSourceForm_SourceTest.Dispose();
            indexableSourceForm_SourceTest.StopRequested -= indexableSourceForm_SourceTest_StopRequested;
            model.ImportSampleDataTableColumnsFinalized -= model_ImportSampleDataTableColumnsFinalized;
        }

        void model_ImportSampleDataTableColumnsFinalized(object sender, EventArgs e)
        {
            // Waits at most 40 × 500 ms = 20 seconds for the dialog to appear, since the
            // background import can finish its columns before ShowDialog has shown the form.
            for (int i = 0; i < 40 && !indexableSourceForm_SourceTest.Visible; i++)
            {
                System.Threading.Thread.Sleep(500);
            }

            try
            {
                // Hands the binding to callerForm's UI thread; an InvalidOperationException, for
                // example when the window handle no longer exists, is swallowed so the event
                // handler does not fail.
                callerForm.Invoke(new ThreadStart(Doimporter_ImportSampleDataTableColumnsFinalized));
            }catch (System.InvalidOperationException){
            }

        }

        internal delegate void ShowLogViewerReaderExceptionsDelegate(Form parent);

        private delegate void VoidTwoStringArg(String a, String b);
        private void ShowMessage(String message, String title) {
            // When it is called off the UI thread, it calls itself again on the form's thread, so
            // the message box is owned by the test form.
            if (indexableSourceForm_SourceTest.InvokeRequired) {
                indexableSourceForm_SourceTest.Invoke(new VoidTwoStringArg(ShowMessage), new object[] {message, title});
            }else
                MessageBox.Show(indexableSourceForm_SourceTest,
                message,
                    title);
        }

        void indexableSourceForm_SourceTest_StopRequested(object sender, EventArgs e)
        {
            indexableSourceForm_SourceTest.Status = "Stopping, please wait...";
       
                // This only requests cancellation; the form stays open, and the status text tells
                // the user to wait.
                if (model != null)
                    model.CancelImportSample();
        }

        private void Doimporter_ImportSampleDataTableColumnsFinalized()
        {
            // Column widths are sized before the table is bound.
            indexableSourceForm_SourceTest.DataGrid1.AutoResizeColumns();
            SetDataSource();
        }

        private void SetDataSource()
        {
            // Binds the DataTable created in Start to the grid.
            indexableSourceForm_SourceTest.DataGrid1.DataSource = table;
        }
    }
}
