using System.Data;
using System.Data.Common;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Pages the result of a query through an ADO.NET provider (SQL Server, OLE DB, Oracle).
    /// </summary>
    internal class DbDataSetAdapter : IDataSetAdapter
    {
        private DbProviderFactory factory;
        private string connectionString;
        private string query;

        public DbDataSetAdapter(DbProviderFactory factory, string connectionString, string query)
        {
            this.factory = factory;
            this.connectionString = connectionString;
            this.query = query;
        }

        public DataSet GetDataSet(int start, int count)
        {
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                DbCommand command = connection.CreateCommand();
                command.CommandText = query;
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                try
                {
                    adapter.Fill(dataSet, start, count, "Table");
                }
                catch (DbException e)
                {
                    throw new ReaderException("Cannot read the database: " + e.Message, e);
                }
                return dataSet;
            }
        }
    }
}
