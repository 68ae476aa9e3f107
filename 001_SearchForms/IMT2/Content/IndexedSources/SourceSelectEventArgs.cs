using System;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    public delegate void SourceSelectEventHandler(object sender, SourceSelectEventArgs e);

    /// <summary>
    /// The source picked in the source list (a saved source, "All" or "Unassigned").
    /// </summary>
    public class SourceSelectEventArgs : EventArgs
    {
        private IndexableSourceRecord record;

        public SourceSelectEventArgs(IndexableSourceRecord record)
        {
            this.record = record;
        }

        public IndexableSourceRecord Record
        {
            get { return record; }
        }
    }
}
