using System;
using System.Data;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Reads the first documents of a web site or folder source, without indexing them, into a table of URI, title and
    /// description: the import sample the Index Manager shows before an import.
    /// </summary>
    public class LinkBasedImportSampler
    {
        /// <summary>Runs a change of the sample DataSet on the thread that owns it (e.g. Control.Invoke).</summary>
        public delegate object InvokeMethod(Delegate method);

        private DocumentIndex index;
        private LinkBasedSource source;
        private DataSet dataSet;
        private int rows;
        private InvokeMethod invokeMethod;

        internal LinkBasedImportSampler(DocumentIndex index, LinkBasedSource source, DataSet dataSet, int rows, InvokeMethod invokeMethod)
        {
            this.index = index;
            this.source = source;
            this.dataSet = dataSet;
            this.rows = rows;
            this.invokeMethod = invokeMethod;
        }

        internal void GetImportSample()
        {
            DataTable table = new DataTable();
            table.Columns.Add("URI");
            table.Columns.Add("Title");
            table.Columns.Add("Description");
            invokeMethod(new Action(delegate { dataSet.Tables.Add(table); }));
            index.OnImportSampleDataTableColumnsFinalized();
            source.Walk(index, delegate(Document document)
            {
                try
                {
                    document.ReadText();
                    invokeMethod(new Action(delegate { table.Rows.Add(document.Uri.AbsoluteUri, document.Title, document.Description); }));
                }
                catch (ReaderException e)
                {
                    index.OnReaderExceptionOccurred(e, document.Uri);
                }
                finally
                {
                    document.CloseResponseStream();
                }
                return table.Rows.Count < rows;
            });
        }
    }
}
