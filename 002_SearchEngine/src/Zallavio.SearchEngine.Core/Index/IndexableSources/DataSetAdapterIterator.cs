using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Allows iteration over data returned from a DataSet Adapter
    /// </summary>
    internal class DataSetAdapterIterator {

        /// <summary>
        /// The current DataSet
        /// </summary>
        DataSet dataSet;

        /// <summary>
        /// The number of rows to get per iteration
        /// </summary>
        int pageSize;

        /// <summary>
        /// The IndexableSourceRecord for this iterator
        /// </summary>
        private IndexableSourceRecord _indexableSourceRecord;
        public IndexableSourceRecord IndexableSourceRecord{
            get{
                return _indexableSourceRecord;
            }
        }

        /// <summary>
        /// The DataSetAdapter that this Iterator is using
        /// </summary>
        private IDataSetAdapter DataSetAdapter{
            get{
                return dataAdapter;
            }
        }

        Configuration _Configuration;
        private Configuration Configuration{
            get{
                return _Configuration;
            }
        }

        /// <summary>
        /// Resets this object to its default state.
        /// </summary>
        public void Reset(){
            nextRowToGet = 0;
            previousFirstRow = null;
            dataSet = null;
        }   


        /// <summary>
        /// The next row to get from this adapter during iteration
        /// </summary>
        private int nextRowToGet = 0;
        /// <summary>
        /// The IDataSetAdapter for getting the data
        /// </summary>
        private IDataSetAdapter dataAdapter = null;
        /// <summary>
        /// The value of the UniqueColumn from the first row in the page, in the previous page - used to ensure no infinite loop
        /// </summary>
        private object previousFirstRow = null;

        /// <summary>
        /// Creates a new DataSetAdapterIterator that gets its data page by page from the specified adapter
        /// </summary>
        /// <param name="indexableSourceRecord">The IndexableSourceRecord associated with this iterator</param>
        /// <param name="configuration">The configuration associated with this iterator</param>
        /// <param name="pageSize">The size of the page to get on each iteration</param>
        /// <param name="dataAdapter">The result of the query against the database</param>
        public DataSetAdapterIterator(IndexableSourceRecord indexableSourceRecord, Configuration configuration, int pageSize, IDataSetAdapter dataAdapter){
            _indexableSourceRecord = indexableSourceRecord;
            _Configuration = configuration;
            this.pageSize = pageSize;
            this.dataAdapter = dataAdapter;
        }

        bool haveLoggedSelectFailure = false;

        /// <summary>
        /// Gets the next DataSet of data
        /// </summary>
        /// <returns>The next dataset, or null if there are none (or if the same data is returned again)</returns>
        public virtual DataSet GetNextDataSet(){
            dataSet = DataSetAdapter.GetDataSet(nextRowToGet,pageSize);
            if (dataSet != null && dataSet.Tables.Count > 0 &&
                dataSet.Tables[0].Rows.Count>0 && 
                (previousFirstRow == null || !previousFirstRow.Equals(dataSet.Tables[0].Rows[0][IndexableSourceRecord.UniqueColumn]))){
                    nextRowToGet += dataSet.Tables[0].Rows.Count;
                    if (IndexableSourceRecord.UniqueColumn is not null && IndexableSourceRecord.UniqueColumn.Length > 0)
                    {
                        previousFirstRow = dataSet.Tables[0].Rows[0][IndexableSourceRecord.UniqueColumn];
                        try
                        {
                            dataSet.Tables[0].PrimaryKey = new[] { dataSet.Tables[0].Columns[IndexableSourceRecord.UniqueColumn] };
                        }
                        catch (DataException ex)
                        { 
                            Log.WriteLogEntry("DataSetBasedSource", "Couldn't assign specified column (" + IndexableSourceRecord.UniqueColumn +") as a PrimaryKey in returned DataTable - this is likely to negatively impact performance!  The exception was; " + ex.Message, this.Configuration);
                        }
                    }
            } else{
                    Reset();
                return null;
            }
            return dataSet;
        }

        /// <summary>
        /// Finds the next row with the specified primary key
        /// </summary>
        /// <param name="primaryKeyValue">The value of the primary key</param>
        /// <param name="uniqueColumn">The name of the unique column</param>
        /// <returns>A DataRow that has the specified unique values, or null if the row was not found</returns>
        public virtual DataRow FindDataRow(string primaryKeyValue, string uniqueColumn){
            if (dataSet == null)
                GetNextDataSet();
            while (dataSet!=null){
                if (dataSet != null)
                    if (dataSet.Tables.Count > 0)
                    { 
                        DataRow row;
                        if ((row = DataTableContainsRow(primaryKeyValue, uniqueColumn, dataSet.Tables[0])) != null){
                            return row;
                        }
                    }
                GetNextDataSet();
            }
            return null;
        }
        
        /// <summary>
        /// Uses the Select method on DataTable, if this fails it falls back to brute force.
        /// </summary>
        /// <param name="primaryKeyValue">The value of the primary key to look for</param>
        /// <param name="uniqueColumn">The name of the unique column</param>
        /// <param name="dt">The table to search</param>
        /// <returns>The matching row, or null if there is none</returns>
        private DataRow DataTableContainsRow(string primaryKeyValue, string uniqueColumn, DataTable dt){
            try
            {
                DataRow[] drs = dt.Select(uniqueColumn+"='" + primaryKeyValue?.Replace("'", "''") + "'");
                if (drs is not null && drs.Length == 1)
                    return drs[0];
                if ((drs == null || drs.Length == 0) && double.TryParse(primaryKeyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                { 
                    /* try again excluding quotes for strings... its unclear whether to 
                     * use quotes or not (when is it a string and not) so try both
                     * this is the same logic used by DataTable.Load() (in the 
                     * TypeConverter) */

                    drs = dt.Select(uniqueColumn + "=" + primaryKeyValue);
                    if (drs is not null && drs.Length == 1)
                        return drs[0];
                }
            }
            catch(Exception e){
                if (!haveLoggedSelectFailure){
                    Log.WriteLogEntry("DataSetBasedSource", "Couldn't use DataTable.Select on this data - falling back to brute force.  The exception was; " + e.Message, this.Configuration);
                    haveLoggedSelectFailure = true;
                }
            }
            foreach (DataRow dr in dt.Rows){
                if (dr[uniqueColumn].ToString().Trim() == primaryKeyValue){
                    return dr;
                }
            }
            return null;
        }
        
        
    }
}
