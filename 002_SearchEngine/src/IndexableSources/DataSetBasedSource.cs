using System.Collections;
using System.Data;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// A database or DataSet provider source: each row is a document, named by an idxsrc URI (see IndexableSourceUri)
    /// and holding the text of the row's fields.
    /// </summary>
    internal class DataSetBasedSource : IIndexableSource
    {
        private const int pageSize = 100;

        private Configuration configuration;
        private IndexableSourceRecord record;
        private IDataSetAdapter dataSetAdapter;

        public DataSetBasedSource(Configuration configuration, IndexableSourceRecord record, IDataSetAdapter dataSetAdapter)
        {
            this.configuration = configuration;
            this.record = record;
            this.dataSetAdapter = dataSetAdapter;
        }

        public IndexableSourceRecord IndexableSourceRecord
        {
            get { return record; }
        }

        public ArrayList Import(DocumentIndex index)
        {
            ArrayList imported = new ArrayList();
            DataSetAdapterIterator pages = new DataSetAdapterIterator(record, configuration, pageSize, dataSetAdapter);
            DataSet dataSet;
            int rowNumber = 0;
            while (!index.Cancelled && (dataSet = pages.GetNextDataSet()) != null)
            {
                DataTable table = dataSet.Tables[0];
                ArrayList fields = GetFields(table);
                index.ItemsToImportTotal += table.Rows.Count;
                foreach (DataRow row in table.Rows)
                {
                    if (index.Cancelled)
                        break;
                    // without a unique column a row is named by its number in the source
                    string pkValue = record.UniqueColumn.Length > 0 ? row[record.UniqueColumn].ToString().Trim() : (rowNumber++).ToString();
                    string uri = new IndexableSourceUri(record.ID, record.UniqueColumn, pkValue).Uri.AbsoluteUri;
                    global::Documents.DataRowDocument document = new global::Documents.DataRowDocument(row, index.GetImportRecord(uri, record.ID), configuration, fields);
                    if (index.ImportDocument(document))
                        imported.Add(document);
                }
            }
            return imported;
        }

        /// <summary>
        /// Fills the DataSet with the first rows of the source, for the import sample the Index Manager shows.
        /// </summary>
        internal void GetImportSample(DocumentIndex index, DataSet dataSet, int rows, LinkBasedImportSampler.InvokeMethod invokeMethod)
        {
            DataSet sample = dataSetAdapter.GetDataSet(0, rows);
            if (sample == null || sample.Tables.Count == 0)
                return;
            DataTable table = sample.Tables[0];
            invokeMethod(new System.Action(delegate { dataSet.Tables.Add(table.Clone()); }));
            index.OnImportSampleDataTableColumnsFinalized();
            foreach (DataRow row in table.Rows)
            {
                if (index.Cancelled)
                    break;
                object[] values = row.ItemArray;
                invokeMethod(new System.Action(delegate { dataSet.Tables[0].Rows.Add(values); }));
            }
        }

        internal static ArrayList GetFields(DataTable table)
        {
            ArrayList fields = new ArrayList();
            foreach (DataColumn column in table.Columns)
                fields.Add(column.ColumnName);
            return fields;
        }
    }
}
