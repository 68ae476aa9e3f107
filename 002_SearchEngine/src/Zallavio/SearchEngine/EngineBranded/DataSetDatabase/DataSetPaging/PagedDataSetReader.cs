/*
 * Reads rows from an IDataSetAdapter one page at a time and finds a row by a column value across
 * pages. GetNextDataSet fetches the page at the current offset and advances the offset by its row
 * count. It stops and resets when a page is missing, empty, or starts with the same unique-column
 * value as the previous page. FindDataRow searches the current page and keeps paging until it
 * finds a match or reaches the end, so the next search starts again from offset zero.
 */
using System;
using System.Data;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace DataSetPaging
{
	internal class PagedDataSetReader 
	{
		private DataSet currentDataSet;

		private int startRecord;

		private int pageSize;

		private IndexableSourceRecord sourceRecord;

		private IDataSetAdapter dataSetAdapter;

		private Configuration configuration;

		/// <summary>
		/// Unique-column value of the first row of the last accepted page; it is set only when
		/// SourceRecord.UniqueColumn is non-empty.
		/// </summary>
		private object firstUniqueValue;

		/// <summary>
		/// Makes a Select failure be logged only once per reader; Reset does not clear it.
		/// </summary>
		private bool selectErrorLogged;

		public IndexableSourceRecord SourceRecord
		{
			get
			{
				return sourceRecord;
			}
		}

		private IDataSetAdapter DataSetAdapter
		{
			get
			{
				return dataSetAdapter;
			}
		}

		private Configuration SearchConfiguration
		{
			get
			{
				return configuration;
			}
		}

		public void Reset()
		{
			startRecord = 0;
			firstUniqueValue = null;
			currentDataSet = null;
		}

		public PagedDataSetReader(IndexableSourceRecord sourceRecord, Configuration configuration, int pageSize, IDataSetAdapter dataSetAdapter)
		{
			startRecord = 0;
			this.dataSetAdapter = null;
			firstUniqueValue = null;
			selectErrorLogged = false;
			this.sourceRecord = sourceRecord;
			this.configuration = configuration;
			this.pageSize = pageSize;
			this.dataSetAdapter = dataSetAdapter;
		}

		public virtual DataSet GetNextDataSet()
		{
			currentDataSet = DataSetAdapter.GetDataSet(startRecord, pageSize);
			// Example: pageSize 100, first page has 100 rows, so startRecord goes from 0 to 100;
			// if the adapter then returns a page whose first row has the same unique value, the
			// else branch ends paging.
			if (currentDataSet != null && currentDataSet.Tables.Count > 0 && currentDataSet.Tables[0].Rows.Count > 0 && (firstUniqueValue == null || !firstUniqueValue.Equals(currentDataSet.Tables[0].Rows[0][SourceRecord.UniqueColumn])))
			{
				startRecord += currentDataSet.Tables[0].Rows.Count;
				if (SourceRecord.UniqueColumn != null && SourceRecord.UniqueColumn.Length > 0)
				{
					firstUniqueValue = currentDataSet.Tables[0].Rows[0][SourceRecord.UniqueColumn];
					try
					{
						// If keying the table on the unique column raises a DataException, the
						// error is logged and the page is still returned without a key.
						currentDataSet.Tables[0].PrimaryKey = new DataColumn[1] { currentDataSet.Tables[0].Columns[SourceRecord.UniqueColumn] };
					}
					catch (DataException ex)
					{
						global::Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry(StringTable.StringLookup.oCI5palCjwQ(1912169116 ^ 1912207792), StringTable.StringLookup.oCI5palCjwQ(23551301 << 6 ^ 1507314420) + SourceRecord.UniqueColumn + StringTable.StringLookup.oCI5palCjwQ(~2120700132 ^ -2120731417) + ex.Message, SearchConfiguration);
					}
				}
			}
			else
			{
				// Sets startRecord back to 0, so the next call starts from the first page; the
				// null return marks the end.
				Reset();
				currentDataSet = null;
			}
			return currentDataSet;
		}

		public virtual DataRow FindDataRow(string value, string columnName)
		{
			if (currentDataSet == null)
			{
				// A new reader, or one reset after the end, loads the page at startRecord first.
				GetNextDataSet();
			}
			while (currentDataSet != null)
			{
				if (currentDataSet != null && currentDataSet.Tables.Count > 0)
				{
					DataRow dataRow;
					if ((dataRow = FindRowInTable(value, columnName, currentDataSet.Tables[0])) != null)
					{
						return dataRow;
					}
				}
				// At the end this returns null and resets the reader, which ends the loop.
				GetNextDataSet();
			}
			return null;
		}

		private DataRow FindRowInTable(string value, string columnName, DataTable table)
		{
			try
			{
				// One match is returned at once; no match tries a second filter form; several
				// matches fall through to the row scan.
				DataRow[] array = table.Select(columnName + StringTable.StringLookup.oCI5palCjwQ(unchecked(1992959779 - -2018949166) ^ -283098225) + value + StringTable.StringLookup.oCI5palCjwQ(-1190762828 >> 1 ^ -595349572));
				if (array != null && array.Length == 1)
				{
					return array[0];
				}
				if (array == null || array.Length == 0)
				{
					array = table.Select(columnName + StringTable.StringLookup.oCI5palCjwQ(-1657443888 ^ -1657457762) + value);
					if (array != null && array.Length == 1)
					{
						return array[0];
					}
				}
			}
			catch (Exception ex)
			{
				if (!selectErrorLogged)
				{
					global::Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry(StringTable.StringLookup.oCI5palCjwQ(1912169116 ^ 1912207792), StringTable.StringLookup.oCI5palCjwQ(165891864 ^ 165925876) + ex.Message, SearchConfiguration);
					selectErrorLogged = true;
				}
			}
			// The scan runs when Select threw or gave no single match, and returns the first row
			// whose trimmed string value equals value exactly.
			foreach (DataRow row in table.Rows)
			{
				if (row[columnName].ToString().Trim() == value)
				{
					return row;
				}
			}
			return null;
		}
	}
}
