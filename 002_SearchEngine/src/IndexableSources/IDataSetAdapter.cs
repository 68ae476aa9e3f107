using System.Data;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Returns the data of a database source page by page. Implement it to import data from your own DataSet provider
    /// (source type CustomDataSetProvider).
    /// </summary>
    public interface IDataSetAdapter
    {
        /// <summary>Returns up to count rows, starting at row start, in the first table of a DataSet.</summary>
        DataSet GetDataSet(int start, int count);
    }
}
