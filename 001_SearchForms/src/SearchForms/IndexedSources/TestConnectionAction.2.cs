using System;
using System.Data;
using System.Windows.Forms;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.AddSourceForm_Actions
{
    /// <summary>
    /// The worker half of the test import: reads the sample into ds on its own thread; the table the engine adds
    /// to ds is the one the grid shows once its columns are known. Server errors reach the reader log through the
    /// import form's action, which is listening while the test runs.
    /// </summary>
    internal partial class TestConnectionAction : IIndexAction
    {
        private void FillDataSource()
        {
            ds = new DataSet();
            ds.Tables.CollectionChanged += delegate(object sender, System.ComponentModel.CollectionChangeEventArgs e)
            {
                if (e.Action == System.ComponentModel.CollectionChangeAction.Add && ds.Tables.Count == 1)
                    table = (DataTable)e.Element;
            };
            int loggedBefore = readerLog.ReaderExceptionList.Length;
            try
            {
                model.GetImportSample(testRecord, ds, ROWS_IN_THE_TEST_GRID,
                    new LinkBasedImportSampler.InvokeMethod(callerForm.Invoke));
                SetStatus((ds.Tables.Count > 0 ? ds.Tables[0].Rows.Count : 0) + " rows read.");
            }
            catch (Exception ex)
            {
                SetStatus("The test import failed.");
                try
                {
                    ShowMessage("The test import failed: " + ex.Message, "Test Import");
                }
                catch (InvalidOperationException)
                {
                }
            }

            if (readerLog.ReaderExceptionList.Length > loggedBefore)
            {
                try
                {
                    callerForm.Invoke(new ShowLogViewerReaderExceptionsDelegate(readerLog.ShowLogViewerReaderExceptions), indexableSourceForm_SourceTest);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private void SetStatus(string status)
        {
            try
            {
                indexableSourceForm_SourceTest.Status = status;
                indexableSourceForm_SourceTest.OnTestEnd();
            }
            catch (InvalidOperationException)
            {
                // the window was closed meanwhile
            }
        }
    }
}
