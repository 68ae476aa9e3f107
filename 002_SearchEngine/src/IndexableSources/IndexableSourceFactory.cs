using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// Creates the IIndexableSource that imports the documents an IndexableSourceRecord names.
    /// </summary>
    internal class IndexableSourceFactory
    {
        public IIndexableSource CreateIndexableSource(Configuration configuration, IndexableSourceRecord record)
        {
            switch (record.SourceType)
            {
                case SourceType.Website:
                    return new WebsiteSource(configuration, record);
                case SourceType.FileSystemDocumentStore:
                    return new FileSystemFolderSource(configuration, record);
                case SourceType.MSSQL_DB:
                    return new DataSetBasedSource(configuration, record, new DbDataSetAdapter(SqlClientFactory.Instance, record.Location, record.Query));
                case SourceType.OLE_DB:
                    return new DataSetBasedSource(configuration, record, new DbDataSetAdapter(OleDbFactory.Instance, record.Location, record.Query));
                case SourceType.Oracle_DB:
                    return new DataSetBasedSource(configuration, record, new DbDataSetAdapter(GetOracleFactory(), record.Location, record.Query));
                case SourceType.CustomDataSetProvider:
                    return new DataSetBasedSource(configuration, record, CreateCustomDataSetProvider(record));
            }
            return null;
        }

        /// <summary>
        /// The Oracle ADO.NET provider (Oracle.ManagedDataAccess), found by name where the application ships it.
        /// </summary>
        private static DbProviderFactory GetOracleFactory()
        {
            Type type = Type.GetType("Oracle.ManagedDataAccess.Client.OracleClientFactory, Oracle.ManagedDataAccess", true);
            return (DbProviderFactory)type.GetField("Instance").GetValue(null);
        }

        /// <summary>
        /// The user's DataSet provider: the type named by the Query (an IDataSetAdapter), from the assembly file named by the Location
        /// (or, when the Location is empty, from the assemblies already loaded).
        /// </summary>
        private static IDataSetAdapter CreateCustomDataSetProvider(IndexableSourceRecord record)
        {
            Type type = record.Location != null && record.Location.Length > 0
                ? Assembly.LoadFrom(Path.GetFullPath(record.Location)).GetType(record.Query, true)
                : Type.GetType(record.Query, true);
            return (IDataSetAdapter)Activator.CreateInstance(type);
        }
    }
}
