/*
 * Builds a Document from a DataRow: the base constructor takes the record and configuration, then
 * Reader.GetStream fills stream from the row's listed fields.
 */
using System.Collections;
using System.Data;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;

namespace Documents
{
    class DataRowDocument : Document
    {
        public DataRowDocument(DataRow row, DocumentRecord record, Configuration configuration, ArrayList fields) : base(record, configuration)
        {
            stream = Reader.GetStream(row, fields, configuration);
        }
    }
}
